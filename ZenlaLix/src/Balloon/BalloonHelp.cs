using System;
using System.Windows.Forms;

namespace ZenlaLix.Balloon
{
	/// <summary>
	/// Shows a text in a balloon tip at a control
	/// </summary>
	public class BalloonHelp
	{
		private string m_strText = string.Empty;

		public string Text
		{
			get { return m_strText; }
			set { m_strText = value; }
		}

		public void ShowBalloon(Control control)
		{
			ToolTip toolTip = new ToolTip();
			toolTip.IsBalloon = true;
			toolTip.Show(m_strText, control, control.Width / 2, control.Height / 2, 5000);
		}
	}
}
