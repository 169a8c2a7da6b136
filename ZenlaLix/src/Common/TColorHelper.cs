using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace ZenlaLix.Common
{
	public class TColorHelper
	{
		/// <summary>
		/// The colour as a 32-bit device pixel holds it
		/// </summary>
		public static Color NearestDeviceColor(Color color)
		{
			using (Bitmap pixel = new Bitmap(1, 1, PixelFormat.Format32bppArgb))
			{
				pixel.SetPixel(0, 0, color);
				return pixel.GetPixel(0, 0);
			}
		}
	}
}
