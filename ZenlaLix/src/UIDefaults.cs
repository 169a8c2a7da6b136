/*
 * Gives dialogs one shared font and the system control colour, and scales pixel sizes by screen
 * DPI. ScaleFactor measures the desktop's DPI on first use and caches it.
 */
using System;
using System.Drawing;

namespace ZenlaLix
{
	/// <summary>
	/// Colours, font and scaling shared by the dialogs
	/// </summary>
	public class UIDefaults
	{
		private static Font m_dialogFont = new Font(FontFamily.GenericSansSerif, 8.25f);
		private static float m_fScaleFactor = 0;

		public static Color BackColor
		{
			get { return SystemColors.Control; }
		}

		public static Font DialogFont
		{
			get { return m_dialogFont; }
		}

		/// <summary>
		/// Screen DPI over 96
		/// </summary>
		public static float ScaleFactor
		{
			get
			{
				// Zero marks "not yet measured". A real DPI is never zero, so the measurement
				// happens once.
				if (m_fScaleFactor == 0)
				{
					using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
					{
						m_fScaleFactor = g.DpiX / 96.0f;
					}
				}
				return m_fScaleFactor;
			}
		}

		public static int Scale(int iValue)
		{
			// The product is truncated toward zero: at 144 DPI the factor is 1.5, so Scale(7)
			// gives 10.
			return (int)(iValue * ScaleFactor);
		}
	}
}
