/*
 * Shows the rows of every table in a DataSet as a details list, one column per registered column
 * definition, and lets the user sort, select, mark colored ranges, copy and export them. Columns
 * are registered first with AddColumn. Assigning DataSet then runs Fill, which rebuilds the
 * headers when their captions differ, formats each cell, resolves the order column and picks a
 * default selection. Column widths are either fixed pixels or percentages of the control width;
 * percentages are read from the Preferences XML and reapplied on resize. User actions are raised
 * as events, and the context menu is rebuilt on each opening so it offers only the actions that
 * have subscribers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Infragistics.Documents.Excel;
using NValidate;
using NValidate.Framework;
using Obbera.Base;

namespace ZenlaLix.Controls
{
	//===============================================================
	// TDataList
	//===============================================================
	public class TDataList : System.Windows.Forms.ListView 
	{
		/// <summary>
		/// Empty yields a bitmap holding only the magenta background, which turns transparent, so
		/// it shows as a blank slot in the header image list.
		/// </summary>
		private enum ArrowType { Ascending, Descending, Empty }
		/// <summary>
		/// Raised from OnSelectedIndexChanged with table-column-to-cell-text pairs taken from the
		/// first selected item; with no selection the list is empty.
		/// </summary>
		public event TDataListSelectionEventHandler selectionEvent = null;
		/// <summary>
		/// Raised by double click, by Enter and by the context menu's display entry; a subscriber
		/// is also what makes that entry appear in the menu.
		/// </summary>
		public event EventHandler viewEvent = null;
		/// <summary>
		/// As with the events below it, having a subscriber both receives the menu click and adds
		/// the entry to the context menu.
		/// </summary>
		public event EventHandler selectEvent = null;
		public event EventHandler changeEvent = null;
		public event EventHandler deleteEvent = null;
		public event EventHandler newEvent = null;
		/// <summary>
		/// Raised after a range is taken from the selection or all ranges are cleared; SetRanges
		/// does not raise it.
		/// </summary>
		public event EventHandler RangesChanged= null;

		/// <summary>
		/// Definitions in registration order; each one's Index is the display position it was
		/// given, which Fill, sorting, selection reporting and export use to find its cell.
		/// </summary>
		private List<TDataListColumn>	    m_columnList;
		/// <summary>
		/// Fill shows rows from every table, while row lookups and export read only the first
		/// table.
		/// </summary>
		private DataSet		                m_dataSet;
		/// <summary>
		/// Table column name the list is ordered by; Fill resolves it to m_iOrderColumn by matching
		/// TableColumn.
		/// </summary>
		private string		                m_strOrderColumn;
		/// <summary>
		/// Display position of the ordered column, or -1 for none; it drives the comparer, the
		/// shaded cells and background, and the header arrow.
		/// </summary>
		private int			                m_iOrderColumn;
		/// <summary>
		/// When true, the order column is painted WhiteSmoke, which needs items to keep per-subitem
		/// styles.
		/// </summary>
		private bool		                m_bShadowOrderColumn;
		private bool		                m_bSortable;
		private bool                        m_bShowOrderIcon;		
		private string			            m_strSelectionColumn;
		private string			            m_strSelectionValue;		
		/// <summary>
		/// Maps column names to width percentages as text, read from Preferences; SetColumnSize
		/// negates them so they take the percentage path.
		/// </summary>
		private FieldList	                m_listPreferedWidth;
		/// <summary>
		/// Cleared while the user drags a column border, so OnResize does not override the drag
		/// with computed widths.
		/// </summary>
		private bool		                m_fResize;
		/// <summary>
		/// While set, selection changes that leave more than one item selected do not raise
		/// selectionEvent; it is set during a plain mouse press and during Ctrl+A.
		/// </summary>
		private bool		                m_bSelectAll;
		/// <summary>
		/// When set, a non-first cell whose value starts with '*' is shown in italic without the
		/// asterisk.
		/// </summary>
		private bool		                m_bHasItalics;
		/// <summary>
		/// Only decides whether the range entries are offered in the context menu; stored ranges
		/// are colored either way.
		/// </summary>
		private bool		                m_bHasRanges;
		/// <summary>
		/// Four start/length pairs counted in item positions, paired with m_iRangeLength by index;
		/// a length of 0 marks no item.
		/// </summary>
		private int[]		                m_iRangeStart;
		private int[]		                m_iRangeLength;
		private ContextMenuStrip	        m_contextMenuStrip;

		//- Constructor ---------------------------------------------
		//***************************************************************
        public TDataList()
        {
            // standard settings
            m_columnList = new List<TDataListColumn>();
            m_dataSet = null;
            m_strOrderColumn = string.Empty;
            m_strSelectionColumn = string.Empty;
            m_strSelectionValue = string.Empty;
            // -1 means no ordered column until Fill resolves OrderColumn or a header is clicked.
            m_iOrderColumn = -1;
            m_bShadowOrderColumn = true;
            m_bSortable = true;
            m_fResize = true;
            m_bSelectAll = false;
            m_bHasItalics = false;
            m_bHasRanges = false;
            m_iRangeStart = new int[4];
            m_iRangeLength = new int[4];
            for (int i = 0; i < 4; i++)
            {
                 m_iRangeStart[i] = 0;
                 m_iRangeLength[i] = 0;
            }
            m_listPreferedWidth = new FieldList();
            this.View = System.Windows.Forms.View.Details;
            this.FullRowSelect = true;
            this.GridLines = true;
            this.HideSelection = false;
            this.Activation = System.Windows.Forms.ItemActivation.Standard;
            // Owner drawing serves the custom header painting in OnDrawColumnHeader; items and
            // subitems still ask for default drawing.
            this.OwnerDraw = true;
            this.LabelEdit = false;
            this.MultiSelect = false;
            this.AllowColumnReorder = false;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Font = UIDefaults.DialogFont;
            //
            this.m_bShowOrderIcon = true;
            // Header icons are taken from SmallImageList: position 0 ascending, 1 descending, 2
            // empty, as ShowSortIcon expects.
            this.SmallImageList = GetHeaderImageList();
            this.StateImageList = null;
            //
            m_contextMenuStrip = new ContextMenuStrip();
            m_contextMenuStrip.DropShadowEnabled = true;
            m_contextMenuStrip.AutoClose = true;
            m_contextMenuStrip.Opening += new CancelEventHandler(OnContextMenuOpening);
            // Placeholder; OnContextMenuOpening clears and rebuilds the items every time the menu
            // opens.
            m_contextMenuStrip.Items.Add("-");
            this.ContextMenuStrip = m_contextMenuStrip;
        }

		protected override void Dispose(bool disposing)
		{
			if ( m_columnList != null )
			{
				m_columnList.Clear();
			}
			base.Dispose(disposing);
		}
		//***************************************************************
			
		//- Member Functions ----------------------------------------
		//***************************************************************
		public void AddColumn(ResourceManager rm, string columnName,
        int	uWidth, string tableColumn, TColumnOrder columnOrder)
		{
			// store columns in column list
			TDataListColumn tdlCol = new TDataListColumn(
                this.Columns.Count, rm, columnName, string.Empty, uWidth, tableColumn, 
                columnOrder, null, TDateFormat.noDate);
			// Each overload registers the definition at the next display position and adds a
			// header with empty text, so the next Fill finds a caption mismatch and rebuilds every
			// header with its resource caption. A negative width is read by SetColumnSize as a
			// percentage of the control width.
			m_columnList.Add( tdlCol );
			// add undefined column
			this.Columns.Add(string.Empty, 0, System.Windows.Forms.HorizontalAlignment.Left);
			// relative column sizes
			SetColumnSize();
		}
		//***************************************************************
        public void AddColumn(ResourceManager rm, string columnName,
        int uWidth, string tableColumn, TColumnOrder columnOrder, string strAddColumnName)
        {
            // store columns in column list
            TDataListColumn tdlCol = new TDataListColumn(
                this.Columns.Count, rm, columnName, strAddColumnName, uWidth, tableColumn,
                columnOrder, null, TDateFormat.noDate);
            // strAddColumnName is appended to the resource caption by GetColumnCaption, so columns
            // that share a resource entry can still get different header text.
            m_columnList.Add(tdlCol);
            // add undefined column
            this.Columns.Add(string.Empty, 0, System.Windows.Forms.HorizontalAlignment.Left);
            // relative column sizes
            SetColumnSize();
        }
		//***************************************************************
		public void AddColumn(ResourceManager rm, string columnName,
			int uWidth, string tableColumn, TColumnOrder columnOrder, FieldList translateList)
		{
			// store columns in column list
			TDataListColumn tdlCol = new TDataListColumn(
				this.Columns.Count, rm, columnName, string.Empty, uWidth, tableColumn, 
				columnOrder, translateList, TDateFormat.noDate);
			// Fill replaces a cell value that equals a field name in translateList with that
			// field's value; the first match wins, and unmatched values are shown as they are.
			m_columnList.Add( tdlCol );
			// add undefined column
			this.Columns.Add(string.Empty, 0, System.Windows.Forms.HorizontalAlignment.Left);
			// relative column sizes
			SetColumnSize();
		}
		//***************************************************************
		public void AddColumn(ResourceManager rm, string columnName,
           int uWidth, string tableColumn, TColumnOrder columnOrder, TDateFormat dateFormat)
        {
			// store columns in column list
			TDataListColumn tdlCol = new TDataListColumn(this.Columns.Count, rm, 
                               columnName, string.Empty, uWidth, tableColumn, columnOrder, 
                               null, dateFormat);
			// Any format other than noDate makes Fill cast the cell to DateTime and format it in
			// the current culture; a value that is not a DateTime falls back to its plain text.
			m_columnList.Add( tdlCol );
			// add undefined column
			this.Columns.Add(string.Empty, 0, System.Windows.Forms.HorizontalAlignment.Left);
			// relative column sizes
			SetColumnSize();
		}
        
		//***************************************************************
		public DataSet DataSet
		{
			get
			{
				return m_dataSet;
			}
			set
			{
				m_dataSet = value;
				// Assigning refills the list at once, so columns, OrderColumn and SetSelection
				// must be set before the data.
				Fill();
			}
		}
		//***************************************************************
		public bool HasItalics
		{
			get
			{
				return m_bHasItalics;
			}
			set
			{
				m_bHasItalics = value;
			}
		}
		//***************************************************************
		public bool HasRanges
		{
			get
			{
				return m_bHasRanges;
			}
			set
			{
				m_bHasRanges = value;
			}
		}
		//***************************************************************
		public string OrderColumn
		{
			get
			{
				return m_strOrderColumn;
			}
			set
			{
				// Only the first non-empty assignment sticks; while a name is held, later ones are
				// ignored. Preferences and header clicks write the field directly.
				if ( m_strOrderColumn.Length == 0 )
				{
					m_strOrderColumn = value;
				}
			}
		}
		//***************************************************************
		public bool OrderIcon
		{
			get
			{
				return m_bShowOrderIcon;
			}
			set
			{
				m_bShowOrderIcon = value;
			}
		}
		//***************************************************************
		public bool Sortable
		{
			get
			{
				return m_bSortable;
			}
			set
			{
				m_bSortable = value;
			}
		}
		//***************************************************************
		public bool ShadowOrderColumn
		{
			get
			{
				return m_bShadowOrderColumn;
			}
			set
			{
				m_bShadowOrderColumn = value;
			}
		}
        
		//***************************************************************
		public string Preferences
		{
			get
			{
                // do not try to save settings if the window is minimized
                if ((this.Width == 0) || (this.Height == 0))
                    return null;

				System.IO.StringWriter os =  new System.IO.StringWriter();
				XmlTextWriter xmlWriter = new XmlTextWriter(os);
				xmlWriter.Formatting = Formatting.Indented;
				xmlWriter.WriteStartDocument();
				// The stored shape is a TDataListPreferences root with an OrderColumn element and
				// one Column element per definition, each holding Name and Width.
				xmlWriter.WriteStartElement("TDataListPreferences");
				xmlWriter.WriteElementString("OrderColumn", m_strOrderColumn);
				foreach (TDataListColumn tdlCol in m_columnList)
				{
					xmlWriter.WriteStartElement("Column");
					xmlWriter.WriteElementString("Name", tdlCol.ColumnName);
					// Width is the column's share of the control width in percent, rounded to
					// nearest: a 120 px column in a 480 px list gives 100*120/480+0.5 = 25.5,
					// stored as 25.
					int	iWidth = (int)(100.0 * (double)this.Columns[tdlCol.Index].Width / 
						(double)this.Width + 0.5);
					xmlWriter.WriteElementString("Width", iWidth.ToString());
					xmlWriter.WriteEndElement();
				}
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndDocument();
				xmlWriter.Close();
				string conf = os.ToString();
				os.Close();
				return conf;
			}
			set
			{
				
				try
				{
					// Earlier preferred widths are dropped first, so a null or empty string clears
					// them; the parsed widths take effect on the next SetColumnSize.
					m_listPreferedWidth.Clear();
					if ( value == null )
						return;
					if ( value.Length == 0 )
						return;
					// Create an XML-Reader
					System.IO.StringReader os = new System.IO.StringReader(value);
					XmlTextReader xmlReader = new XmlTextReader(os);
					xmlReader.XmlResolver = null;

					// variables for parser
					string strName = string.Empty;
					string strWidth = string.Empty;
					string strValue = string.Empty;
					// parse the stream
					while (xmlReader.Read())
					{
						// Text nodes are buffered in strValue and assigned on the closing tag of
						// Name, Width or OrderColumn; the closing Column tag stores the pair only
						// when both parts are non-empty.
						switch (xmlReader.NodeType)
						{
							case XmlNodeType.Element:
								if ( xmlReader.Name.Equals("Column") )
								{
									// Resetting at each Column start keeps a column that lacks
									// Width from reusing the previous column's value.
									strName = string.Empty;
									strWidth = string.Empty;
								}
								break;
							case XmlNodeType.Text:
								strValue = xmlReader.Value;
								break;
							case XmlNodeType.EndElement:
								if ( xmlReader.Name.Equals("Column") )
								{
									if ( strName.Length > 0 && strWidth.Length > 0 )
									{
										m_listPreferedWidth.AddField(strName, strWidth);
									}
									strValue = string.Empty;
								}
								if ( xmlReader.Name.Equals("Name") )
								{
									strName = strValue;
									strValue = string.Empty;
								}
								if ( xmlReader.Name.Equals("Width") )
								{
									strWidth = strValue;
									strValue = string.Empty;
								}
								if ( xmlReader.Name.Equals("OrderColumn") )
								{
									// Written straight to the field, bypassing the
									// first-assignment rule of OrderColumn.
									m_strOrderColumn = strValue;
									strValue = string.Empty;
								}
								break;
						}
					}
					xmlReader.Close();
					os.Close();
				}
				catch
				{
					// no exception throw, because console must start
				}

			}
		}
		//***************************************************************
		public void SetSelection(string strSelectionColumn, string strSelectionValue)
		{
			// Only stored; Fill selects rows whose text in that table column, after translation
			// and date formatting, equals the value.
			m_strSelectionColumn = strSelectionColumn;
			m_strSelectionValue = strSelectionValue;
		}
        
		//***************************************************************
		private void Fill()
		{
			// Set when a row matched SetSelection, which suppresses the default selection at the
			// end.
			bool fSelectFound = false;

			// standard settings
			this.BeginUpdate();
			// The old comparer is removed before the rebuild; a new one is set below only when an
			// order column is found.
			this.ListViewItemSorter = null;
			if ( m_columnList == null )
			{
				Clear();
				this.EndUpdate();
				return;
			}

			// renew columns
			{
				bool fNewColumns = false;

				// Headers are rebuilt when the count or any caption differs from the definitions,
				// for example after AddColumn added its empty header; otherwise only the items are
				// cleared and the current widths stay.
				if ( m_columnList.Count != this.Columns.Count )
				{
					fNewColumns = true;
				}
				else
				{
					for (int i = 0; i < m_columnList.Count; i++)
					{
						if ( !this.Columns[i].Text.Equals(GetColumnCaption(m_columnList[i])) )
						{
							fNewColumns = true;
							break;
						}
					}
				}
				if ( fNewColumns )
				{
					// Clear drops both headers and items; SetColumnSize then applies fixed pixels
					// or percentages to the new headers.
					Clear();
					foreach ( TDataListColumn tdlCol in m_columnList )
					{
						this.Columns.Add(GetColumnCaption(tdlCol), 0, 
								 System.Windows.Forms.HorizontalAlignment.Left);
					}
					SetColumnSize();
				}
				else
				{
					this.Items.Clear();
				}
			}

			// insert new values
			SortedList slSorter = new SortedList();
			{
				// defaults
				TColumnOrder order = TColumnOrder.alphanumeric;
				if ( m_strOrderColumn.Length > 0 )
				{
					// The position is reset only when a name is set; a name that matches no
					// definition leaves no order column and alphanumeric order.
					m_iOrderColumn = -1;
					foreach( TDataListColumn tdlCol in m_columnList )
					{
						if ( tdlCol.TableColumn.Equals(m_strOrderColumn) )
						{
							order = tdlCol.ColumnOrder;
							m_iOrderColumn = tdlCol.Index;
							break;
						}
					}
				}
				if ( m_dataSet != null )
				{
					// default item sorter to get sorted items
					if ( m_iOrderColumn >= 0 )
					{
						// The comparer orders items by the order column, and ShowSortIcon marks
						// that header.
						ListViewItemSorter = new TDataListItemComparer(m_iOrderColumn, order);
						ShowSortIcon(m_iOrderColumn, true);
					}
					foreach( DataTable table in m_dataSet.Tables )
					{
						foreach( DataRow row in table.Rows )
						{
							// write data into item structure
							bool fFirst = true;
							ListViewItem item = new ListViewItem();
							item.Tag = 0;
							if ( m_bShadowOrderColumn )
							{
								// Per-subitem styles let the order cell get its own background
								// further down.
								item.UseItemStyleForSubItems = false;
							}
							foreach( TDataListColumn tdlCol in m_columnList )
							{
								try
								{
									// A row whose table lacks the column throws here, and the
									// catch below leaves that cell empty so later values stay
									// aligned.
									object oResult = row[tdlCol.TableColumn];
									string res = string.Empty;
									if ( tdlCol.DateFormat == TDateFormat.noDate )
									{
										res = oResult.ToString();
										// Do translations
										if ( tdlCol.TranslateList != null )
										{
											FieldList list = tdlCol.TranslateList;
											for (int i = 0 ; i < list.Count; i++)
											{
												if ( list.GetFieldName(i).Equals(res) )
												{
													res = list.GetField(i);
													break;
												}
											}
										}
									}
									else
									{
										try
										{
											DateTime dtValue = (DateTime)oResult;
											// Format "d" gives the short date, "g" the short date
											// and time, and "G" the short date with long time.
											switch ( tdlCol.DateFormat )
											{
												case TDateFormat.date:
													res = dtValue.ToString("d", 
                                                        System.Globalization.CultureInfo.CurrentCulture);
													break;
												case TDateFormat.dateHourMinute:
													res = dtValue.ToString("g", 
                                                        System.Globalization.CultureInfo.CurrentCulture);
													break;
												case TDateFormat.dateHourMinuteSecond:
													res = dtValue.ToString("G", 
                                                        System.Globalization.CultureInfo.CurrentCulture);
													break;
												default:
													res = oResult.ToString();
													break;
											}
										}
										catch
										{
											res = oResult.ToString();
										}
									}
									// The first definition fills the item's own text, which is
									// also cell 0; with CheckBoxes on, it sets the check state
									// from the text "1" instead and leaves the text empty.
									if ( fFirst )
									{
										if ( CheckBoxes )
										{
											item.Checked = (res.Equals("1"));
											item.Text = string.Empty;
										}
										else
										{
											item.Text = res;
										}
									}
									else
									{
										if ( m_bHasItalics && res.StartsWith("*",false, null) )
										{
											ListViewItem.ListViewSubItem subItem = 
                                                new ListViewItem.ListViewSubItem(
                                                    item, res.Substring(1));
											subItem.Font = new Font(this.Font, FontStyle.Italic);
											item.UseItemStyleForSubItems = false;
											item.SubItems.Add(subItem);
										}
										else
										{
											item.SubItems.Add(res);
										}
									}
									// Compared after translation and formatting, so the selection
									// value must match the displayed text.
									if ( tdlCol.TableColumn.Equals(m_strSelectionColumn) && 
										 res.Equals(m_strSelectionValue) )
									{
										item.Selected = true;
										fSelectFound = true;
									}
									fFirst = false;
								}
								catch
								{
									// a row without the column, or a value that fails, leaves its cell empty, so
									// the later values stay in their columns
									if ( !fFirst )
									{
										item.SubItems.Add(string.Empty);
									}
									fFirst = false;
								}
							}
							if ( m_iOrderColumn >= 0 && m_bShadowOrderColumn )
							{
								// Shades the order cell of new items; SetItemsColor does the same
								// for existing items after a header click.
								item.SubItems[m_iOrderColumn].BackColor = Color.WhiteSmoke;
							}
							// store sorter value
							if ( m_iOrderColumn >= 0 )
							{
								// A SortedList keyed by the order value picks the default
								// selection, the item with the smallest key. Unparsable numbers
								// become Int32.MinValue and unparsable dates DateTime.MinValue, so
								// they come first. A duplicate key makes Add throw, and the empty
								// catch leaves that item out of the sorter but still in the list.
								// Example: numeric values "3", "x", "1" give keys 3, -2147483648
								// and 1, so the item showing "x" is chosen.
								string sortValue = item.SubItems[m_iOrderColumn].Text;
								try
								{
									switch ( order )
									{
										case TColumnOrder.alphanumeric:
											slSorter.Add(sortValue, item);
											break;
										case TColumnOrder.numeric:
											float fBaseValue = Int32.MinValue;
											try
											{
												fBaseValue = Convert.ToSingle(sortValue);
											}
											catch{}
											slSorter.Add(fBaseValue, item);
											break;
										case TColumnOrder.date:
											DateTime dtSortValue = DateTime.MinValue;
											try
											{
												dtSortValue = DateTime.Parse(sortValue, 
                                                    System.Globalization.DateTimeFormatInfo.CurrentInfo);
											}
											catch{}
											slSorter.Add(dtSortValue, item);
											break;
									}
								}
								catch
								{
								}
							}
							Items.Add(item);
						}
					}

					// Falls back to position 0 when nothing is ordered; the default is used only
					// if SetSelection selected no item.
					int defaultSelect = 0;
					if ( slSorter.Count > 0 )
					{
						defaultSelect = ((ListViewItem)slSorter[slSorter.GetKey(0)]).Index;
					}
					if ( this.SelectedItems.Count == 0 && Items.Count > 0 && !fSelectFound )
					{
						Items[defaultSelect].Selected = true;
					}
					if ( this.SelectedItems.Count == 1 )
					{
						this.EnsureVisible(this.SelectedItems[0].Index);
					}
					// Runs after all items exist, since ranges address items by position.
					SetRangesColor();
				}
			}
			this.EndUpdate();
		}
		//***************************************************************
		private void SetItemsColor()
		{
			// Recolors every cell after the order column changes: the new order column turns
			// WhiteSmoke and all others go back to the window color. With shading off, nothing is
			// touched.
			if ( !m_bShadowOrderColumn )
			{
				return;
			}
			foreach( ListViewItem item in Items )
			{
				item.UseItemStyleForSubItems = false;
				int iNr = item.SubItems.Count;
				for (int i = 0; i < iNr; i++)
				{
					if ( i == m_iOrderColumn )
					{
						item.SubItems[i].BackColor = Color.WhiteSmoke;
					}
					else
					{
						item.SubItems[i].BackColor = SystemColors.Window;
					}
				}
			}
		}
		//***************************************************************
		protected override void OnColumnClick(ColumnClickEventArgs e) 
		{
			base.OnColumnClick (e);
			// The base call still raises ColumnClick even when sorting is off.
			if ( !m_bSortable )
			{
				return;
			}
			lock(this)
			{
				BeginUpdate();
				TColumnOrder order = TColumnOrder.alphanumeric;
				// Determine whether the column is the same as the last column clicked.
				ShowSortIcon(m_iOrderColumn, false);
				// find column in list...
				foreach ( TDataListColumn tdlCol in m_columnList )
				{
					// to sorter
					if ( tdlCol.Index == e.Column )
					{
						// A column without a definition keeps the previous order column, yet the
						// comparer below still sorts by the clicked column, alphanumerically.
						m_iOrderColumn = e.Column;
						SetItemsColor();
						order = tdlCol.ColumnOrder;
						// Storing the table column name makes the next Fill and the saved
						// Preferences keep this order.
						m_strOrderColumn = tdlCol.TableColumn;
						break;
					}
				}
				// actualize sorter
				ListViewItemSorter = new TDataListItemComparer(e.Column, order);
				Sort();
				// After this call only the clicked column shows the ascending arrow; columns that
				// had an icon get the empty image.
				ShowSortIcon(m_iOrderColumn, true);
				EndUpdate();
			}
		}
		//***************************************************************
		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			// Suppresses reports during Ctrl+A and plain mouse presses while several items are
			// selected; OnKeyDown raises one report after Ctrl+A.
			if ( m_bSelectAll && this.SelectedItems.Count > 1 )
				return;
			// first call base to get OnSelectedIndexChanged() event
			base.OnSelectedIndexChanged (e);
			// now check event handler
			FieldList sList = new FieldList();
			foreach( ListViewItem item in SelectedItems )
			{
				// find column in list...
				foreach ( TDataListColumn tdlCol in m_columnList )
				{
					try
					{
						int iCol = tdlCol.Index;
						// A definition whose position is beyond the item's cells throws and is
						// skipped by the empty catch.
						sList.AddField(tdlCol.TableColumn, item.SubItems[iCol].Text);
					}
					catch{}
				}
				// Only the first selected item is reported.
				break;
			}
			if (selectionEvent != null)
				selectionEvent(this, new TDataListSelectionEventArgs(sList));
		}
		//***************************************************************
		private void SetColumnSize()
		{
			// Percentages are measured against the control's current width.
			int	 iColSize = this.Size.Width;

			foreach (TDataListColumn tdlCol in m_columnList)
			{
				// get stored width
				int	iWidth = tdlCol.Width;
				string strWidth = m_listPreferedWidth.GetField(tdlCol.ColumnName);
				if ( strWidth.Length > 0 )
				{
					try
					{
						int iWidth2 = Convert.ToInt32(strWidth);
						// A preferred width overrides the definition's width and is negated to
						// take the percentage path; non-numeric text leaves the definition's
						// width.
						iWidth = -iWidth2;
					}
					catch
					{
						// ignore
					}
				}
				int	iIndex = tdlCol.Index;
				if ( iWidth < 0 )
				{
					// Integer math truncates: a preference of 25 in a 400 px control gives 400 *
					// -25 / -100 = 100 px, and 33 in 250 px gives 82 px.
					this.Columns[iIndex].Width = iColSize * iWidth / (-100);
				}
				else
				{
					this.Columns[iIndex].Width = iWidth;
				}
			}
		}
		//***************************************************************
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Percent-based widths follow the control size except while a column border is being
			// dragged.
			if ( m_fResize )
			{
				SetColumnSize();
			}
		}
		//***************************************************************
		protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e) 
		{
			base.OnColumnWidthChanged (e);
			m_fResize = true;
		}
		//***************************************************************
		protected override void OnColumnWidthChanging(ColumnWidthChangingEventArgs e) 
		{
			m_fResize = false;
			base.OnColumnWidthChanging (e);
		}
		//***************************************************************
		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick (e);
			OnDisplay(this, e);
		}
		//***************************************************************
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// Enter raises viewEvent and is marked handled before the base sees it.
			if ( e.KeyChar == '\r' )
			{
				OnDisplay(this, e);
				e.Handled = true;
			}
			base.OnKeyPress (e);
		}
		//***************************************************************
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Raises deleteEvent whether or not a subscriber put the delete entry in the menu.
			if ( e.KeyCode == Keys.Delete )
			{
				OnDelete(this, e);
				e.Handled = true;
			}
			// Ctrl+A selects every item with reporting held back, then raises one selection
			// report; it applies only when MultiSelect is on.
			if ( e.KeyCode == Keys.A && e.Control && MultiSelect )
			{
				int iCount = Items.Count;
				m_bSelectAll = true;
				for (int i = 0; i < iCount; i++)
				{
					Items[i].Selected = true;
				}
				m_bSelectAll = false;
				OnSelectedIndexChanged(EventArgs.Empty);
				e.Handled = true;
			}
			base.OnKeyDown (e);
		}
		//***************************************************************
		private void OnDisplay(object sender, EventArgs e)
		{
			// viewEvent and selectEvent pass on the original sender, while the events below pass
			// this control.
			if (viewEvent != null )
				viewEvent(sender, e);
		}
		//***************************************************************
		private void OnSelect(object sender, EventArgs e)
		{
			if (selectEvent != null )
				selectEvent(sender, e);
		}
		//***************************************************************
		private void OnChange(object sender, EventArgs e)
		{
			if (changeEvent != null)
				changeEvent(this, e);
		}
		//***************************************************************
		private void OnDelete(object sender, EventArgs e)
		{
			if (deleteEvent != null)
				deleteEvent(this, e);
		}
		//***************************************************************
		private void OnNew(object sender, EventArgs e)
		{
			if (newEvent != null )
				newEvent(this, e);
		}
		//***************************************************************
		private void OnCopy(object sender, EventArgs e)
		{
			// Every column is copied, including ones hidden at zero width, each followed by a tab,
			// and each row ends with CR LF; cells "A" and "B" give "A\tB\t\r\n".
			string str = string.Empty;
			int iCntCols = this.Columns.Count;
			for (int i = 0; i < SelectedItems.Count; i++)
			{
				// each column
				for ( int j = 0; j < iCntCols; j++)
				{
					str += SelectedItems[i].SubItems[j].Text;
					str += '\t';
				}
				str += '\r';
				str += '\n';
			}
			Clipboard.SetDataObject(str, true);
		}
		//***************************************************************
		private void SetRangesColor()
		{
			// The first range that contains a position wins, in the order red, green, blue, dark
			// orange; others turn black. Example: start 2, length 3 colors items 2, 3 and 4 red.
			// Range rows use the item style, which hides the order shading for them; outside all
			// ranges, per-subitem styles are restored when shading is on.
			for (int i = 0; i < Items.Count; i++)
			{
				ListViewItem item = Items[i];
				item.ForeColor = Color.Black;
				if ( i >= m_iRangeStart[0] && i < m_iRangeStart[0] + m_iRangeLength[0])
				{
					item.ForeColor = Color.Red;
					item.UseItemStyleForSubItems = true;
				}
				else if ( i >= m_iRangeStart[1] && i < m_iRangeStart[1] + m_iRangeLength[1])
				{
					item.ForeColor = Color.Green;
					item.UseItemStyleForSubItems = true;
				}
				else if ( i >= m_iRangeStart[2] && i < m_iRangeStart[2] + m_iRangeLength[2])
				{
					item.ForeColor = Color.Blue;
					item.UseItemStyleForSubItems = true;
				}
				else if ( i >= m_iRangeStart[3] && i < m_iRangeStart[3] + m_iRangeLength[3])
				{
					item.ForeColor = Color.DarkOrange;
					item.UseItemStyleForSubItems = true;
				}
				else
				{
					if ( m_bShadowOrderColumn )
					{
						item.UseItemStyleForSubItems = false;
					}
				}
			}
		}
		//***************************************************************
		private void DetectRange(int iRange)
		{
			// The range spans from the lowest to the highest selected position, including
			// unselected rows between them: a selection of 5 and 7 gives start 5, length 3. With
			// nothing selected, low stays int.MaxValue, so the stored range is unchanged, but
			// RangesChanged is still raised.
			int iItemLow = int.MaxValue;
			int iItemHigh = 0;

			for ( int i = 0; i < SelectedIndices.Count; i++)
			{
				int iValue = SelectedIndices[i];
				if ( iValue < iItemLow )
				{
					iItemLow = iValue;
				}
				if ( iValue > iItemHigh )
				{
					iItemHigh = iValue;
				}
			}
			if ( iItemHigh >= iItemLow )
			{
				m_iRangeStart[iRange] = iItemLow;
				m_iRangeLength[iRange] = iItemHigh - iItemLow + 1;
				SetRangesColor();
			}
			if ( RangesChanged != null )
				RangesChanged(this, EventArgs.Empty);
		}
		//***************************************************************
		private void OnRange1(object sender, EventArgs e)
		{
			DetectRange(0);
		}
		//***************************************************************
		private void OnRange2(object sender, EventArgs e)
		{
			DetectRange(1);
		}
		//***************************************************************
		private void OnRange3(object sender, EventArgs e)
		{
			DetectRange(2);
		}
		//***************************************************************
		private void OnDeleteRanges(object sender, EventArgs e)
		{
			// Clears all four ranges, including the fourth, which only SetRanges can fill.
			for (int i = 0; i < m_iRangeStart.Length; i++)
			{
				m_iRangeStart[i] = 0;
				m_iRangeLength[i] = 0;
			}
			SetRangesColor();
			if ( RangesChanged != null )
				RangesChanged(this, EventArgs.Empty);
		}
		//***************************************************************
		public int[]  GetRanges()
		{
			// Flattens the pairs as start0, length0, start1, length1 and so on, giving eight
			// values for the four ranges.
			int[] iResults = new int[2*m_iRangeStart.Length];
			for ( int i = 0; i < m_iRangeStart.Length; i++)
			{
				iResults[2*i] = m_iRangeStart[i];
				iResults[2*i+1] = m_iRangeLength[i];
			}
			return iResults;
		}
		//***************************************************************
		public void SetRanges(int[] iRanges)
		{
			// A null array is ignored; a shorter array sets only the pairs it fully holds and
			// leaves the rest unchanged.
			if ( iRanges == null )
			{
				return;
			}
			for ( int i = 0; i < m_iRangeStart.Length; i++)
			{
				if ( iRanges.Length > 2*i+1)
				{
					m_iRangeStart[i] = iRanges[2*i];
					m_iRangeLength[i] = iRanges[2*i+1];
				}
			}
			SetRangesColor();
		}
		//***************************************************************
		private void OnAdaptColumns(object sender, EventArgs e)
		{
			// The dialog gets every header caption marked "1" when the column is visible and "0"
			// when it is zero width.
			AdaptColumnsDialog dlg = new AdaptColumnsDialog();
			FieldList list = new FieldList();
            int iCount = Columns.Count;
            for (int i = 0; i < iCount; i++)
			{
                if (Columns[i].Width > 0)
                {
                    list.AddField(Columns[i].Text, "1");
                }
				else
				{
					list.AddField(Columns[i].Text, "0");
				}
			}
			dlg.ShownColumns = list;
			if ( DialogResult.OK != dlg.ShowDialog() )
			{
				dlg.Dispose();
                return;
			}
			m_fResize = false;
			list = dlg.ShownColumns;
			dlg.Dispose();
			this.SuspendLayout();
			// The dialog's list is read back by position, so it must keep the order it was given.
			for (int i = 0; i < iCount; i++)
			{
				if ( list.GetField(i).Equals("1") )
				{
					if ( Columns[i].Width == 0 )
					{
						// A column made visible again gets a fixed 100 px, since its earlier width
						// is not kept.
						Columns[i].Width = 100;
					}
				}
				else
				{
					Columns[i].Width = 0;
				}
			}
			m_fResize = true;
			this.ResumeLayout();
		}
		//***************************************************************
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
			// A press with exactly Ctrl, Shift or Alt leaves the flag clear, so extended selection
			// reports each change; a plain press sets it until mouse up, so a drag across rows
			// does not report while several are selected.
			if ( ModifierKeys == Keys.Control )
			{
				return;
			}
			if ( ModifierKeys == Keys.Shift )
			{
				return;
			}
			if ( ModifierKeys == Keys.Alt )
			{
				return;
			}
			m_bSelectAll = true;
		
		}
		//***************************************************************
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);
			m_bSelectAll = false;
		}
		//***************************************************************
		protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e) 
		{
			ColorScheme cs = ColorScheme.Instance;
			// With the system color scheme or visual styles on, the header is drawn by the
			// default; otherwise it gets a frame, a gradient, an optional arrow and the text.
			if ( cs.ColorSchemeType == ColorSchemeType.SystemColor 
                || System.Windows.Forms.VisualStyles.VisualStyleInformation.IsEnabledByUser )
			{
				e.DrawDefault = true;
			}
			else
			{
				e.DrawDefault = false;
				// Zero-width headers, which are hidden columns, are not painted.
				if ( e.Bounds.Width > 0 )
				{
					// frame
					Graphics	g = e.Graphics;
					Pen pFrame = new Pen(cs.BorderColor, 1);
					try
					{
						Rectangle frame = new Rectangle(
							e.Bounds.X, e.Bounds.Y,
							e.Bounds.Width - 1, e.Bounds.Height - 1);
						g.DrawRectangle( pFrame, frame);
					}
					finally
					{
						if ( pFrame != null )
							pFrame.Dispose();
					}
				
					// gradients

					Color cStart = HSBColor.ShiftBrightness(cs.MenuBackColor, 30);
					// The fill runs from 30 brighter to 30 darker than the menu color, top to
					// bottom, inside the 1 px frame.
					Color cStop  = HSBColor.ShiftBrightness(cs.MenuBackColor, -30);
					Color cFont  =  cs.TextColor;
					Rectangle fillRect = new Rectangle(
						e.Bounds.X+1, e.Bounds.Y+1,
						e.Bounds.Width - 2, e.Bounds.Height - 2);
					System.Drawing.Drawing2D.LinearGradientBrush client = new 
                        System.Drawing.Drawing2D.LinearGradientBrush(
                            fillRect, cStart, cStop, 90);
					try
					{
						g.FillRectangle(client, fillRect);
					}
					finally
					{
						if ( client != null )
							client.Dispose();
					}

					// fonts
					StringFormat drawFormat = new StringFormat();
					drawFormat.FormatFlags = StringFormatFlags.FitBlackBox | 
                        StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
					drawFormat.Alignment = StringAlignment.Near;
					drawFormat.LineAlignment = StringAlignment.Near;
					drawFormat.Trimming = StringTrimming.EllipsisCharacter;
					// arrow if order column
					int	iArrowWidth = 0;
					if ( e.ColumnIndex == m_iOrderColumn )
					{
						iArrowWidth = 16;
						Bitmap arrowBitmap = GetArrowBitmap(ArrowType.Ascending);
						// make magenta area transparent
						arrowBitmap.MakeTransparent(Color.Magenta);
						// The ascending bitmap is scaled into a 10x10 box at the left of the order
						// column; the text then starts 16 px further right.
						g.DrawImage(arrowBitmap, e.Bounds.X + 4, e.Bounds.Y + 3, 10, 10);
						arrowBitmap.Dispose();
					}
					RectangleF rect = new Rectangle(
						e.Bounds.X + 5 + iArrowWidth, e.Bounds.Y + 1, 
						e.Bounds.Width - 8 - iArrowWidth, e.Bounds.Height - 3);
					SolidBrush brushFont = new SolidBrush(cFont);
					try
					{
						g.DrawString(e.Header.Text, this.Font, brushFont, rect, drawFormat );
					}
					finally
					{
						if ( brushFont != null )
							brushFont.Dispose();
						drawFormat.Dispose();
					}
				}
			}
			base.OnDrawColumnHeader(e);
		}
		//***************************************************************
		protected override void OnDrawItem(DrawListViewItemEventArgs e)
		{
			// Items and subitems use standard drawing; only headers are custom.
			e.DrawDefault = true;
			base.OnDrawItem (e);
		}
		//***************************************************************
		protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
		{
			e.DrawDefault = true;
			base.OnDrawSubItem (e);
		}
		//***************************************************************
		//***************************************************************
		// called after default processing of window message
		//***************************************************************
		protected override void WndProc( ref Message m )
		{
			lock(this)
			{
				// messages handled after default
				base.WndProc (ref m);
				switch (m.Msg)
				{
					// Runs after the base has erased the background, so the order column strip is
					// painted over it.
					case 0x14: // WM_ERASEBKGND
						try
						{
							GC.Collect();
							// No strip when shading is off, when no column is ordered, or when the
							// control is disabled.
							if ( !m_bShadowOrderColumn || m_iOrderColumn < 0 || !this.Enabled )
							{
								return;
							}

							// Get nr of pixels according to columns widths
							int iStart = 0;
							// The strip starts after the widths of all columns before the order
							// column: widths 80, 120 and 60 with order column 2 give iStart 200.
							for (int i = 0; i < this.Columns.Count; i++)
							{
								// use iStart as the actual column coordinate in display
								if ( Columns[i].Index < m_iOrderColumn )
								{
									iStart += Columns[i].Width;
								}
							}
							// For WM_ERASEBKGND, WParam carries the device context to paint on;
							// the strip spans the full control height.
							Graphics g = Graphics.FromHdc(m.WParam);
							SolidBrush brush = new SolidBrush(Color.WhiteSmoke);
							try
							{
								g.FillRectangle(brush, 
									iStart, 0, 
									Columns[m_iOrderColumn].Width,
									this.Height);
							}
							finally
							{
								if ( brush != null )
									brush.Dispose();
								g.Dispose();
							}
						}
						catch
						{
						}
						break;
				}
			}
		}
		//***************************************************************
		private void OnContextMenuOpening(object sender, CancelEventArgs e)
		{
			// The menu is built anew on every opening, so it reflects the current subscribers,
			// selection and HasRanges.
			ResourceManager rm = new ResourceManager("ZenlaLix.ZenlaLix", this.GetType().Assembly);

			foreach ( ToolStripItem oldItem in m_contextMenuStrip.Items )
			{
				// Images of the previous entries are disposed before those entries are cleared.
				if ( oldItem.Image != null )
					oldItem.Image.Dispose();
			}
			m_contextMenuStrip.Items.Clear();

			ToolStripMenuItem display = new ToolStripMenuItem();
			display.Text = Localize.GetText(rm, "Menu.Display.Text");
			Bitmap bDisplay = (Bitmap)rm.GetObject("Menu.Display.Bitmap");
			// Each resource bitmap uses its top-left pixel color as the transparent color.
			bDisplay.MakeTransparent(bDisplay.GetPixel(0, 0));
			display.Image = bDisplay;
			display.Click += new EventHandler(OnDisplay);

			ToolStripMenuItem select = new ToolStripMenuItem();
			select.Text = Localize.GetText(rm, "Menu.Select.Text");
			select.Click += new EventHandler(OnSelect);

			ToolStripMenuItem change = new ToolStripMenuItem();
			change.Text = Localize.GetText(rm, "Menu.Change.Text");
			Bitmap bChange = (Bitmap)rm.GetObject("Menu.Change.Bitmap");
			bChange.MakeTransparent(bChange.GetPixel(0, 0));
			change.Image = bChange;
			change.Click += new EventHandler(OnChange);

			ToolStripMenuItem delete = new ToolStripMenuItem();
			delete.Text = Localize.GetText(rm, "Menu.Delete.Text");
			delete.ShortcutKeys = Keys.Delete;
			Bitmap bDelete = (Bitmap)rm.GetObject("Menu.Delete.Bitmap");
			bDelete.MakeTransparent(bDelete.GetPixel(0, 0));
			delete.Image = bDelete;
			delete.Click += new EventHandler(OnDelete);

			ToolStripMenuItem create = new ToolStripMenuItem();
			create.Text = Localize.GetText(rm, "Menu.New.Text");
			Bitmap bCreate = (Bitmap)rm.GetObject("Menu.New.Bitmap");
			bCreate.MakeTransparent(bCreate.GetPixel(0, 0));
			create.Image = bCreate;
			create.Click +=	new EventHandler(OnNew);

			ToolStripMenuItem copy = new ToolStripMenuItem();
			copy.Text = Localize.GetText(rm, "Menu.Copy.Text");
			Bitmap bCopy = (Bitmap)rm.GetObject("Menu.Copy.Bitmap");
			bCopy.MakeTransparent(bCopy.GetPixel(0, 0));
			copy.Image = bCopy;
			copy.Click +=	new EventHandler(OnCopy);

			ToolStripMenuItem adaptColumns = new ToolStripMenuItem();
			adaptColumns.Text = Localize.GetText(rm, "Menu.AdaptColumns.Text");
			adaptColumns.Click +=	new EventHandler(OnAdaptColumns);

			ToolStripMenuItem range1 = new ToolStripMenuItem();
			range1.Text = Localize.GetText(rm, "Menu.Range1.Text");
			range1.Click +=	new EventHandler(OnRange1);

			ToolStripMenuItem range2 = new ToolStripMenuItem();
			range2.Text = Localize.GetText(rm, "Menu.Range2.Text");
			range2.Click +=	new EventHandler(OnRange2);

			ToolStripMenuItem range3 = new ToolStripMenuItem();
			range3.Text = Localize.GetText(rm, "Menu.Range3.Text");
			range3.Click +=	new EventHandler(OnRange3);

			ToolStripMenuItem deleteRanges = new ToolStripMenuItem();
			deleteRanges.Text = Localize.GetText(rm, "Menu.DeleteRanges.Text");
			deleteRanges.Click +=	new EventHandler(OnDeleteRanges);

			// No selection disables the item actions; one selected item enables them all; several
			// allow only delete and copy.
			switch ( this.SelectedItems.Count )
			{
				case 0:
					display.Enabled = false;
					select.Enabled = false;
					change.Enabled = false;
					delete.Enabled = false;
					copy.Enabled = false;
					break;
				case 1:
					display.Enabled = true;
					select.Enabled = true;
					change.Enabled = true;
					delete.Enabled = true;
					copy.Enabled = true;
					break;
				default:
					display.Enabled = false;
					select.Enabled = false;
					change.Enabled = false;
					delete.Enabled = true;
					copy.Enabled = true;
					break;
			}

			if ( viewEvent != null )
				m_contextMenuStrip.Items.Add(display);
			if ( selectEvent != null )
				m_contextMenuStrip.Items.Add(select);
			if ( changeEvent != null )
				m_contextMenuStrip.Items.Add(change);
			if ( deleteEvent != null )
				m_contextMenuStrip.Items.Add(delete);
			if ( newEvent != null )
				m_contextMenuStrip.Items.Add(create);
			// Only three ranges are offered, in their row colors, plus clearing all of them.
			if ( m_bHasRanges )
			{
				if ( m_contextMenuStrip.Items.Count > 0 )
				{
					m_contextMenuStrip.Items.Add("-");
				}
				range1.ForeColor = Color.Red;
				range2.ForeColor = Color.Green;
				range3.ForeColor = Color.Blue;
				m_contextMenuStrip.Items.Add(range1);
				m_contextMenuStrip.Items.Add(range2);
				m_contextMenuStrip.Items.Add(range3);
				m_contextMenuStrip.Items.Add(deleteRanges);
			}

			// always
			if (m_contextMenuStrip.Items.Count > 0)
			{
				m_contextMenuStrip.Items.Add("-");
			}
			m_contextMenuStrip.Items.Add(copy);
			m_contextMenuStrip.Items.Add(adaptColumns);
		}
		//***************************************************************
		private void ShowSortIcon(int columnIndex, bool fSort)
		{
			// Out-of-range positions and a turned-off order icon leave the headers unchanged.
			if (columnIndex < 0 || columnIndex >= Columns.Count || !m_bShowOrderIcon)
			{
				return;
			}
			for (int i = 0; i < Columns.Count; i++)
			{
				if ( i == columnIndex )
				{
					// Image 0 is the ascending arrow; only columns that already show an icon are
					// switched to the empty image 2.
					Columns[i].ImageIndex = 0;
				}
				else
				{
					if ( Columns[i].ImageIndex >= 0 )
					{
						Columns[i].ImageIndex = 2;
					}
				}
			}
		}
		//***************************************************************
		private Bitmap GetArrowBitmap(ArrowType type)
		{
			// The arrow is drawn on an 8x16 magenta field, which the image list and the header
			// painting make transparent.
			Bitmap	arrowBitmap = new Bitmap(8, 16);
			Graphics	g = Graphics.FromImage(arrowBitmap);
			Pen		whitePen = SystemPens.ControlLightLight;
			Pen		greyPen = SystemPens.ControlDark;
			HSBColor hsb = new HSBColor(SystemColors.Control);
			// When hsb.B of the control color is above 220, the light edge uses the dark pen as
			// well.
			if ( hsb.B > 220 )
			{
				whitePen = SystemPens.ControlDark;
			}

			// Draw background to transparent color
			g.FillRectangle(Brushes.Magenta, 0, 0, 8, 16);

			if ( type == ArrowType.Ascending )
			{
				// Bottom Line
				g.DrawLine( whitePen, 0, 11, 7, 11);
				// right line
				g.DrawLine( whitePen, 7, 11, 4, 4);
				// ridge
				g.DrawLine( greyPen, 3, 4, 0, 11);
			}
			else if ( type == ArrowType.Descending )
			{
				// right line
				g.DrawLine( whitePen, 4, 11, 7, 0);
				// left line
				g.DrawLine( greyPen, 3, 11, 0, 0);
				// top line
				g.DrawLine( greyPen, 0, 0, 7, 0);
			}
			g.Dispose();

			return arrowBitmap;
		}
		//***************************************************************
		private ImageList GetHeaderImageList()
		{
			ImageList imageList = new ImageList();
			imageList.ImageSize = new Size(8, 16);
			imageList.TransparentColor = Color.Magenta;
			// Added in the order ascending, descending, empty, giving the positions ShowSortIcon
			// uses.
			imageList.Images.Add(GetArrowBitmap(ArrowType.Ascending));
			imageList.Images.Add(GetArrowBitmap(ArrowType.Descending));
			imageList.Images.Add(GetArrowBitmap(ArrowType.Empty));
			return imageList;
		}
        
		//***************************************************************
		/// <summary>
		/// Header of a column: its caption in the resources with its AddName, or its name where
		/// the resources have no caption
		/// </summary>
		private static string GetColumnCaption(TDataListColumn tdlCol)
		{
			// A column named Status is looked up as "Column.Status.Text"; AddName is appended only
			// when a resource caption exists.
			string strCaption = tdlCol.ResourceManager.GetString(
                "Column." + tdlCol.ColumnName + ".Text");
			if ( strCaption == null )
			{
				return tdlCol.ColumnName;
			}
			return strCaption + tdlCol.AddName;
		}

		//***************************************************************
		public string GetTableColumnName(string strLocalizedColumnName)
		{
			// Matches the full header caption, AddName included, and returns an empty string when
			// no definition matches.
			string	strName = string.Empty;
			foreach (TDataListColumn tdlCol in m_columnList)
			{
				if ( strLocalizedColumnName == GetColumnCaption(tdlCol) )
				{
					strName = tdlCol.TableColumn;
					break;
				}
			}
			return strName;
		}
        
		//***************************************************************
		private List<int> GetRowIndexes(string strIndexColumnDataSet, 
            ICollection listViewItems)
		{
			// Compares each row's id with the first cell of each item, and returns row positions
			// of the first table in table order, not list order.
			DataSet dSet = DataSet;			
			List<int> tglSelectedRows = new List<int>();
			// for each row of tab test_case:
			for (int j = 0; j < dSet.Tables[0].Rows.Count; j++)
			{ 
				// compare id's
				string strRowId = dSet.Tables[0].Rows[j][strIndexColumnDataSet].ToString(); 
				foreach ( ListViewItem item in listViewItems )
				{
					if ( item.Text == strRowId ) 
					{ 
						// column id corresponds to item id:	store index
						tglSelectedRows.Add(j); 
						break; // not necessary to compare further
					}
				}				
			}
			return tglSelectedRows;
		}

		//***************************************************************
		private List<int> GetCheckedRowIndexes(string strDataSetIndexColumn)
		{
			// Dataset containing the data displayed in the data list
			DataSet dSet = DataSet;
			// List of indexes in the dataset containing checked items 
			List<int> tglCheckedRownIndexes = new List<int>();
			// Index of the column 
			int iDataSetIndexColumn = GetIndexOfDataSetColumn(strDataSetIndexColumn);
			// for each row of tab test_case:
			for (int j = 0; j < dSet.Tables[0].Rows.Count; j++)
			{ 
				// compare ids
				string strRowId = dSet.Tables[0].Rows[j][strDataSetIndexColumn].ToString(); 
				// The id is read from the item's cell at the id column's display position; the
				// loop does not stop at a match, so a row matched by several checked items is
				// added once per match.
				foreach ( ListViewItem item in this.CheckedItems )
				{
					if ( item.SubItems[iDataSetIndexColumn].Text == strRowId ) 
					{ 
						// column id corresponds to item id:	store index
						tglCheckedRownIndexes.Add(j); 
					} 
				}				
			}
			return tglCheckedRownIndexes;
		}

		private int GetIndexOfDataSetColumn(string strIndexColumnDataSet)
		{
			// Returns 0 when no definition matches, and the last one when several share the name.
			int iDataSetIndexColumn = 0;
			foreach (TDataListColumn tdlCol in m_columnList)
			{
				if (tdlCol.TableColumn == strIndexColumnDataSet)
					iDataSetIndexColumn = tdlCol.Index;
			}
			return iDataSetIndexColumn;
		}

		//***************************************************************
		//***************************************************************
		public void ExportVisibleEntries(Workbook wb, string strDataSetIdColumn, 
                                         RowExportType listType)
		{
			// Requires at least one worksheet; only the first is written.
			Demand.That(wb.Worksheets, "wb.Worksheets").IsNotNull();
			Demand.That(wb.Worksheets.Count, "wb.Worksheets.Count").IsGreaterThanOrEqualTo(1);

			DataSet dSet = DataSet; // insert data into dataset		
			// dataset-indexes of rows that should be exported
			List<int> tglSelectedRows = new List<int>();			
					
			switch (listType) 
			{
				case RowExportType.SelectedRows : 
					tglSelectedRows = GetRowIndexes(strDataSetIdColumn,this.SelectedItems);
					break;
				case RowExportType.CheckedRows:
					tglSelectedRows = GetCheckedRowIndexes(strDataSetIdColumn);
					break;
				case RowExportType.VisibleRows:
					tglSelectedRows = GetRowIndexes(strDataSetIdColumn,this.Items);
					break;
				default: throw new NotImplementedException(
					"Value " + listType + "for enum " + listType.GetType().ToString() 
					+ " unknown");
			}

			int intNumberOfVisibles = 0;
			// For checked-row export, display column 0 is not exported.
			int c = 0; // first column; start at second column, if checkboxes are 
                       // displayed
			if (listType == RowExportType.CheckedRows)
				c = 1; //checkbox-column present => skip it			

			// for each column of dataList
			while (c < this.Columns.Count)
			{ 
				// for every visible column
				ColumnHeader col = this.Columns[c];
				// The header caption is mapped back to its table column to read values from the
				// first table.
				string strColDataList = this.GetTableColumnName(col.Text);
				// The start width is 1.2 times the table column name length: "Status" gives
				// (int)7.2 = 7.
				int iLenght = (int) (strColDataList.Length*1.2);

				// Only visible columns are exported and packed to the left, so the worksheet
				// column counter advances only for them.
				if (col.Width > 0)
				{ 
					int i= 0;

					// fill in column header
					wb.Worksheets[0].Rows[0].Cells[intNumberOfVisibles].Value = col.Text;
					// i is still 0 here, so this makes the header row bold.
					wb.Worksheets[0].Rows[i].Cells[intNumberOfVisibles].CellFormat.Font.Bold 
                        = ExcelDefaultableBoolean.True;
						
					// Fill in appropriate column from dataset				
					foreach (int j in tglSelectedRows)
					{ 
						i++;
						// Values are written from row 1 on, in the order of the collected row
						// positions.
						string strTmp = dSet.Tables[0].Rows[j][strColDataList].ToString();
						wb.Worksheets[0].Rows[i].Cells[intNumberOfVisibles].Value = strTmp;
						iLenght = Math.Max(iLenght, strTmp.Length);
					} 
					// The width follows the longest text: with a start of 7 and a longest value of
					// 12 characters, it is 12 * 330 = 3960.
					wb.Worksheets[0].Columns[intNumberOfVisibles].Width = iLenght * 330;
					// increment number of visible columns
					intNumberOfVisibles++;
				}
				c++;
			}
		}
	}
}
