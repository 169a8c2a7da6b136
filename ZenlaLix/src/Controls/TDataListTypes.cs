/*
 * Supplies the shared pieces of a column-based list view: enums that pick how a column sorts, how
 * dates are shown and which rows an export takes, an event argument that hands a selected row's
 * fields to handlers, a column description, and a comparer. The comparer reads the sub-item text
 * at one column index of two ListViewItems. It orders that text as culture-aware text, as a number
 * or as a date, according to the TColumnOrder a column carries.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using Obbera.Base;

namespace ZenlaLix.Controls
{
	/// <summary>
	/// Chooses the branch TDataListItemComparer.Compare takes; alphanumeric has no case of its own
	/// and is handled by the default branch, as is any other value.
	/// </summary>
	public enum TColumnOrder
	{
		alphanumeric,
		numeric,
		date
	}

	public enum TDateFormat
	{
		noDate,
		date,
		dateHourMinute,
		dateHourMinuteSecond
	}

	public enum RowExportType
	{
		SelectedRows,
		CheckedRows,
		VisibleRows
	}

	public delegate void TDataListSelectionEventHandler(object sender, TDataListSelectionEventArgs e);

	/// <summary>
	/// Carries the fields of the selected row: table column name to shown text
	/// </summary>
	public class TDataListSelectionEventArgs : EventArgs
	{
		private FieldList m_fieldList;

		public TDataListSelectionEventArgs(FieldList fieldList)
		{
			m_fieldList = fieldList;
		}

		public FieldList FieldList
		{
			get { return m_fieldList; }
		}
	}

	/// <summary>
	/// A column of a TDataList and the table column it shows
	/// </summary>
	public class TDataListColumn
	{
		/// <summary>
		/// All fields are set once in the constructor and only exposed through getters, so a column
		/// description does not change after creation.
		/// </summary>
		private int m_iIndex;
		private ResourceManager m_rm;
		private string m_strColumnName;
		private string m_strAddName;
		private int m_iWidth;
		private string m_strTableColumn;
		private TColumnOrder m_columnOrder;
		private FieldList m_translateList;
		private TDateFormat m_dateFormat;

		public TDataListColumn(int iIndex, ResourceManager rm, string strColumnName, string strAddName,
			int iWidth, string strTableColumn, TColumnOrder columnOrder, FieldList translateList, TDateFormat dateFormat)
		{
			m_iIndex = iIndex;
			m_rm = rm;
			m_strColumnName = strColumnName;
			m_strAddName = strAddName;
			m_iWidth = iWidth;
			m_strTableColumn = strTableColumn;
			m_columnOrder = columnOrder;
			m_translateList = translateList;
			m_dateFormat = dateFormat;
		}

		public int Index { get { return m_iIndex; } }
		public ResourceManager ResourceManager { get { return m_rm; } }
		public string ColumnName { get { return m_strColumnName; } }
		public string AddName { get { return m_strAddName; } }
		/// <summary>
		/// Width in pixels, or a negative percentage of the list's width
		/// </summary>
		public int Width { get { return m_iWidth; } }
		public string TableColumn { get { return m_strTableColumn; } }
		public TColumnOrder ColumnOrder { get { return m_columnOrder; } }
		public FieldList TranslateList { get { return m_translateList; } }
		public TDateFormat DateFormat { get { return m_dateFormat; } }
	}

	/// <summary>
	/// Orders list items by the text of one column, read as text, number or date
	/// </summary>
	public class TDataListItemComparer : IComparer
	{
		/// <summary>
		/// Sub-item index into each ListViewItem; index 0 is the item's own text.
		/// </summary>
		private int m_iColumn;
		private TColumnOrder m_order;

		public TDataListItemComparer(int iColumn, TColumnOrder order)
		{
			m_iColumn = iColumn;
			m_order = order;
		}

		/// <summary>
		/// Both arguments must be ListViewItems with a sub-item at m_iColumn, otherwise the cast or
		/// the index throws. Equal keys return 0, so their relative order is left to the sorting
		/// routine.
		/// </summary>
		public int Compare(object x, object y)
		{
			string strX = ((ListViewItem)x).SubItems[m_iColumn].Text;
			string strY = ((ListViewItem)y).SubItems[m_iColumn].Text;
			switch (m_order)
			{
				case TColumnOrder.numeric:
					return ToNumber(strX).CompareTo(ToNumber(strY));
				case TColumnOrder.date:
					return ToDate(strX).CompareTo(ToDate(strY));
				default:
					return String.Compare(strX, strY, StringComparison.CurrentCulture);
			}
		}

		/// <summary>
		/// Parsing uses the current culture with NumberStyles.Any, so group separators, currency
		/// signs and exponents are accepted. Text that does not parse becomes Int32.MinValue and
		/// sorts before ordinary values: "n/a", "3", "-2" sort as "n/a", "-2", "3".
		/// </summary>
		private static double ToNumber(string strValue)
		{
			double dValue;
			if (!Double.TryParse(strValue, NumberStyles.Any, CultureInfo.CurrentCulture, out dValue))
			{
				dValue = Int32.MinValue;
			}
			return dValue;
		}

		/// <summary>
		/// Unparseable text becomes DateTime.MinValue, so blank or malformed dates come before
		/// every real date in ascending order.
		/// </summary>
		private static DateTime ToDate(string strValue)
		{
			DateTime dtValue;
			if (!DateTime.TryParse(strValue, DateTimeFormatInfo.CurrentInfo, DateTimeStyles.None, out dtValue))
			{
				dtValue = DateTime.MinValue;
			}
			return dtValue;
		}
	}
}
