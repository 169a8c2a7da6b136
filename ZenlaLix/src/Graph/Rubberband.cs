using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ZenlaLix.Graph
{
	/// <summary>
	/// Draws the frame and lines that follow the mouse over a graph. GDI+ has no XOR mode, so
	/// they are drawn in a dotted grey that stands out on the plot and go at the next repaint.
	/// </summary>
	public class Rubberband
	{
		public void DrawXORRectangle(Graphics g, int iLeft, int iTop, int iRight, int iBottom)
		{
			using (Pen pen = CreatePen())
			{
				g.DrawRectangle(pen, Math.Min(iLeft, iRight), Math.Min(iTop, iBottom),
					Math.Abs(iRight - iLeft), Math.Abs(iBottom - iTop));
			}
		}

		public void DrawXORLine(Graphics g, int iX1, int iY1, int iX2, int iY2)
		{
			using (Pen pen = CreatePen())
			{
				g.DrawLine(pen, iX1, iY1, iX2, iY2);
			}
		}

		private static Pen CreatePen()
		{
			Pen pen = new Pen(Color.DimGray);
			pen.DashStyle = DashStyle.Dot;
			return pen;
		}
	}
}
