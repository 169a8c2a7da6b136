/*
 * Provides dialog building blocks that preset their look and font from UIDefaults: a framed label
 * in the info colours, an auto-sized transparent label with a positioning constructor, a text box,
 * and a fixed-size button captioned from a resource key.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Obbera.Base;

namespace ZenlaLix.Controls
{
	/// <summary>
	/// Framed box with a multi-line information text
	/// </summary>
	public class TInfoBox : Label
	{
		public TInfoBox()
		{
			// AutoSize is off so the box keeps the size the dialog gives it and wraps its text
			// inside.
			AutoSize = false;
			BorderStyle = BorderStyle.FixedSingle;
			BackColor = SystemColors.Info;
			ForeColor = SystemColors.InfoText;
			Font = UIDefaults.DialogFont;
			Padding = new Padding(4);
		}
	}

	public class TLabel : Label
	{
		public TLabel()
		{
			AutoSize = true;
			BackColor = Color.Transparent;
			Font = UIDefaults.DialogFont;
		}

		public TLabel(string strText, int iLeft, int iTop)
			: this()
		{
			Text = strText;
			Left = iLeft;
			Top = iTop;
		}
	}

	public class TTextBox : TextBox
	{
		public TTextBox()
		{
			Font = UIDefaults.DialogFont;
		}
	}

	/// <summary>
	/// Button whose caption is the resource text "Button.name.Text"
	/// </summary>
	public class TButtonX : Button
	{
		/// <summary>
		/// For strName "OK" the caption is read from the key "Button.OK.Text"; the 90 by 26 size
		/// goes through UIDefaults.Scale.
		/// </summary>
		public TButtonX(ResourceManager rm, string strName)
		{
			Name = strName;
			Text = Localize.GetText(rm, "Button." + strName + ".Text");
			Font = UIDefaults.DialogFont;
			Width = UIDefaults.Scale(90);
			Height = UIDefaults.Scale(26);
			BackColor = SystemColors.Control;
		}
	}
}
