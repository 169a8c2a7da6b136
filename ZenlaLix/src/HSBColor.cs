using System;
using System.Drawing;

namespace ZenlaLix
{
	/// <summary>
	/// A colour as hue, saturation and brightness, each of the latter two 0 to 255
	/// </summary>
	public class HSBColor
	{
		private float m_fH;
		private float m_fS;
		private float m_fB;
		private int m_iA;

		public HSBColor(Color color)
		{
			m_fH = color.GetHue();
			m_fS = color.GetSaturation() * 255;
			m_fB = color.GetBrightness() * 255;
			m_iA = color.A;
		}

		public float H { get { return m_fH; } }
		public float S { get { return m_fS; } }
		public float B { get { return m_fB; } }

		public Color Color
		{
			get
			{
				double l = m_fB / 255.0;
				double s = m_fS / 255.0;
				double q = l < 0.5 ? l * (1 + s) : l + s - l * s;
				double p = 2 * l - q;
				double h = m_fH / 360.0;
				return Color.FromArgb(m_iA, ToByte(p, q, h + 1.0 / 3), ToByte(p, q, h), ToByte(p, q, h - 1.0 / 3));
			}
		}

		private static int ToByte(double p, double q, double t)
		{
			if (t < 0) t += 1;
			if (t > 1) t -= 1;
			double v = p;
			if (t < 1.0 / 6) v = p + (q - p) * 6 * t;
			else if (t < 0.5) v = q;
			else if (t < 2.0 / 3) v = p + (q - p) * (2.0 / 3 - t) * 6;
			return (int)Math.Round(v * 255);
		}

		/// <summary>
		/// The colour made brighter by a positive, darker by a negative shift of B
		/// </summary>
		public static Color ShiftBrightness(Color color, int iShift)
		{
			HSBColor hsb = new HSBColor(color);
			hsb.m_fB = Math.Max(0, Math.Min(255, hsb.m_fB + iShift));
			return hsb.Color;
		}
	}
}
