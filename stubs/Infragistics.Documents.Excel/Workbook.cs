// Stand-in for the Infragistics Excel document library, which is not served here.
// An in-memory workbook: sheets of rows and cells whose values and formats read back as written;
// it reads and writes no file.
using System.Collections.Generic;

namespace Infragistics.Documents.Excel
{
    public enum ExcelDefaultableBoolean
    {
        Default,
        True,
        False
    }

    public class Workbook
    {
        public WorksheetCollection Worksheets { get; } = new WorksheetCollection();
    }

    public class WorksheetCollection
    {
        private readonly List<Worksheet> m_sheets = new List<Worksheet>();

        public int Count { get { return m_sheets.Count; } }

        public Worksheet this[int index] { get { return m_sheets[index]; } }

        public Worksheet Add(string name)
        {
            Worksheet sheet = new Worksheet(name);
            m_sheets.Add(sheet);
            return sheet;
        }
    }

    public class Worksheet
    {
        public Worksheet(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public IndexedList<WorksheetRow> Rows { get; } = new IndexedList<WorksheetRow>();

        public IndexedList<WorksheetColumn> Columns { get; } = new IndexedList<WorksheetColumn>();
    }

    /// <summary>Items made on first access of their index, as rows, cells and columns are.</summary>
    public class IndexedList<T> where T : new()
    {
        private readonly SortedDictionary<int, T> m_items = new SortedDictionary<int, T>();

        public T this[int index]
        {
            get
            {
                T item;
                if (!m_items.TryGetValue(index, out item))
                {
                    item = new T();
                    m_items[index] = item;
                }
                return item;
            }
        }
    }

    public class WorksheetRow
    {
        public IndexedList<WorksheetCell> Cells { get; } = new IndexedList<WorksheetCell>();
    }

    public class WorksheetCell
    {
        public object Value { get; set; }

        public CellFormat CellFormat { get; } = new CellFormat();
    }

    public class CellFormat
    {
        public WorkbookFont Font { get; } = new WorkbookFont();
    }

    public class WorkbookFont
    {
        public ExcelDefaultableBoolean Bold { get; set; }
    }

    public class WorksheetColumn
    {
        public int Width { get; set; }
    }
}
