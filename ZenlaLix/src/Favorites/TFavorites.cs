/*
 * Draws a vertical list of favourites as rows of HeightItem pixels. Each row has an optional
 * bitmap in a square cell on the left and text to its right. Left-clicks are reported through the
 * ItemClicked event. TFavoriteItems holds the entries the control paints. Mouse moves set the
 * private HotItem row, whose setter requests a repaint that highlights that row in the current
 * ColorScheme and draws its bitmap raised over a shadow. Rows are found by dividing the mouse Y by
 * HeightItem, and the click event carries the item's stored Index rather than its row.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.Resources;
using System.Drawing.Drawing2D;


using ZenlaLix.Common;

namespace ZenlaLix.Favorites
{
    /// <summary>
    /// Delegate for clicked event
    /// </summary>
    /// <param name="Sender">sender</param>
    /// <param name="e">event arguments</param>
    public delegate void TFavoritesClickedEventHandler (object Sender , TFavoritesClickedEventArgs e);

    /// <summary>
    /// Favorites item
    /// </summary>
    public class TFavoriteItem
    {
        private Bitmap m_bitmap;
        private string m_strText;
        /// <summary>
        /// A caller-chosen number that the click event reports; it need not equal the item's row in
        /// the list.
        /// </summary>
        private int m_iIndex;

        /// <summary>
        /// Constructor
        /// </summary>
        public TFavoriteItem()
        {
            m_bitmap = null;
            m_strText = string.Empty;
            m_iIndex = 0;
        }

        /// <summary>
        /// Bitmap
        /// </summary>
        public Bitmap Bitmap
        {
            get { return m_bitmap; }
            set { m_bitmap = value; }
        }

        /// <summary>
        /// Text
        /// </summary>
        public string Text
        {
            get { return m_strText; }
            set { m_strText = value; }
        }

        /// <summary>
        /// Index
        /// </summary>
        public int Index
        {
            get
            {
                return m_iIndex;
            }
            set
            {
                m_iIndex = value;
            }
        }
    }

    /// <summary>
    /// List of toolbar items
    /// </summary>
    public class TFavoriteItems : ArrayList
    {
        private TFavorites m_favorites;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="favorites">Parent control</param>
        public TFavoriteItems(TFavorites favorites)
        {
            m_favorites = favorites;
        }

        /// <summary>
        /// Add
        /// </summary>
        /// <param name="bitmap">Bitmap</param>
        /// <param name="strText">Text</param>
        /// <param name="iIndex">Index</param>
        /// <returns></returns>
        public TFavoriteItem Add(Bitmap bitmap, string strText, int iIndex)
        {
            // Appends at the end, so the new item's row is the old Count, and repaints the control.
            TFavoriteItem item = new TFavoriteItem();
            item.Bitmap = bitmap;
            item.Text = strText;
            item.Index = iIndex;
            base.Add(item);
            m_favorites.Invalidate();
            return item;
        }

        /// <summary>
        /// Index accessor
        /// </summary>
        public new TFavoriteItem this[int nIndex]
        {
            // This hides ArrayList's indexer with a read-only typed one. An object added through
            // the base ArrayList.Add(object) that is not a TFavoriteItem makes this cast throw
            // InvalidCastException.
            get { return (TFavoriteItem)base[nIndex]; }
        }
    }

    /// <summary>
    /// Toolbar base
    /// </summary>
    public class TFavorites : UserControl
    {
        private TFavoritesClickedEventHandler m_favoritesEventHandler = null;    // click event
        private TFavoriteItems m_items = null;
        /// <summary>
        /// Row height in pixels; it is also the side of the bitmap cell and the x position where
        /// the text starts.
        /// </summary>
        private int m_iHeightItem;
        /// <summary>
        /// Row under the mouse, or -1 for none; OnPaint highlights only when it is zero or more.
        /// </summary>
        private int m_iHotItem;


        /// <summary>
        /// Constructor
        /// </summary>
        public TFavorites()
        {
            // Items
            m_items = new TFavoriteItems(this);

            // Init
            m_iHeightItem = 60;
            m_iHotItem = -1;

            // Styles
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            // Double buffering with all painting done in OnPaint keeps the frequent hot-row
            // repaints from flickering; ResizeRedraw repaints when the width changes, because the
            // text rectangles depend on Width.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // SupportsTransparentBackColor must be set before BackColor is set to
            // Color.Transparent below, otherwise Windows Forms rejects that colour with an
            // ArgumentException.
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            // Properties
            this.BackColor = Color.Transparent;
            this.Font = UIDefaults.DialogFont;
        }

        /// <summary>
        /// The items
        /// </summary>
        public TFavoriteItems Items
        {
            get { return m_items; }
            // Replacing the whole list repaints at once, but HotItem is not rechecked, so the
            // highlight can stay on a row number the new list lacks until the mouse moves.
            set
            {
                m_items = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Height of the items
        /// </summary>
        public int HeightItem
        {
            get { return m_iHeightItem; }
            set
            {
                // Zero or negative values are ignored, which keeps the divisions by m_iHeightItem
                // in the mouse handlers away from zero.
                if (value > 0)
                {
                    m_iHeightItem = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Hot item
        /// </summary>
        private int HotItem
        {
            get { return m_iHotItem; }
            set
            {
                int iNew = value;

                // With a height of 60 and two items, Y 130 gives row 2, which is out of range and
                // becomes -1, so empty space below the last item highlights nothing.
                if (iNew >= m_items.Count)
                    iNew = -1;

                // Repainting only on a real change avoids a full redraw on every mouse move within
                // the same row.
                if (iNew != m_iHotItem)
                {
                    m_iHotItem = iNew;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Click event
        /// </summary>
        public event TFavoritesClickedEventHandler ItemClicked
        {
            // Handlers are kept in a private delegate field that OnMouseUp calls directly.
            add { m_favoritesEventHandler += value; }
            remove { m_favoritesEventHandler -= value; }
        }
        /// <summary>
        /// Paint 
        /// </summary>
        /// <param name="e">event arguments</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            base.OnPaint(e);

            // Prüfen, welche Farbschema und den passenden Typ auswählen
            ColorScheme colors = ColorScheme.Instance;

            // Hintergrund
            using (SolidBrush BackgroundBrush = new SolidBrush(BackColor))
                graphics.FillRectangle(BackgroundBrush, 0, 0, Width, Height);

            // Mauszeiger auf einem Element
            if (m_iHotItem >= 0)
            {
                // The rectangle is Width-1 wide because DrawRectangle draws one pixel more than
                // the width, so the right border stays inside the control. For row 2 at height 60,
                // it spans y 120 to 180.
                Rectangle rectItem = new Rectangle(0, m_iHeightItem * m_iHotItem, Width-1, m_iHeightItem);
                Color clTextColor = colors.TextColor;

                // Colour schemes other than SystemColor get a vertical gradient and a scheme
                // border; SystemColor gets a tinted highlight fill.
                if (colors.ColorSchemeType != ColorSchemeType.SystemColor)
                {
                    // Farben des jeweiligen Schemas festlegen
                    Color clBorderColor = colors.BorderColor;
                    Color clButtonMouseOverBegin = colors.ButtonMouseOverBegin;
                    Color clButtonMouseOverMiddleBegin = colors.ButtonMouseOverMiddleBegin;
                    Color clButtonMouseOverMiddleEnd = colors.ButtonMouseOverMiddleEnd;
                    Color clButtonMouseOverEnd = colors.ButtonMouseOverEnd;

                    // negativ Farbverlauf für das Übergangsbild erstellen
                    ColorBlend cbBrushIntermediateColorBlend = new ColorBlend();
                    cbBrushIntermediateColorBlend.Colors = new Color[4] { clButtonMouseOverBegin,
                                                              clButtonMouseOverMiddleBegin,
                                                              clButtonMouseOverMiddleEnd,
                                                              clButtonMouseOverEnd};
                    // The two equal middle positions make a hard step at PaintRatio. With a ratio
                    // of 0.4 on a 60-pixel row, the top 24 pixels blend Begin to MiddleBegin, and
                    // the rest runs from MiddleEnd to End. ColorBlend positions must rise from 0
                    // to 1, so PaintRatio has to lie between them.
                    cbBrushIntermediateColorBlend.Positions = new float[4] { 0.0f,
                                                                             colors.PaintRatio,
                                                                             colors.PaintRatio,
                                                                             1.0f };

                    // Innenfläche
                    using (LinearGradientBrush BackBrushIntermediate = new LinearGradientBrush(rectItem, clButtonMouseOverBegin, clButtonMouseOverEnd, 90))
                    {
                        // The 90-degree angle given to the brush makes the blend run top to bottom
                        // over rectItem.
                        BackBrushIntermediate.InterpolationColors = cbBrushIntermediateColorBlend;
                        graphics.FillRectangle(BackBrushIntermediate, rectItem);
                    }

                    // Rahmen
                    using (Pen PenBorder = new Pen(clBorderColor, 1))
                        graphics.DrawRectangle(PenBorder, rectItem);
                }
                else // ColorSchemeType.SystemColor
                {
                    // The white fill drawn first shows through the highlight colour at alpha 70,
                    // so the tint looks the same over any BackColor.
                    Color clBackMouseOver = TColorHelper.NearestDeviceColor(Color.FromArgb(70, SystemColors.Highlight));

                    // Innenfläche
                    graphics.FillRectangle(Brushes.White, rectItem);
                    using (SolidBrush BackMouseOver = new SolidBrush(clBackMouseOver))
                        graphics.FillRectangle(BackMouseOver, rectItem);

                    // Rahmen
                    using (Pen PenBorder = new Pen(SystemColors.Highlight))
                        graphics.DrawRectangle(PenBorder, rectItem);
                }
            }

            // Images und Text
            using (StringFormat format = new StringFormat())
            {
                format.Alignment = StringAlignment.Near;
                format.LineAlignment = StringAlignment.Center;
                {
                    using (SolidBrush brush = new SolidBrush(colors.TextColor))
                    {
                        int i = 0;
                        foreach (TFavoriteItem item in m_items)
                        {
                            // Each paint copies the item's bitmap, so MakeTransparent and the
                            // recolouring below never change the bitmap the caller stored.
                            Bitmap Bitmap = item.Bitmap != null ? new Bitmap(item.Bitmap) : null;
                            if (Bitmap != null)
                            {
                                // Pixels of exactly ARGB 255,0,128,128 become transparent in the
                                // copy; other colours are kept.
                                Bitmap.MakeTransparent(Color.FromArgb(0,128,128));

                                // Das Image wird nicht gestretched
                                int iTop = (m_iHeightItem - Bitmap.Height) / 2;

                                // The image is centred vertically and placed at the same inset
                                // from the left, so a 32-pixel bitmap in a 60-pixel row sits at
                                // offset 14 in both directions.
                                if (i == m_iHotItem)
                                {
                                    int left = iTop;
                                    int top = (m_iHeightItem * i) + iTop;
                                    Bitmap bmph = new Bitmap(Bitmap);
                                    Color clNew = Color.FromArgb(154, 156, 146);
                                    Color clTrans = Color.FromArgb(0, 0, 0, 0);
                                    // Every pixel of the second copy that is not exactly
                                    // ARGB(0,0,0,0) is painted with clNew, giving a flat
                                    // silhouette of the image.
                                    for (int j = 0; j < Bitmap.Width; j++)
                                        for (int k = 0; k < Bitmap.Height; k++)
                                            if (bmph.GetPixel(j, k) != clTrans)
                                                bmph.SetPixel(j, k, clNew);

                                    // The silhouette is drawn one pixel down-right and the
                                    // original one pixel up-left, so the hot image appears lifted
                                    // two pixels above its shadow.
                                    graphics.DrawImage(bmph, left + 1, top + 1);
                                    graphics.DrawImageUnscaled(Bitmap, left - 1, top - 1);
                                    bmph.Dispose();
                                }
                                else
                                    graphics.DrawImageUnscaled(Bitmap, iTop, m_iHeightItem * i + iTop);
                                Bitmap.Dispose();
                            }

                            // Text
                            if (item.Text != null)
                            {
                                // The text starts at x = m_iHeightItem, right of the square bitmap
                                // cell. At a height of 60, row 1 gets x 60, y 60 and width
                                // Width-60, vertically centred by the format.
                                Rectangle textRectangle = new Rectangle(m_iHeightItem , i * m_iHeightItem , Width - m_iHeightItem, m_iHeightItem);
                                graphics.DrawString(item.Text, Font, brush, textRectangle, format);
                            }
                            i++;
                        }
                    }

                    format.Dispose();
                }
            }
            
        }

        /// <summary>
        /// End mouse
        /// </summary>
        /// <param name="e">event arguments</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Rows come from integer division: Y 75 at height 60 gives row 1. A Y above the control
            // gives -1, and the range check drops it as it drops clicks below the last item.
            int iItem = e.Y < 0 ? -1 : e.Y / m_iHeightItem;
            if (iItem >= 0 && iItem < m_items.Count)
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Only the left button raises the event, and only when a handler is attached.
                    // The item's stored Index is passed, not the row iItem.
                    if (m_favoritesEventHandler != null)
                        m_favoritesEventHandler(this, new TFavoritesClickedEventArgs(m_items[iItem].Index));
                }
            }

            base.OnMouseUp(e);
        }

        /// <summary>
        /// Mouse down
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
        }

        /// <summary>
        /// Mouse has moved
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // The division gives the row, a Y above the control gives -1, and the HotItem setter
            // turns a row past the end into -1 and repaints only on a change.
            HotItem = e.Y < 0 ? -1 : e.Y / m_iHeightItem;
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Tooltip leaved
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            // Mauszeiger hat Bereich verlassen
            HotItem = -1;

            // Clearing the hot row on leave removes the highlight; the setter repaints only if a
            // row was highlighted.
            base.OnMouseLeave(e);
        }
    }

   /// <summary>
    /// Click event class
    /// </summary>
    public class TFavoritesClickedEventArgs : EventArgs
    {
        /// <summary>
        /// Item index carried to the ItemClicked handlers; OnMouseUp fills it from
        /// TFavoriteItem.Index.
        /// </summary>
        private int m_Index;

        /// <summary>
        /// Constructor - defaults
        /// </summary>
        public TFavoritesClickedEventArgs()
        {
            m_Index = 0;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="iIndex">item index</param>
        public TFavoritesClickedEventArgs(int iIndex)
        {
            // Used by TFavorites with the clicked item's Index; the parameterless constructor
            // leaves the value at 0.
            m_Index = iIndex;
        }

        /// <summary>
        /// Index
        /// </summary>
        public int Index
        {
            get { return m_Index; }
            set { m_Index = value; }
        }
    }

}
