using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZenlaLix.Tests
{
	/// <summary>
	/// Shows a control on a form, as a program would, and renders what it paints.
	/// </summary>
	internal sealed class Host : IDisposable
	{
		public readonly Form Form = new Form();

		public Host(Control control, int iWidth, int iHeight)
		{
			Form.ClientSize = new Size(iWidth + 20, iHeight + 20);
			control.SetBounds(10, 10, iWidth, iHeight);
			Form.Controls.Add(control);
			Form.Show();
			Application.DoEvents();
		}

		public static Bitmap Render(Control control)
		{
			Bitmap bitmap = new Bitmap(control.Width, control.Height);
			control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
			return bitmap;
		}

		/// <summary>What the screen shows of the control, children included.</summary>
		public static Bitmap Screen(Control control)
		{
			control.Refresh();
			Application.DoEvents();
			Bitmap bitmap = new Bitmap(control.Width, control.Height);
			using (Graphics g = Graphics.FromImage(bitmap))
				g.CopyFromScreen(control.PointToScreen(Point.Empty), Point.Empty, control.Size);
			return bitmap;
		}

		/// <summary>Number of pixels of that colour within the rectangle.</summary>
		public static int Count(Bitmap bitmap, Color color, Rectangle area)
		{
			int iCount = 0;
			for (int x = Math.Max(0, area.Left); x < Math.Min(bitmap.Width, area.Right); x++)
				for (int y = Math.Max(0, area.Top); y < Math.Min(bitmap.Height, area.Bottom); y++)
					if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb())
						iCount++;
			return iCount;
		}

		public static int Count(Bitmap bitmap, Color color)
		{
			return Count(bitmap, color, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
		}

		public void Dispose()
		{
			Form.Dispose();
		}
	}
}
