/*
 * Gives one colour scheme for the process through the static Instance. Each colour property reads
 * ColorSchemeType on every call, so changing the type changes every colour returned after that.
 * SystemColor maps to Windows system colours, which follow the user's theme; Blue gives fixed RGB
 * values. PaintRatio is the same for both schemes.
 */
using System;
using System.Drawing;

namespace ZenlaLix
{
	public enum ColorSchemeType
	{
		SystemColor,
		Blue
	}

	/// <summary>
	/// Colours of the chosen scheme, shared by all controls
	/// </summary>
	public class ColorScheme
	{
		/// <summary>
		/// Created in the static initializer, before the first use of Instance.
		/// </summary>
		private static ColorScheme m_instance = new ColorScheme();
		private ColorSchemeType m_type = ColorSchemeType.SystemColor;

		public static ColorScheme Instance
		{
			get { return m_instance; }
		}

		public ColorSchemeType ColorSchemeType
		{
			get { return m_type; }
			set { m_type = value; }
		}

		private bool IsSystem
		{
			get { return m_type == ColorSchemeType.SystemColor; }
		}

		public Color TextColor
		{
			get { return IsSystem ? SystemColors.ControlText : Color.FromArgb(21, 66, 139); }
		}

		public Color BorderColor
		{
			get { return IsSystem ? SystemColors.ControlDark : Color.FromArgb(101, 147, 207); }
		}

		public Color MenuBackColor
		{
			get { return IsSystem ? SystemColors.Menu : Color.FromArgb(191, 219, 255); }
		}

		public Color ButtonMouseOverBegin
		{
			get { return IsSystem ? SystemColors.ControlLightLight : Color.FromArgb(255, 254, 227); }
		}

		public Color ButtonMouseOverMiddleBegin
		{
			get { return IsSystem ? SystemColors.ControlLight : Color.FromArgb(255, 231, 151); }
		}

		public Color ButtonMouseOverMiddleEnd
		{
			get { return IsSystem ? SystemColors.Control : Color.FromArgb(255, 215, 76); }
		}

		public Color ButtonMouseOverEnd
		{
			get { return IsSystem ? SystemColors.ControlLight : Color.FromArgb(255, 231, 150); }
		}

		/// <summary>
		/// Share of the height where the gradient of a button steps
		/// </summary>
		public float PaintRatio
		{
			// For a button 25 pixels high the gradient steps at 10 pixels.
			get { return 0.4f; }
		}
	}
}
