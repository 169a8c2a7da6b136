/*
 * Checks TDataList, a list that is filled from a DataSet. Columns are added with AddColumn, giving
 * a resource caption, a width, a sort kind and an optional suffix, value list or date format. The
 * tests then check texts, fonts, colours, widths, selection and export. The fixture rows come in
 * Id order 3, 1, 2, so a sorted list can be told apart from data order. Tests drive the list
 * through context-menu items, found by text with MenuItem, and through protected handlers raised
 * with Input.Raise. A modal dialog is answered by a handler registered with Modal.When before the
 * click that opens it.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Infragistics.Documents.Excel;
using Obbera.Base;
using ZenlaLix.Controls;
using Xunit;

namespace ZenlaLix.Tests
{
	public class DataListTests
	{
		/// <summary>
		/// Every AddColumn call reads its captions from the test assembly's TestTexts resources
		/// through this manager.
		/// </summary>
		private static readonly ResourceManager m_rm = new ResourceManager("ZenlaLix.Tests.TestTexts", typeof(DataListTests).Assembly);

		private static DataSet CreateDataSet()
		{
			DataTable table = new DataTable();
			table.Columns.Add("Id");
			table.Columns.Add("Name");
			table.Columns.Add("Value");
			table.Columns.Add("State");
			table.Columns.Add("Date", typeof(DateTime));
			// Value "*30" starts with a star. With HasItalics the list shows it as italic "30",
			// while export writes the raw "*30".
			table.Rows.Add("3", "c", "*30", "0", new DateTime(2026, 3, 1, 9, 30, 15));
			table.Rows.Add("1", "a", "10", "1", new DateTime(2026, 1, 1, 8, 0, 0));
			table.Rows.Add("2", "b", "20", "1", new DateTime(2026, 2, 1, 7, 0, 0));
			DataSet dataSet = new DataSet();
			dataSet.Tables.Add(table);
			return dataSet;
		}

		/// <summary>
		/// A negative width is a share of the control's width: in a 500-pixel host, -20 gives 100
		/// pixels. A positive width such as 80 is fixed. Name gets " [x]" appended to its header,
		/// State shows its codes through the FieldList, and Date shows only the date part.
		/// </summary>
		private static TDataList CreateList()
		{
			TDataList list = new TDataList();
			FieldList states = new FieldList();
			states.AddField("0", "off");
			states.AddField("1", "on");
			list.AddColumn(m_rm, "Id", -10, "Id", TColumnOrder.numeric);
			list.AddColumn(m_rm, "Name", -20, "Name", TColumnOrder.alphanumeric, " [x]");
			list.AddColumn(m_rm, "Value", -20, "Value", TColumnOrder.alphanumeric);
			list.AddColumn(m_rm, "State", 80, "State", TColumnOrder.alphanumeric, states);
			list.AddColumn(m_rm, "Date", -30, "Date", TColumnOrder.date, TDateFormat.date);
			return list;
		}

		/// <summary>
		/// Returns the texts of all sub-items; the first of them is the item's own text.
		/// </summary>
		private static string[] Row(ListViewItem item)
		{
			return item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray();
		}

		/// <summary>
		/// Opens the context menu inside the list, looks up an item by its text and closes the menu
		/// again. A null result means no item with that text was offered.
		/// </summary>
		private static ToolStripItem MenuItem(TDataList list, string strText)
		{
			list.ContextMenuStrip.Show(list, 5, 5);
			ToolStripItem item = list.ContextMenuStrip.Items.Cast<ToolStripItem>().FirstOrDefault(i => i.Text == strText);
			list.ContextMenuStrip.Close();
			return item;
		}

		[Fact]
		public void DataSet_FillsTheListAndSelectsTheFirstRowByOrder()
		{
			TDataList list = CreateList();
			list.OrderColumn = "Id";
			list.HasItalics = true;
			FieldList selected = null;
			// Keeps the FieldList reported by the selection event, which is checked after the
			// selection is changed by hand.
			list.selectionEvent += delegate(object sender, TDataListSelectionEventArgs e) { selected = e.FieldList; };
			using (new Host(list, 500, 200))
			{
				// With OrderColumn Id, the row with Id 1 is selected, although Id 3 is the first
				// data row.
				list.DataSet = CreateDataSet();

				Assert.Equal(new[] { "Id", "Name [x]", "Value", "State", "Date" }, list.Columns.Cast<ColumnHeader>().Select(c => c.Text));
				ListViewItem first = list.Items.Cast<ListViewItem>().First(i => i.Text == "3");
				// State "0" is shown through the FieldList as "off", and "*30" loses its star.
				Assert.Equal(new[] { "3", "c", "30", "off", new DateTime(2026, 3, 1).ToString("d") }, Row(first));
				Assert.True(first.SubItems[2].Font.Italic);
				// The cell in the order column is shaded WhiteSmoke.
				Assert.Equal(Color.WhiteSmoke, first.SubItems[0].BackColor);
				Assert.Equal("1", list.SelectedItems.Cast<ListViewItem>().Single().Text);
				Assert.Equal(100, list.Columns[1].Width);
				Assert.Equal(80, list.Columns[3].Width);

				// The automatic selection is cleared first so that only row 2 is selected. The
				// event then reports that row, with its State mapped to "on".
				list.Items[0].Selected = false;
				list.Items.Cast<ListViewItem>().First(i => i.Text == "2").Selected = true;
				Assert.Equal("b", selected.GetField("Name"));
				Assert.Equal("on", selected.GetField("State"));
			}
		}

		[Fact]
		public void Paint_DrawsTheHeaderInAColouredScheme()
		{
			// ColorScheme.Instance is shared between tests, so it is set back to system colours in
			// finally. The test expects over 500 border-coloured pixels in the top 30-pixel strip.
			TDataList list = CreateList();
			ColorScheme.Instance.ColorSchemeType = ColorSchemeType.Blue;
			try
			{
				using (new Host(list, 500, 200))
				using (Bitmap bitmap = Host.Screen(list))
					Assert.True(Host.Count(bitmap, ColorScheme.Instance.BorderColor, new Rectangle(0, 0, 500, 30)) > 500);
			}
			finally
			{
				ColorScheme.Instance.ColorSchemeType = ColorSchemeType.SystemColor;
			}
		}

		[Theory]
		[InlineData(TDateFormat.dateHourMinute, "g")]
		[InlineData(TDateFormat.dateHourMinuteSecond, "G")]
		public void DataSet_WritesDatesInTheColumnsFormat(TDateFormat format, string strFormat)
		{
			// No OrderColumn is set, so Items[0] is the first data row, 9:30:15 on 1 March,
			// written with the culture's "g" or "G" pattern.
			TDataList list = new TDataList();
			list.AddColumn(m_rm, "When", 100, "Date", TColumnOrder.date, format);
			list.DataSet = CreateDataSet();

			Assert.Equal(new DateTime(2026, 3, 1, 9, 30, 15).ToString(strFormat), list.Items[0].Text);
			// a column without a caption in the resources is headed by its name
			Assert.Equal("When", list.Columns[0].Text);
		}

		[Fact]
		public void DataSet_SelectsTheRowOfSetSelectionAndChecksBoxesFromOne()
		{
			// With CheckBoxes on, the first column (State) becomes the check box. A "1" checks the
			// row, and the column's text stays empty.
			TDataList list = new TDataList();
			list.CheckBoxes = true;
			list.AddColumn(m_rm, "State", 20, "State", TColumnOrder.numeric);
			list.AddColumn(m_rm, "Name", 50, "Name", TColumnOrder.alphanumeric);
			// SetSelection is called before any data exists. It picks the row with Name "c" once
			// DataSet is assigned.
			list.SetSelection("Name", "c");
			using (new Host(list, 500, 200))
			{
				list.DataSet = CreateDataSet();

				Assert.Equal("c", list.SelectedItems.Cast<ListViewItem>().Single().SubItems[1].Text);
				// In data order the State values are 0, 1, 1, which gives false, true, true.
				Assert.Equal(new[] { false, true, true }, list.Items.Cast<ListViewItem>().Select(i => i.Checked));
				Assert.Equal(string.Empty, list.Items[0].Text);
			}
		}

		[Fact]
		public void ColumnClick_SortsWhenSortable()
		{
			TDataList list = CreateList();
			using (new Host(list, 500, 200))
			{
				list.DataSet = CreateDataSet();
				// Column 1 is Name. Clicking it sorts the rows a, b, c and makes Name the order
				// column.
				Input.Raise(list, "OnColumnClick", new ColumnClickEventArgs(1));
				Assert.Equal(new[] { "a", "b", "c" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
				Assert.Equal("Name", list.OrderColumn);

				// With Sortable off, clicking Date leaves the order column unchanged.
				list.Sortable = false;
				Input.Raise(list, "OnColumnClick", new ColumnClickEventArgs(4));
				Assert.Equal("Name", list.OrderColumn);
			}
		}

		[Fact]
		public void Preferences_ReadBackSetTheColumnSizes()
		{
			TDataList list = CreateList();
			list.OrderColumn = "Name";
			string strPreferences;
			using (new Host(list, 500, 200))
			{
				// Name is set to 200 of 500 pixels; Preferences stores this width together with
				// the order column.
				list.Columns[1].Width = 200;
				strPreferences = list.Preferences;
			}

			// Preferences is set before the columns are added, and widths come back as shares of
			// the new width. Name's 40 % of 500 becomes 400 of 1000, and Id's 10 % becomes 100.
			TDataList other = new TDataList();
			other.Size = new Size(1000, 100);
			other.Preferences = strPreferences;
			other.AddColumn(m_rm, "Id", -10, "Id", TColumnOrder.numeric);
			other.AddColumn(m_rm, "Name", -20, "Name", TColumnOrder.alphanumeric);

			Assert.Equal("Name", other.OrderColumn);
			Assert.Equal(100, other.Columns[0].Width);
			Assert.Equal(400, other.Columns[1].Width);
		}

		[Fact]
		public void ContextMenu_OffersWhatHasAHandlerEnabledBySelection()
		{
			TDataList list = CreateList();
			// Menu items appear only for subscribed handlers. View and delete are subscribed here;
			// change and new are not, and ranges are off.
			list.MultiSelect = true;
			int iViews = 0;
			int iDeletes = 0;
			list.viewEvent += delegate { iViews++; };
			list.deleteEvent += delegate { iDeletes++; };
			using (new Host(list, 500, 200))
			{
				list.DataSet = CreateDataSet();

				// With one row selected, Display is enabled. After Ctrl+A selects all three rows,
				// Display is disabled and Delete is enabled.
				Assert.True(MenuItem(list, "Display").Enabled);
				Assert.Null(MenuItem(list, "Change"));
				Assert.Null(MenuItem(list, "New"));
				Assert.Null(MenuItem(list, "Range 1"));
				Assert.NotNull(MenuItem(list, "Adapt columns..."));

				Input.Raise(list, "OnKeyDown", new KeyEventArgs(Keys.A | Keys.Control));
				Assert.Equal(3, list.SelectedItems.Count);
				Assert.False(MenuItem(list, "Display").Enabled);
				Assert.True(MenuItem(list, "Delete").Enabled);

				// Enter and a double-click each raise the view event, and the Delete key raises
				// the delete event, giving counts of 2 and 1.
				Input.Raise(list, "OnKeyPress", new KeyPressEventArgs('\r'));
				Input.Raise(list, "OnDoubleClick", EventArgs.Empty);
				Input.Raise(list, "OnKeyDown", new KeyEventArgs(Keys.Delete));
				Assert.Equal(2, iViews);
				Assert.Equal(1, iDeletes);

				list.SelectedItems.Clear();
				Assert.False(MenuItem(list, "Copy").Enabled);
			}
		}

		[Fact]
		public void Copy_PutsTheSelectedRowsOnTheClipboard()
		{
			TDataList list = CreateList();
			list.OrderColumn = "Id";
			using (new Host(list, 500, 200))
			{
				// Only the selected row, Id 1, is copied. Its cell texts (State as "on") are
				// joined by tabs, with a tab after the last cell and CRLF at the end.
				list.DataSet = CreateDataSet();
				MenuItem(list, "Copy").PerformClick();

				Assert.Equal("1\ta\t10\ton\t" + new DateTime(2026, 1, 1).ToString("d") + "\t\r\n", Clipboard.GetText());
			}
		}

		[Fact]
		public void AdaptColumns_HidesAndShowsColumns()
		{
			TDataList list = CreateList();
			using (new Host(list, 500, 200))
			{
				list.DataSet = CreateDataSet();
				list.Columns[4].Width = 0;
				// The handler is registered before the menu click opens the dialog. The dialog
				// lists one box per column, checked when the column has a width.
				Modal.When<AdaptColumnsDialog>(dialog =>
				{
					CheckedListBox box = Modal.Find<CheckedListBox>(dialog, null);
					Assert.Equal(new[] { true, true, true, true, false }, Enumerable.Range(0, 5).Select(box.GetItemChecked));
					box.SetItemChecked(1, false);
					box.SetItemChecked(4, true);
					Modal.Find<Button>(dialog, "OK").PerformClick();
				});
				// Unchecking Name hides it with width 0, and checking Date shows it at 100 pixels.
				// Value, left untouched, keeps its 100 pixels.
				MenuItem(list, "Adapt columns...").PerformClick();

				Assert.Equal(0, list.Columns[1].Width);
				Assert.Equal(100, list.Columns[4].Width);
				Assert.Equal(100, list.Columns[2].Width);
			}
		}

		[Fact]
		public void Ranges_ColourTheSelectedSpanAndRoundTrip()
		{
			TDataList list = CreateList();
			list.MultiSelect = true;
			list.HasRanges = true;
			list.ShadowOrderColumn = false;
			int iChanges = 0;
			// The Range 2 click and the delete each raise one change, giving 2.
			list.RangesChanged += delegate { iChanges++; };
			using (new Host(list, 500, 200))
			{
				list.DataSet = CreateDataSet();
				list.SelectedItems.Clear();
				list.Items[1].Selected = true;
				list.Items[2].Selected = true;
				// Rows 1 and 2 are selected before Range 2 is chosen.
				MenuItem(list, "Range 2").PerformClick();

				// GetRanges returns four pairs of start row and row count. Range 2 is the pair (1,
				// 2), and its two rows turn green.
				Assert.Equal(new[] { 0, 0, 1, 2, 0, 0, 0, 0 }, list.GetRanges());
				Assert.Equal(new[] { Color.Black, Color.Green, Color.Green }, list.Items.Cast<ListViewItem>().Select(i => i.ForeColor));

				MenuItem(list, "Delete ranges").PerformClick();
				Assert.Equal(new int[8], list.GetRanges());
				Assert.Equal(Color.Black, list.Items[1].ForeColor);
				Assert.Equal(2, iChanges);

				// Range 1 covers row 0 (red), Range 4 covers row 2 (dark orange), and row 1 stays
				// black.
				list.SetRanges(new[] { 0, 1, 0, 0, 0, 0, 2, 1 });
				Assert.Equal(new[] { 0, 1, 0, 0, 0, 0, 2, 1 }, list.GetRanges());
				Assert.Equal(new[] { Color.Red, Color.Black, Color.DarkOrange }, list.Items.Cast<ListViewItem>().Select(i => i.ForeColor));
			}
		}

		[Theory]
		[InlineData(RowExportType.VisibleRows, new[] { "3", "1", "2" })]
		[InlineData(RowExportType.SelectedRows, new[] { "1" })]
		public void Export_WritesTheHeaderAndTheRowsOfVisibleColumns(RowExportType type, string[] ids)
		{
			// Name has width 0, so export skips it: the bold header is Id and Value, and the third
			// header cell is empty.
			TDataList list = new TDataList();
			list.AddColumn(m_rm, "Id", 50, "Id", TColumnOrder.numeric);
			list.AddColumn(m_rm, "Name", 0, "Name", TColumnOrder.alphanumeric);
			list.AddColumn(m_rm, "Value", 50, "Value", TColumnOrder.alphanumeric);
			list.OrderColumn = "Id";
			Workbook workbook = new Workbook();
			Worksheet sheet = workbook.Worksheets.Add("Export");
			using (new Host(list, 500, 200))
			{
				list.DataSet = CreateDataSet();
				// Rows follow the header: all three for visible rows, only the selected Id 1 for
				// selected rows. The row after them is empty.
				list.ExportVisibleEntries(workbook, "Id", type);
			}

			Assert.Equal("Id", sheet.Rows[0].Cells[0].Value);
			Assert.Equal("Value", sheet.Rows[0].Cells[1].Value);
			Assert.Equal(ExcelDefaultableBoolean.True, sheet.Rows[0].Cells[1].CellFormat.Font.Bold);
			Assert.Null(sheet.Rows[0].Cells[2].Value);
			Assert.Equal(ids, Enumerable.Range(1, ids.Length).Select(i => sheet.Rows[i].Cells[0].Value));
			Assert.Null(sheet.Rows[ids.Length + 1].Cells[0].Value);
		}

		[Fact]
		public void Export_FindsColumnsByTheCaptionTheyAreShownWith()
		{
			// Headers use the shown caption, suffix included. Remark has no resource text, so its
			// name heads a column that reads Name. Cells hold the raw data, so "*30" keeps its
			// star.
			TDataList list = new TDataList();
			list.AddColumn(m_rm, "Id", 50, "Id", TColumnOrder.numeric);
			list.AddColumn(m_rm, "Value", 50, "Value", TColumnOrder.alphanumeric, " [kg]");
			list.AddColumn(m_rm, "Remark", 50, "Name", TColumnOrder.alphanumeric);
			list.DataSet = CreateDataSet();
			Workbook workbook = new Workbook();
			Worksheet sheet = workbook.Worksheets.Add("Export");
			list.ExportVisibleEntries(workbook, "Id", RowExportType.VisibleRows);

			Assert.Equal(new object[] { "Id", "Value [kg]", "Remark" }, Enumerable.Range(0, 3).Select(i => sheet.Rows[0].Cells[i].Value));
			Assert.Equal(new object[] { "3", "*30", "c" }, Enumerable.Range(0, 3).Select(i => sheet.Rows[1].Cells[i].Value));
		}

		[Fact]
		public void Export_OfCheckedRowsSkipsTheCheckBoxColumnAndRefusesAWorkbookWithoutSheet()
		{
			TDataList list = new TDataList();
			list.CheckBoxes = true;
			list.AddColumn(m_rm, "State", 20, "State", TColumnOrder.numeric);
			list.AddColumn(m_rm, "Name", 50, "Name", TColumnOrder.alphanumeric);
			list.AddColumn(m_rm, "Id", 50, "Id", TColumnOrder.numeric);
			list.DataSet = CreateDataSet();
			Workbook workbook = new Workbook();
			// A workbook that has no worksheet is refused with ArgumentOutOfRangeException.
			Assert.Throws<ArgumentOutOfRangeException>(() => list.ExportVisibleEntries(workbook, "Id", RowExportType.CheckedRows));

			Worksheet sheet = workbook.Worksheets.Add("Export");
			// For checked rows the State check-box column is dropped, so Name is column 0. Only
			// the rows with State 1, a and b, are written.
			list.ExportVisibleEntries(workbook, "Id", RowExportType.CheckedRows);

			Assert.Equal("Name", sheet.Rows[0].Cells[0].Value);
			Assert.Equal(new object[] { "a", "b", null }, Enumerable.Range(1, 3).Select(i => sheet.Rows[i].Cells[0].Value));
		}
	}
}
