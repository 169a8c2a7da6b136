/*
 * Replacement for the standard message box. Each TMessageBox.Show overload builds a
 * TMessageBoxForm, shows it modally and disposes it on return, handing back the DialogResult set
 * by the clicked button. The form always creates all four buttons. A switch on the requested
 * buttons then places the needed ones on one row and hides the rest. The icon is picked from
 * resources by the MessageBoxIcon value.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Obbera.Base;
using Obbera.Modul.UI;
using ZenlaLix.Controls;

namespace ZenlaLix
{
	public class TMessageBox
	{
		public static DialogResult Show(String strText)
		{
			// With no parent window the form centers on the screen.
			using (TMessageBoxForm messageBoxForm = new TMessageBoxForm(null, strText, String.Empty, MessageBoxButtons.OK, MessageBoxIcon.None))
				return messageBoxForm.ShowDialog();
		}
		public static DialogResult Show(String strText, String strHeader, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			using (TMessageBoxForm messageBoxForm = new TMessageBoxForm(null, strText, strHeader, buttons, icon))
				return messageBoxForm.ShowDialog();
		}
        public static DialogResult Show(Control window, String strText, String strHeader, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            using (TMessageBoxForm messageBoxForm = new TMessageBoxForm(window, strText, strHeader, buttons, icon))
                return messageBoxForm.ShowDialog(window);
        }
	}

	class TMessageBoxForm : Form
	{
        private Panel m_panel;

        public TMessageBoxForm(Control window, string strText, string strHeader, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			ResourceManager rm = new ResourceManager("ZenlaLix.ZenlaLix", this.GetType().Assembly);

			SuspendLayout();

			Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraMngr = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager();
			ultraMngr.Office2007UICompatibility = true;
			ultraMngr.FormDisplayStyle = Infragistics.Win.UltraWinToolbars.FormDisplayStyle.Windows7Taskbar;
			ultraMngr.DockWithinContainer = this;

			FormBorderStyle = FormBorderStyle.FixedDialog;
			Icon = (Icon)rm.GetObject("ObberaIcon");
			MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = window != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;
			Width = 550;
			BackColor = UIDefaults.BackColor;
			// Kept above all windows that are not topmost.
			TopMost = true;

            m_panel = new Panel();
            m_panel.BackColor = Color.Transparent;
            m_panel.Dock = DockStyle.Fill;
            Controls.Add(m_panel);

			PictureBox pictureBox = new PictureBox();
            pictureBox.Size = new Size(48, 48);
            pictureBox.Bounds = new Rectangle( 24, 36, 48, 48);
			Bitmap bitmap = null;
			// Warning, Error, Stop and Information share enum values with Exclamation and Hand and
			// Asterisk, so they are covered too. None leaves the picture empty.
			switch( icon )
			{
				case MessageBoxIcon.Exclamation:
				{
					bitmap = (Bitmap)rm.GetObject("Icon.Warning");
					break;
				}
				case MessageBoxIcon.Hand:
				{
					bitmap = (Bitmap)rm.GetObject("Icon.Error");
					break;
				}
				case MessageBoxIcon.Asterisk:
				{
					bitmap = (Bitmap)rm.GetObject("Icon.Information");
					break;
				}
				case MessageBoxIcon.Question:
				{
					bitmap = (Bitmap)rm.GetObject("Icon.Question");
					break;
				}
			}

			if (bitmap != null)
			{
				// The top-left pixel is taken as the background colour and made transparent.
				Color colorTransparent = bitmap.GetPixel(0, 0);
				bitmap.MakeTransparent(colorTransparent);
				pictureBox.Image = bitmap;
			}

            m_panel.Controls.Add(pictureBox);

			Text = strHeader;

			TLabel label = new TLabel();
			label.TextAlign = ContentAlignment.MiddleLeft;
			label.Text = strText;
            label.Left = 100;
			label.Top = 10;
			label.Height = 100;
            label.Width = 400;
            label.AutoSize = false;

            m_panel.Controls.Add(label);


            TButtonX buttonOK = new TButtonX(rm, "OK");
			buttonOK.Click += new EventHandler(OnButtonOK);
            m_panel.Controls.Add(buttonOK);

            TButtonX buttonYes = new TButtonX(rm, "Yes");
            buttonYes.Click += new EventHandler(OnButtonYes);
            m_panel.Controls.Add(buttonYes);

            TButtonX buttonNo = new TButtonX(rm, "No");
            buttonNo.Click += new EventHandler(OnButtonNo);
            m_panel.Controls.Add(buttonNo);

            TButtonX buttonCancel = new TButtonX(rm, "Cancel");
			buttonCancel.Click += new EventHandler(OnButtonCancel);
            m_panel.Controls.Add(buttonCancel);


            // Buttons sit in one row at y 140, starting at x 100, the left edge of the text label.
            int nButtonTop = 140;
			int nButtonLeft = 100;

			switch( buttons )
			{
				// Yes, No and Cancel
				case MessageBoxButtons.YesNoCancel:
				{
                    buttonYes.Left = nButtonLeft;
                    buttonYes.Top = nButtonTop;

                    buttonNo.Left = buttonYes.Right + 15;
                    buttonNo.Top = nButtonTop;

                    buttonCancel.Left = buttonNo.Right + 15;
					buttonCancel.Top = nButtonTop;

					buttonOK.Hide();
                    // The form, 550 wide by default, grows only when the last button plus a margin
                    // would not fit.
                    if (Width < buttonCancel.Right + 30 * UIDefaults.ScaleFactor)
					{
                        Width = buttonCancel.Right + (int)(30 * UIDefaults.ScaleFactor);
					}

					AcceptButton = buttonYes;
					CancelButton = buttonCancel;
					break;
				}
				// OK
				case MessageBoxButtons.OK:
				// Default also catches OKCancel, RetryCancel and AbortRetryIgnore, which get only
				// the OK button. YesNo below is still matched, because case order does not affect
				// matching.
				default:
				{
					buttonOK.Left = nButtonLeft;
					buttonOK.Top = nButtonTop;

					buttonYes.Hide();
					buttonNo.Hide();
					buttonCancel.Hide();
                    if (Width < buttonOK.Right + UIDefaults.Scale(24))
					{
						Width = buttonOK.Right + UIDefaults.Scale(24);
					}

					// With only OK there is no CancelButton, so Escape does not close the box.
					AcceptButton = buttonOK;
					break;
				}
				// Yes and No
				case MessageBoxButtons.YesNo:
				{
                    buttonYes.Left = nButtonLeft;
                    buttonYes.Top = nButtonTop;

                    buttonNo.Left = buttonYes.Right + 15;
                    buttonNo.Top = nButtonTop;

					buttonCancel.Hide();
					buttonOK.Hide();

                    if (Width < buttonNo.Right + UIDefaults.Scale(24))
					{
                        Width = buttonNo.Right + UIDefaults.Scale(24);
					}

					AcceptButton = buttonYes;
					// Escape answers No here, and Cancel in the three-button layout.
					CancelButton = buttonNo;
					break;
				}
			}

			// The height uses the OK button's height even when that button is hidden.
			Height = nButtonTop + buttonOK.Height + UIDefaults.Scale(100);
			ResumeLayout();
		}

		/// <summary>
		/// Each handler sets the result that ShowDialog returns and closes the form.
		/// </summary>
		private void OnButtonOK(Object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		private void OnButtonYes(Object sender, EventArgs e)
		{
			DialogResult = DialogResult.Yes;
			Close();
		}

		private void OnButtonNo(Object sender, EventArgs e)
		{
			DialogResult = DialogResult.No;
			Close();
		}

		private void OnButtonCancel(Object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}
	}
}
