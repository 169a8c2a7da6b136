/*
 * Modal dialog for entering a new start time and, when a duration is given, a new stop time. The
 * constructor stacks the controls top to bottom, placing each one from the bottom edge of the
 * control above, and then sizes the form from the button row. The OK handler checks the chosen
 * times and only then closes with OK. The caller reads StartTime and StopTime afterwards.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using Obbera.Base;
using Obbera.Modul.UI.Controls;
using ZenlaLix;
using ZenlaLix.Controls;
using ZenlaLix.Errors;

namespace Obbera.Modul.UI.Controls
{
    /// <summary>
    /// shows a dialog to change the start time of device
    /// </summary>
    public class StartTimeDialog : Form
    {
        private ResourceManager m_rm;
        private DateTimePicker m_startTimePicker;
        private DateTimePicker m_stopTimePicker;

        public StartTimeDialog(TimeSpan duration)
            : base()
        {
            // Extra vertical offset for the info box, which therefore starts at y 35 (10 + 25).
            const int headerHeight = 25;

            m_rm = new ResourceManager("ZenlaLix.ZenlaLix", this.GetType().Assembly);

            this.SuspendLayout();

            DialogResult = DialogResult.Cancel;

            Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraMngr = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager();
            ultraMngr.Office2007UICompatibility = true;
            ultraMngr.FormDisplayStyle = Infragistics.Win.UltraWinToolbars.FormDisplayStyle.Windows7Taskbar;
            ultraMngr.DockWithinContainer = this;


            Icon = (Icon)m_rm.GetObject("ObberaIcon");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Text = Localize.GetText(m_rm, "Header.CorrectStartTime.Text");
            ShowInTaskbar = false;
            MaximizeBox = false;
            MinimizeBox = false;
            BackColor = UIDefaults.BackColor;
            this.Location = new Point(0,0);
            StartPosition = FormStartPosition.CenterParent;

            TInfoBox infoBox = new TInfoBox();
            infoBox.Left = 10;
            infoBox.Top = 10 + headerHeight;
            infoBox.Height = 80;
            infoBox.Text =Localize.GetText(m_rm, "Infobox.CorrectTimes.Text");
            Controls.Add(infoBox);


            TLabel startDateLabel = new TLabel(Localize.GetText(m_rm, "Label.NewStartTime.Text"), 10, infoBox.Bottom + 15);
            Controls.Add(startDateLabel);

            m_startTimePicker = new DateTimePicker();
            m_startTimePicker.Format = DateTimePickerFormat.Custom;
            // The current culture's short date pattern plus its long time pattern, so the picker
            // shows the time as well as the date.
            m_startTimePicker.CustomFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
            m_startTimePicker.Left = 10;
            m_startTimePicker.Top = startDateLabel.Bottom + 4;
            m_startTimePicker.Width = 200;
            Controls.Add(m_startTimePicker);

            TLabel stopDateLabel = new TLabel(Localize.GetText(m_rm, "Label.NewStopTime.Text"), 10, m_startTimePicker.Bottom + 15);
            this.Controls.Add(stopDateLabel);

            m_stopTimePicker = new DateTimePicker();
            m_stopTimePicker.Format = DateTimePickerFormat.Custom;
            m_stopTimePicker.CustomFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
            m_stopTimePicker.Left = 10;
            m_stopTimePicker.Top = stopDateLabel.Bottom + 4;
            m_stopTimePicker.Width = 200;
            Controls.Add(m_stopTimePicker);

            TButtonX okBtn = new TButtonX(m_rm, "OK");
            okBtn.Left = 10;
            okBtn.Top = m_stopTimePicker.Bottom + 30;
            okBtn.Click += new System.EventHandler(OnOKButtonClick);
            Controls.Add(okBtn);

            TButtonX cancelBtn = new TButtonX(m_rm, "Cancel");
            cancelBtn.Left = okBtn.Right + 15;
            cancelBtn.Top = okBtn.Top;
            cancelBtn.Click += new System.EventHandler(OnCancelButtonClick);
            Controls.Add(cancelBtn);

            // Sizes follow the button row. The info box spans from x 10 to the Cancel button's
            // right edge, and the form adds 12 pixels of width and 40 of height beyond the
            // buttons.
            infoBox.Width = (cancelBtn.Right - infoBox.Left);
            this.Width = cancelBtn.Right + 12;
            this.Height = okBtn.Bottom + 40;

            AcceptButton = okBtn;
            CancelButton = cancelBtn;

            // The default start is ten minutes ahead, pushed forward to the next full minute:
            // 14:03:27 becomes 14:13:27 and then 14:14:00. At exactly :00 seconds a whole minute
            // is added, and fractions of a second are kept.
            DateTime startTime = DateTime.Now.AddMinutes(10);
            startTime = startTime.AddSeconds(60 - startTime.Second);
            m_startTimePicker.Value = startTime;

            // With no duration the stop picker is disabled and holds the initial start value. It
            // does not follow later edits of the start, so StopTime then returns that initial
            // value.
            if (duration == TimeSpan.Zero)
            {
                m_stopTimePicker.Value = startTime;
                stopDateLabel.Enabled = false;
                m_stopTimePicker.Enabled = false;
            }
            else
            {
                m_stopTimePicker.Value = startTime + duration;
                m_stopTimePicker.Enabled = true;
            }

            this.ResumeLayout();
        }

        /// <summary>
        /// OK button was clicked
        /// </summary>
        private void OnOKButtonClick(Object sender, EventArgs e)
        {
            // The start is compared with the clock at the moment OK is pressed. Returning without
            // setting DialogResult keeps the dialog open for correction.
            if (m_startTimePicker.Value < DateTime.Now)
            {
                Error.showError(m_rm, 27013);
                return;
            }

            // The stop time is checked only when its picker is enabled, and a stop equal to the
            // start is also rejected.
            if (m_stopTimePicker.Enabled == true && m_stopTimePicker.Value <= m_startTimePicker.Value)
            {
                Error.showError(m_rm, 27014);
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Cancel button was clicked
        /// </summary>
        private void OnCancelButtonClick(Object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Read after ShowDialog returns. A modal form is hidden, not disposed, on Close, so the
        /// pickers still hold their values.
        /// </summary>
        public DateTime StartTime
        {
            get { return m_startTimePicker.Value; }
        }
        public DateTime StopTime
        {
            get { return m_stopTimePicker.Value; }
        }

    }
}
