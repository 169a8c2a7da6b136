/*
 * Draws a chart with one row for each task in the assigned TTaskItems. Each bar's start and end
 * are scaled between the earliest start and the latest end of all tasks to fit the control's
 * width. Setting TaskItems repaints, and resizing repaints the whole control because bar positions
 * depend on Width.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZenlaLix.Scheduling
{
	/// <summary>
	/// Shows the tasks of its TTaskItems as bars over a common time axis, one row a task
	/// </summary>
	public class TScheduling : UserControl
	{
		/// <summary>
		/// Rows are 24 pixels apart, and each bar leaves 2 pixels above and below it, so bars are
		/// 20 high.
		/// </summary>
		private const int m_iRowHeight = 24;
		private TTaskItems m_taskItems;

		public TScheduling()
		{
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			BackColor = Color.White;
			Font = UIDefaults.DialogFont;
		}

		public TTaskItems TaskItems
		{
			get { return m_taskItems; }
			set
			{
				m_taskItems = value;
				Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// An unset or empty list paints only the background, so the MaxValue and MinValue
			// seeds below are never used as the span.
			if (m_taskItems == null || m_taskItems.Count == 0)
			{
				return;
			}

			// the time axis spans from the earliest start to the latest end
			DateTime dateFirst = DateTime.MaxValue;
			DateTime dateLast = DateTime.MinValue;
			foreach (TTaskItem task in m_taskItems)
			{
				if (task.DateStart < dateFirst)
					dateFirst = task.DateStart;
				if (task.DateEnd > dateLast)
					dateLast = task.DateEnd;
			}
			// This is at least one tick, so tasks that all start and end at the same instant do
			// not divide by zero.
			double dTotalTicks = Math.Max(1, (dateLast - dateFirst).Ticks);

			ColorScheme colors = ColorScheme.Instance;
			Graphics g = e.Graphics;
			using (SolidBrush barBrush = new SolidBrush(colors.ButtonMouseOverMiddleEnd))
			using (SolidBrush textBrush = new SolidBrush(colors.TextColor))
			using (Pen borderPen = new Pen(colors.BorderColor))
			using (StringFormat format = new StringFormat())
			{
				format.LineAlignment = StringAlignment.Center;
				format.Trimming = StringTrimming.EllipsisCharacter;
				format.FormatFlags = StringFormatFlags.NoWrap;
				for (int i = 0; i < m_taskItems.Count; i++)
				{
					TTaskItem task = m_taskItems[i];
					// For example, with Width 401 and a 10-hour span, a task starting 5 hours in
					// gets iLeft = 400 * 5 / 10 = 200.
					int iLeft = (int)((Width - 1) * (task.DateStart - dateFirst).Ticks / dTotalTicks);
					int iRight = (int)((Width - 1) * (task.DateEnd - dateFirst).Ticks / dTotalTicks);
					// A bar is at least 1 pixel wide, even where its end is not after its start.
					Rectangle bar = new Rectangle(iLeft, i * m_iRowHeight + 2, Math.Max(1, iRight - iLeft), m_iRowHeight - 4);
					g.FillRectangle(barBrush, bar);
					g.DrawRectangle(borderPen, bar);
					g.DrawString(task.Description + " - " + task.Employee, Font, textBrush, bar, format);
				}
			}
		}
	}
}
