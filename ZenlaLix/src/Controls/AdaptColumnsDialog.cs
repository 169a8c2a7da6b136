/*
 * Builds a fixed-size dialog in code with a checked list of column captions and OK and Cancel
 * buttons. The caller fills the list through the ShownColumns setter, shows the dialog and reads
 * ShownColumns back after OK. The title and icon come from the ZenlaLix resources.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using Obbera.Base;

namespace ZenlaLix.Controls
{
	/// <summary>
	/// Lets the user choose the shown columns: a check box a column, with OK and Cancel
	/// </summary>
	public class AdaptColumnsDialog : Form
	{
		private CheckedListBox m_listColumns;

		public AdaptColumnsDialog()
		{
			ResourceManager rm = new ResourceManager("ZenlaLix.ZenlaLix", GetType().Assembly);

			// Layout is held back until ResumeLayout, after all controls are placed.
			SuspendLayout();
			Text = Localize.GetText(rm, "Menu.AdaptColumns.Text");
			Icon = (System.Drawing.Icon)rm.GetObject("ObberaIcon");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			BackColor = UIDefaults.BackColor;

			m_listColumns = new CheckedListBox();
			m_listColumns.CheckOnClick = true;
			m_listColumns.Font = UIDefaults.DialogFont;
			m_listColumns.SetBounds(10, 10, UIDefaults.Scale(195), UIDefaults.Scale(200));
			Controls.Add(m_listColumns);

			TButtonX buttonOK = new TButtonX(rm, "OK");
			buttonOK.Left = 10;
			// Each control is placed from the edges of the one before it, so scaling the list
			// moves the buttons too.
			buttonOK.Top = m_listColumns.Bottom + 10;
			buttonOK.DialogResult = DialogResult.OK;
			Controls.Add(buttonOK);

			TButtonX buttonCancel = new TButtonX(rm, "Cancel");
			buttonCancel.Left = buttonOK.Right + 15;
			buttonCancel.Top = buttonOK.Top;
			buttonCancel.DialogResult = DialogResult.Cancel;
			Controls.Add(buttonCancel);

			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
			// The client area ends 10 pixels past the Cancel button and below the buttons.
			ClientSize = new System.Drawing.Size(buttonCancel.Right + 10, buttonOK.Bottom + 10);
			ResumeLayout();
		}

		/// <summary>
		/// Column captions with "1" for a shown and "0" for a hidden column
		/// </summary>
		public FieldList ShownColumns
		{
			get
			{
				FieldList list = new FieldList();
				for (int i = 0; i < m_listColumns.Items.Count; i++)
				{
					// Items are cast back to string, since the setter adds the field names.
					list.AddField((string)m_listColumns.Items[i], m_listColumns.GetItemChecked(i) ? "1" : "0");
				}
				return list;
			}
			set
			{
				m_listColumns.Items.Clear();
				for (int i = 0; i < value.Count; i++)
				{
					// Only a value exactly "1" checks the box; any other value, such as "true",
					// leaves it unchecked.
					m_listColumns.Items.Add(value.GetFieldName(i), value.GetField(i).Equals("1"));
				}
			}
		}
	}
}
