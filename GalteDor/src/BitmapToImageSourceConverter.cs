/*
 * Converts System.Drawing bitmaps into WPF image sources through a GDI bitmap handle, either
 * unchanged or after making the top-left pixel's colour transparent. Binding targets get null for
 * any value that is not a Bitmap, and ConvertBack is not supported.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;
using Imaging = System.Windows.Media.Imaging;

namespace GalteDor
{
	public sealed class BitmapToImageSourceConverter : IValueConverter
	{
		[DllImport("gdi32.dll")]
		private static extern bool DeleteObject(IntPtr hObject);

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			ImageSource result = null;

			// A null value or any other type yields null instead of an exception; only the static
			// helpers throw on null.
			if (value is Bitmap)
				result = ConvertBitmapToImageSource(value as Bitmap);

			return result;
		}

		public static ImageSource ConvertBitmapToImageSource(Bitmap bitmap)
		{
			if ( bitmap == null )
				throw new ArgumentNullException("bitmap");

			ImageSource result = null;

			// GetHbitmap creates a new GDI object owned by the caller; the finally block releases
			// it with DeleteObject even if creating the source throws, so no handle is left behind
			// per conversion.
			var hBitmap = bitmap.GetHbitmap();
			try
			{
				result = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
				    hBitmap,
				    IntPtr.Zero,
				    Int32Rect.Empty,
				    Imaging.BitmapSizeOptions.FromWidthAndHeight(bitmap.Width, bitmap.Height));
			}
			finally
			{
				DeleteObject(hBitmap);
			}

			return result;
		}

		public static ImageSource ConvertBitmapToTransparentImageSource(Bitmap bitmap)
		{
			if (bitmap == null)
				throw new ArgumentNullException("bitmap");

			ImageSource result = null;

			// Modifies the caller's bitmap in place: every pixel with the same colour as the
			// top-left pixel becomes transparent before the conversion.
			bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
			if (bitmap != null)
			{
				var hBitmap = bitmap.GetHbitmap();
				try
				{
					result = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
					    hBitmap,
					    IntPtr.Zero,
					    Int32Rect.Empty,
					    Imaging.BitmapSizeOptions.FromWidthAndHeight(bitmap.Width, bitmap.Height));
				}
				finally
				{
					DeleteObject(hBitmap);
				}
			}

			return result;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
