/*
 * Builds, entirely in code, a fixed-size dialog that asks for one line of text. An info box sits
 * at the top, a text box below it, and OK and Cancel buttons at the bottom, each placed from the
 * bottom edge of the one above. The window's size is then taken from the buttons. An Infragistics
 * toolbars manager docked on the form gives the frame its rounded style. OK and Cancel set
 * DialogResult and close the form, and the caller reads TextEntered after ShowDialog returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZenlaLix.Errors;
using ZenlaLix.Controls;
using System.Resources;
using Infragistics.Win.UltraWinToolbars;

namespace ZenlaLix.Forms
{
    /// <summary>
    /// Enter Text Dialog
    /// </summary>
    public class TextEnterDialog : Form
    {
        private Panel                   m_panel;
        private ResourceManager         m_rm;
        private TInfoBox                m_infoBox;
        private TTextBox        m_textBox;
        private TButtonX               m_buttonOK;
        private TButtonX               m_buttonCancel;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="strHeader">Text in Titelzeile </param>
        /// <param name="strInfo">Kurzer erklärender Text</param>
        /// <param name="strDefaultText">Standardwert in der Textbox</param>
        public TextEnterDialog(string strHeader, string strInfo, string strDefaultText)
        {
            // Layout is suspended while the controls are created and placed, and resumed at the
            // end of the constructor.
            this.SuspendLayout();

            // Resourcen zum Spracheumschalten
            m_rm = new ResourceManager("ZenlaLix.ZenlaLix", GetType().Assembly);
            
            // der Manager vom Frameaussehen
            UltraToolbarsManager tManager = new UltraToolbarsManager();
            // Docking the toolbars manager on this form lets it draw the frame in its rounded
            // Office 2007 style.
            tManager.Office2007UICompatibility = true;
            tManager.FormDisplayStyle = FormDisplayStyle.RoundedSizable;
            tManager.DockWithinContainer = this;

            // Fenster Icon und Text festlegen
            Icon = (System.Drawing.Icon)m_rm.GetObject("ObberaIcon");
            // A fixed dialog border with no maximize or minimize box keeps the size computed
            // below.
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;

            // Startposition des Fensters
            StartPosition = FormStartPosition.CenterParent;


            // Überschrift des Fensters (wird später noch von außen in Funktion eingegeben)
            this.Text = strHeader;

            // Rahmengrundfarbe
            BackColor = UIDefaults.BackColor;

            // Innenfarbe
            m_panel = new Panel();
            m_panel.Dock = DockStyle.Fill;
            m_panel.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(m_panel);

            // Info über erwartete Eingabe
            m_infoBox = new ZenlaLix.Controls.TInfoBox();
            m_infoBox.Top = 10;
            m_infoBox.Left = 10;
            // Heights and widths scale with UIDefaults.ScaleFactor, while the 10-pixel top and
            // left offsets do not.
            m_infoBox.Height = (int)(80 * UIDefaults.ScaleFactor);
            m_infoBox.Text = strInfo; 
            m_panel.Controls.Add(m_infoBox);

            // Eingabetextbox
            m_textBox = new TTextBox();
            m_textBox.Text = strDefaultText; // Default Text hier eintragen, falls vorher  eine Bezeichnung von außen übergeben wird
            m_textBox.Left = m_infoBox.Left;
            m_textBox.Width = (int)(400 * UIDefaults.ScaleFactor);
            // The text box goes below the info box's Bottom, so it moves with the scaled info box
            // height.
            m_textBox.Top = m_infoBox.Bottom + (int)(10 * UIDefaults.ScaleFactor);
            m_panel.Controls.Add(m_textBox);

            // OK-Button
            m_buttonOK = new TButtonX(m_rm, "OK");
            m_buttonOK.Enabled = true;
            m_buttonOK.Left = m_infoBox.Left;
            // The buttons follow the text box's Bottom with an unscaled gap of 15.
            m_buttonOK.Top = m_textBox.Bottom + 15;
            m_buttonOK.Click += new EventHandler(OnOKClicked);
            m_panel.Controls.Add(m_buttonOK);

            // Cancel-Button
            m_buttonCancel = new TButtonX(m_rm, "Cancel");
            m_buttonCancel.Top = m_buttonOK.Top;
            // Cancel sits 15 pixels right of OK on the same row.
            m_buttonCancel.Left = m_buttonOK.Right + 15;
            m_buttonCancel.Click += new EventHandler(OnCancelClicked);
            m_panel.Controls.Add(m_buttonCancel);

            // These widths are set only after the buttons are placed: the info box spans from its
            // left edge to Cancel's right edge, and the text box takes the same width, replacing
            // the 400 * ScaleFactor set above.
            m_infoBox.Width = m_buttonCancel.Right - m_infoBox.Left;
            m_textBox.Width = m_infoBox.Width;

            // Größe des Fensters wird an übrige Elemente angepasst
            this.Width = m_infoBox.Width + (int)(40 * UIDefaults.ScaleFactor);
            // The window height follows from the OK button's Bottom plus fixed and scaled margins,
            // so a taller info box makes a taller window.
            this.Height = m_buttonOK.Bottom + 35 + (int)(40 * UIDefaults.ScaleFactor);


            // Cancel-Button zuweisen unten rechts
            CancelButton = m_buttonCancel;

            // OK-Button zuweisen unten rechts
            AcceptButton = m_buttonOK;

            // Textbox im Fokus
            m_textBox.Focus();

            this.ResumeLayout();

        }

        /// <summary>
        /// OK-Button-Klick-Event
        /// </summary>
        /// <param name="sender">Objekt das verändert wurde</param>
        /// <param name="e">EventArgs</param>
        private void OnOKClicked(Object sender, EventArgs e)
        {
            // Setting DialogResult tells ShowDialog's caller the input was accepted; AcceptButton
            // routes the Enter key here too.
            DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Cancel-Button-Klick-Event
        /// </summary>
        /// <param name="sender">Objekt das verändert wurde</param>
        /// <param name="e">EventArgs</param>
        private void OnCancelClicked(Object sender, EventArgs e)
        {
            if (sender != m_textBox)
            {
                // Cancel, and the Escape key through CancelButton, end the dialog with
                // DialogResult.Cancel.
                DialogResult = DialogResult.Cancel;
                this.Close();
            }
        }

        /// <summary>
        /// Übergabe der Eingabe von außen
        /// </summary>
        public String TextEntered
        {
            // This reads the live text box, so it returns the entered text after the modal dialog
            // closes, whichever button was used.
            get { return m_textBox.Text; }
        }
    }
}
