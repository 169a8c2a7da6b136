/*
 * Draws measured curves as an X-Y chart in a user control and renders the same chart into a print
 * bitmap. Each paint first rescales the X axis from the start time, duration and any zoom range,
 * either as clock time or as elapsed minutes, then draws the grid, labels for up to four Y axes,
 * legends, and each TGraphItem's points, markers and connecting lines. Mouse handling reuses the
 * same pixel geometry: a left drag draws a rubber band whose menu zooms in, a right click offers
 * zoom out and the axis mode, and hovering shows a tooltip or a crosshair. The Settings property
 * saves and loads per-channel preferences as XML, which the GetPrefered methods read back.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace ZenlaLix.Graph
{
  public class TGraph : System.Windows.Forms.UserControl
  {
      /// <summary>
      /// m_iMaxCurves bounds the loop that builds default settings; only channels up to
      /// m_iMaxScales receive entries there.
      /// </summary>
      private const int m_iMaxCurves = 16;
      private const int m_iMaxScales = 4;
      /// <summary>
      /// Pixel margins around the plot on screen: left and bottom hold tick labels, legends and the
      /// X unit, and BorderRight picks iBorderLeft or iBorderRight1 for the right side. GetBitmap
      /// uses its own, larger local margins.
      /// </summary>
      private const int iBorderLeft = 70;
      private const int iBorderTop = 30;
      private const int iBorderRight1 = 20;
      private const int iBorderRight2 = 70;
      private const int iBorderBottom = 55;
      private System.ComponentModel.Container components;

      private System.Resources.ResourceManager m_rm;
      private TGraphItems m_items;
      /// <summary>
      /// The X tick count is usually recomputed on each paint by the X scaling methods; the Y tick
      /// count is used as set and divides the plot height.
      /// </summary>
      private int m_iTicksX;
      private int m_iTicksY;
      /// <summary>
      /// X axis range in minutes counted from the measurement start, in both axis modes; recomputed
      /// on every paint and bitmap render.
      /// </summary>
      private double m_dMinX;
      private double m_dMaxX;
      private string m_strUnitX;
      private bool m_bShowXMinutes;
      private bool m_bCrossHairMode;
      /// <summary>
      /// Pixel position of the crosshair lines currently on screen, or -1 when none; each paint
      /// clears them because the repaint wipes the lines.
      /// </summary>
      private int m_iLastCrosshairX;
      private int m_iLastCrosshairY;

      /// <summary>
      /// Per-channel preferences keyed by the channel number as text, filled by the Settings setter
      /// and read by the GetPrefered methods; they do not alter the items being drawn.
      /// </summary>
      private Obbera.Base.FieldList m_listCurves;
      private Obbera.Base.FieldList m_listLegends;
      private Obbera.Base.FieldList m_listColors;
      private Obbera.Base.FieldList m_listMin;
      private Obbera.Base.FieldList m_listMax;
      private Obbera.Base.FieldList m_listUseScale;
      private Obbera.Base.FieldList m_listUnits;

      /// <summary>
      /// m_startTime is the moment point X values count from; m_startTimeScale is the rounded time
      /// at the left edge of a clock axis and m_timePerTick the clock step between X labels.
      /// </summary>
      private System.DateTime m_startTime;
      private System.DateTime m_startTimeScale;
      private System.TimeSpan m_timePerTick;
      /// <summary>
      /// Measurement length in minutes, set by SetScaleX and read by both X scaling methods.
      /// </summary>
      private double m_dDuration;
      private bool m_bShowAbsoluteTime;

		// Member variables to control user rubberband interactions
      private System.Windows.Forms.ToolTip m_toolTip;
      /// <summary>
      /// m_bMouseDown is true during a left drag; m_bRubberAvailable becomes true once the pointer
      /// has moved and a band with corners m_iRubberLeft/Top and m_iRubberRight/Bottom exists,
      /// which OnZoomIn turns into data ranges.
      /// </summary>
      private bool m_bMouseDown;
      private bool m_bRubberAvailable;
      private int m_iRubberLeft;
      private int m_iRubberTop;
      private int m_iRubberRight;
      private int m_iRubberBottom;
      private int m_iLineWidth;
      /// <summary>
      /// While m_bZoomed is true, the X scaling methods replace the full range by m_dMinXZoom to
      /// m_dMaxXZoom, in minutes from the start.
      /// </summary>
      private bool m_bZoomed;
      private double m_dMinXZoom;
      private double m_dMaxXZoom;

      private System.Windows.Forms.ContextMenuStrip m_contextMenuStrip;
      /// <summary>
      /// Selects what OnContextMenuOpening builds: 1 after a rubber-band drag (zoom in), 2 after a
      /// right click (zoom out and axis mode), 0 otherwise (crosshair toggle only); it is reset to
      /// 0 after each build.
      /// </summary>
      private int m_iContextMenu;

		// Construction
		// ============
		public TGraph()
		{
          // Store the resource manager for future use
         m_rm = new System.Resources.ResourceManager("ZenlaLix.ZenlaLix", this.GetType().Assembly);

          // Store a collection object of all graph items to display
          m_items = new TGraphItems(this);

          // A bitwise combination of the System.Windows.Forms.ControlStyles values. 
          // The default value for this property is ResizeRedraw, 
          // Selectable, StandardClick, and StandardDoubleClick.
          SetStyle(ControlStyles.ResizeRedraw, true);

          // A bitwise combination of the ControlStyles values. 
          // The default value for this property is StandardClick, 
          // Selectable, UserPaint, ResizeRedraw, and StandardDoubleClick.
          SetStyle(ControlStyles.UserPaint |
              ControlStyles.AllPaintingInWmPaint |
              ControlStyles.OptimizedDoubleBuffer,
              true);

          // Affects the behaviour of transparency of this control
          SetStyle(ControlStyles.SupportsTransparentBackColor, true);

          // The background color of this control
          BackColor = System.Drawing.Color.Transparent;

          // The standard style for controls and dialog boxes
          Font = ZenlaLix.UIDefaults.DialogFont;

          // The default time interval for this graph
          m_dDuration = 0;

          // Default position of the X axix of the graph (absolute/relative time)
          m_bShowAbsoluteTime = true;

          // Don't display minutes on the X axis by default
          m_bShowXMinutes = false;

          // The default number of ticks on the X axis
          m_iTicksX = 10;

          // The default number of ticks on the Y axis
          m_iTicksY = 10;

          // The default minimum value for the X axix
          m_dMinX = 0;

          // The default maximum value for the X axis
          m_dMaxX = 100;

          // The default width of the curves
          m_iLineWidth = 1;

          // The default unit displayed on the X axis
          m_strUnitX = Obbera.Base.Localize.GetText(m_rm, "Graph.Hours.Text");

          // The standard time to use for the graph
          m_startTime = System.DateTime.Now;

          // Default mode of the graph
          m_bCrossHairMode = false;
          // -1 marks that no crosshair lines are on screen.
          m_iLastCrosshairX = -1;
          m_iLastCrosshairY = -1;

          // Create fieldlists for preferred settings per Y axis
          m_listCurves = new Obbera.Base.FieldList();
          m_listLegends = new Obbera.Base.FieldList();
          m_listColors = new Obbera.Base.FieldList();
          m_listMin = new Obbera.Base.FieldList();
          m_listMax = new Obbera.Base.FieldList();
          m_listUseScale = new Obbera.Base.FieldList();
          m_listUnits = new Obbera.Base.FieldList();

          // Create a tooltip for tooltips
          m_toolTip = new System.Windows.Forms.ToolTip();

          // Init tooltip for crosshair mode
          m_toolTip.InitialDelay = 0;

          // Create mouse variables
          m_bMouseDown = false;
          m_bRubberAvailable = false;

          // No zoomed view by default
          m_bZoomed = false;

          // Create a context menu shown on the right mouse button
          m_contextMenuStrip = new ContextMenuStrip();
          m_contextMenuStrip.DropShadowEnabled = true;
          m_contextMenuStrip.AutoClose = true;
          m_contextMenuStrip.ShowCheckMargin = false;
          // The menu is rebuilt on every Opening from m_iContextMenu, so items added here are only
          // placeholders.
          m_contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(OnContextMenuOpening);

          // Kludge to show context menus drawn in the Office Xp or
          // Office 2003 style. If no menu items exist then the
          // rendering engine isn't used
          m_contextMenuStrip.Items.Add("-");

          // Initialize the context menu
          ContextMenuStrip = m_contextMenuStrip;

          // No event has triggered the context menu so far
          m_iContextMenu = 0;
      }

      /// Clean up any resources being used.
      protected override void Dispose(bool disposing)
      {
         if(disposing && components != null)
         {
            components.Dispose();
         }
         // The tooltip is created by this control and disposed with it; m_items.Clear runs whether
         // or not disposing is true.
         if(disposing)
            m_toolTip.Dispose();

         // Remove all items
         m_items.Clear();

         base.Dispose(disposing);
      }

      /// <summary>
      /// Serialises the current items, not the stored preference lists: each item becomes a Channel
      /// element with curve, legend, unit, scale, colour as "A,R,G,B" and either Autoscale 1 or
      /// Autoscale 0 plus fixed Min and Max. An opaque red item gets the Color text "255,255,0,0".
      /// </summary>
      public string Settings
      {
         get
         {
            System.IO.StringWriter stringWriter = new System.IO.StringWriter();
            System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(stringWriter);
            xmlTextWriter.Formatting = System.Xml.Formatting.Indented;

            xmlTextWriter.WriteStartDocument();
            xmlTextWriter.WriteStartElement("TGraphSettings");

            // Writing the X axis preferrences
            if(m_bShowAbsoluteTime)
               xmlTextWriter.WriteElementString("XAxis", "Clock");
            else
               xmlTextWriter.WriteElementString("XAxis", "Duration");
            // Line width
            xmlTextWriter.WriteElementString("LineWidth", m_iLineWidth.ToString());

            // Writing the Y axis preferences
            int i = 1;
            // Channel numbers are 1, 2, 3 in enumeration order, not the item's curve number, so
            // reordering items renumbers them.
            foreach(TGraphItem item in Items)
            {
               Color color = item.Color;
               xmlTextWriter.WriteStartElement("Channel");
               xmlTextWriter.WriteElementString("Number", i.ToString());
               xmlTextWriter.WriteElementString("Curve", item.Curve.ToString());
               xmlTextWriter.WriteElementString("Legend", item.Legend);
               xmlTextWriter.WriteElementString("Unit", item.Unit);
               xmlTextWriter.WriteElementString("UseScale", item.UseScale.ToString());
               xmlTextWriter.WriteElementString("Color",
                  color.A.ToString() + "," + color.R.ToString() + "," +
                  color.G.ToString() + "," + color.B.ToString());
               if(item.Autoscale == false)
               {
                  xmlTextWriter.WriteElementString("Autoscale", "0");
                  xmlTextWriter.WriteElementString("Min", item.Min.ToString());
                  xmlTextWriter.WriteElementString("Max", item.Max.ToString());
               }
               else
               {
                  xmlTextWriter.WriteElementString("Autoscale", "1");
               }
               xmlTextWriter.WriteEndElement();
               i++;
            }

         xmlTextWriter.WriteEndElement();
         xmlTextWriter.WriteEndDocument();
         xmlTextWriter.Close();

         return stringWriter.ToString();
      }

      // Every assignment first clears all seven preference lists. A null value leaves them empty,
      // an empty string writes defaults, and any other text is parsed as XML in the shape the
      // getter writes, filling the lists and setting LineWidth and ShowAbsoluteTime.
      set
      {
         m_listLegends.Clear();
         m_listCurves.Clear();
         m_listColors.Clear();
         m_listMin.Clear();
         m_listMax.Clear();
         m_listUseScale.Clear();
         m_listUnits.Clear();

         // Reset to defaults if value is empty
         if(value == null)
            return;
         // Defaults: channels "1" to "4" each map to the curve with the same number, with empty
         // legend, colour and unit and "x" for Min and Max, which GetPreferedMin and
         // GetPreferedMax turn into NaN. The loop runs to m_iMaxCurves but only i up to
         // m_iMaxScales adds entries, and UseScale gets none.
         if(value.Length == 0)
         {
            for(int i = 1; i <= m_iMaxCurves; i++)
            {
               if(i <= m_iMaxScales)
               {
	               m_listCurves.AddField(i.ToString(), i.ToString());
	               m_listLegends.AddField(i.ToString(), string.Empty);
                  m_listColors.AddField(i.ToString(), string.Empty);
	               m_listMin.AddField(i.ToString(), "x");
	               m_listMax.AddField(i.ToString(), "x");
                  m_listUnits.AddField(i.ToString(), string.Empty);
               }
            }
            return;
         }

         string channel = string.Empty;
         string curve = string.Empty;
         string legend = string.Empty;
         string text = string.Empty;
         string color = string.Empty;
         string autoscale = string.Empty;
         string max = string.Empty;
         string min = string.Empty;
         string useScale = string.Empty;
         string unit = string.Empty;

         System.IO.StringReader stringReader = new System.IO.StringReader(value);
         System.Xml.XmlTextReader xmlTextReader = 
            new System.Xml.XmlTextReader(stringReader);
         // With no resolver, external DTDs and entities referenced by the text are not fetched.
         xmlTextReader.XmlResolver = null;

         // Values are collected in locals: a Text node stores its value in text, and the closing
         // tag of an element copies it into the local named by that tag, so each value is taken
         // when its element ends.
         while(xmlTextReader.Read())
         {
            switch(xmlTextReader.NodeType)
            {
               // A Channel start tag resets the identity fields so a channel lacking Number or
               // Curve is not stored under the previous channel's values.
               case System.Xml.XmlNodeType.Element:
                  // The node is an element.
                  if(xmlTextReader.Name.Equals("Channel"))
                  {
                     channel = string.Empty;
                     curve = string.Empty;
                     legend = string.Empty;
                     unit = string.Empty;
                  }
                  break;
               case System.Xml.XmlNodeType.EndElement:
                  // Store the value at the end tag of the element.
                  switch(xmlTextReader.Name)
                  {
                     case "Channel":
                        // A channel is stored only when both Number and Curve were seen. With
                        // Autoscale "0" its fixed limits are kept; otherwise Min and Max are
                        // stored as empty strings, which the getters also turn into NaN.
                        if(channel.Length > 0 && curve.Length > 0)
                        {
	                        m_listCurves.AddField(channel, curve);
	                        m_listLegends.AddField(channel, legend);
                           m_listColors.AddField(channel, color);
	                        m_listUseScale.AddField(channel, useScale);
	                        m_listUnits.AddField(channel, unit);
	                        if(autoscale == "0")
	                        {
		                        m_listMin.AddField(channel, min);
		                        m_listMax.AddField(channel, max);
	                        }
	                        else
	                        {
		                        m_listMin.AddField(channel, string.Empty);
		                        m_listMax.AddField(channel, string.Empty);
	                        }
                        }
                        // Initialize channel dependent data here
                        min = string.Empty;
                        max = string.Empty;
                        unit = string.Empty;
                        break;
                     case "Number":
                        channel = text;
                        break;
                     case "Curve":
                        curve = text;
                        break;
                     case "Legend":
                        legend = text;
                        break;
                     case "Unit":
                        unit = text;
                        break;
                     case "UseScale":
                        useScale = text;
                        break;
                     case "Color":
                        color = text;
                        break;
                     case "Autoscale":
                        autoscale = text;
                        break;
                     case "Min":
                        min = text;
                        break;
                     case "Max":
                        max = text;
                        break;
                     case "XAxis":
                        // Going through the property also switches the X unit text between the
                        // hours and minutes resources.
                        ShowAbsoluteTime = (text == "Clock");
                        break;
                     case "LineWidth":
                        // Convert.ToInt32 throws on non-numeric text, and the exception leaves the
                        // setter with the lists partly filled.
                        LineWidth = System.Convert.ToInt32(text);
                        break;
                  }
                  break;
               case System.Xml.XmlNodeType.Text:
                  // Remember the text of the element.
                  text = xmlTextReader.Value;
                  break;
               case System.Xml.XmlNodeType.Attribute:
                  break;
            }
         }

         xmlTextReader.Close();
         stringReader.Close();
      }
   }


   /// <summary>
   /// Pen width for curves whose item has no Thickness of its own; GetBitmap doubles it. Setting it
   /// does not repaint.
   /// </summary>
   public int LineWidth
   {
      get
      {
         return m_iLineWidth;
      }
      set
      {
         m_iLineWidth = value;
      }
   }

   /// <summary>
   /// Returns the stored curve number for channel iGraph, or 0 when the stored text does not
   /// convert to an integer.
   /// </summary>
   public int GetPreferedCurve(int iGraph)
   {
		try
		{
        return System.Convert.ToInt32(m_listCurves.GetField(iGraph.ToString()));
		}
		catch
		{
		}
		return 0;
   }


   public string GetPreferedLegend(int iGraph)
   {
       return m_listLegends.GetField(iGraph.ToString());
   }

   public string GetPreferedUnit(int iGraph)
   {
       return m_listUnits.GetField(iGraph.ToString());
   }

   /// <summary>
   /// Returns the stored fixed minimum, or NaN when the text does not convert; both the default "x"
   /// and the empty string kept for autoscaled channels end up here.
   /// </summary>
   public double GetPreferedMin(int iGraph)
   {
       try
       {
           return System.Convert.ToDouble(m_listMin.GetField(iGraph.ToString()));
       }
       catch
       {
           return Double.NaN;
       }
   }

   public double GetPreferedMax(int iGraph)
   {
       try
       {
           return System.Convert.ToDouble(m_listMax.GetField(iGraph.ToString()));
       }
       catch
       {
           return Double.NaN;
       }
   }

   /// <summary>
   /// Returns the value saved from an item's UseScale, which painting treats as axis UseScale+1, or
   /// -1 when conversion fails.
   /// </summary>
   public int GetPreferedScale(int iGraph)
   {
       try
       {
           return System.Convert.ToInt32(m_listUseScale.GetField(iGraph.ToString()));
       }
       catch
       {
           return -1;
       }
   }

   /// <summary>
   /// A stored "A,R,G,B" text with four integer parts becomes that colour; anything else, including
   /// a part outside 0 to 255, falls back to a fixed palette of ten colours chosen by channel
   /// number modulo ten, so channel 12 gets the same colour as channel 2.
   /// </summary>
   public Color GetPreferedColor(int iGraph)
   {
      Color[] colors = new Color[10];
      colors[0] = Color.Blue;
      colors[1] = Color.Green;
      colors[2] = Color.Red;
      colors[3] = Color.Magenta;
      colors[4] = Color.Orange;
      colors[5] = Color.Chocolate;
      colors[6] = Color.Firebrick;
      colors[7] = Color.GreenYellow;
      colors[8] = Color.Yellow;
      colors[9] = Color.Indigo;
      string strColor = m_listColors.GetField(iGraph.ToString());
      try
      {
         string[] fields = strColor.Split(',');
         if(fields.Length == 4)
         {
            return Color.FromArgb(
               System.Convert.ToInt32(fields[0]),
               System.Convert.ToInt32(fields[1]),
               System.Convert.ToInt32(fields[2]),
               System.Convert.ToInt32(fields[3]));
         }
      }
      catch
      {
      }
      return colors[iGraph % colors.Length];
   }

   /// <summary>
   /// Assigning a collection turns the X zoom off, then Invalidate followed by Update repaints at
   /// once.
   /// </summary>
   public TGraphItems Items
   {
		get
		{
		    return m_items;
		}
		set
		{
		    m_items = value;

          // Reset the zoomed view
          m_bZoomed = false;

      	this.Invalidate();
      	this.Update();
		}
   }

   /// <summary>
   /// Values of 0 or less are ignored, which keeps the per-tick pixel divisions valid. A clock or
   /// duration rescale on the next paint usually replaces the value.
   /// </summary>
   public int TicksX
   {
		get
		{
		    return m_iTicksX;
		}
		set
		{
         if(value > 0)
         {
		      m_iTicksX = value;
      	   this.Invalidate();
         }
		}
   }

   /// <summary>
   /// Values of 0 or less are ignored; the Y tick count is used as set and splits the plot height
   /// into equal whole-pixel bands.
   /// </summary>
   public int TicksY
   {
      get
      {
          return m_iTicksY;
      }
      set
      {
         if(value > 0)
         {
            m_iTicksY = value;
      	   this.Invalidate();
         }
      }
   }

	/// <summary>
	/// Only affects the duration axis: it enables second-based tick steps for spans under 7.5
	/// minutes and minutes:seconds labels. Setting it does not repaint.
	/// </summary>
	public bool ShowXMinutes
	{
		get
		{
			return m_bShowXMinutes;
		}
		set
		{
			m_bShowXMinutes = value;
		}
	}

	/// <summary>
	/// Switches between the clock axis and the elapsed-time axis and sets the matching unit text,
	/// which repaints through UnitX.
	/// </summary>
	public bool ShowAbsoluteTime
   {
      get
      {
          return m_bShowAbsoluteTime;
      }
      set
      {
         if(value == true)
         {
            m_bShowAbsoluteTime = true;
            UnitX = Obbera.Base.Localize.GetText(m_rm, "Graph.Hours.Text");
         }
         else
         {
            m_bShowAbsoluteTime = false;
            UnitX = Obbera.Base.Localize.GetText(m_rm, "Graph.Minutes.Text");
         }
      }
   }

   /// <summary>
   /// Selects what hovering does: true finds the nearest point and draws crosshair lines, false
   /// shows a tooltip only while the pointer is on a point.
   /// </summary>
   public bool CrossHairMode
   {
      get
      {
         return m_bCrossHairMode;
      }
      set
      {
         m_bCrossHairMode = value;
      }
   }

   /// <summary>
   /// This is used to set the x axis to time of day mode and
   /// the start time and duration of the measurement for that mode.
   /// </summary>
   /// <param name="startTime">Time the measurement was taken</param>
   /// <param name="dDuration">Length of measurement in minutes</param>
   public void SetScaleX(DateTime startTime, double dDuration)
   {
      // Reset the zoomed view
      m_bZoomed = false;

      // Neither value repaints; the X axis is rebuilt from them on the next paint or GetBitmap.
      m_startTime = startTime;
      m_dDuration = dDuration;
   }

   /// <summary>
   /// This is used to zoom to a specified range on the x axis
   /// and to reset the zoomed view once
   /// </summary>
   /// <param name="dMin">Minimum value of zoom range (default unit)</param>
   /// <param name="dMax">Maximum value of zoom range (default unit)</param>
   /// <param name="bZoom">Turn zoomed view on or off</param>
   public void SetScaleXZoom(double dMin, double dMax, bool bZoom)
   {
      // Takes effect on the next paint; dMin and dMax are minutes from the measurement start, like
      // the point X values.
      m_bZoomed = bZoom;
      m_dMinXZoom = dMin;
      m_dMaxXZoom = dMax;
   }

   /// <summary>
   /// Picks a round tick step for an elapsed-time axis and sets m_dMinX, m_dMaxX and m_iTicksX. The
   /// span is reduced to its leading digits: a span of 25 gives exponent 1 and multiplier 25, hence
   /// width 2 and a step of 2; MinX becomes 0, MaxX rounds 25 up to 26, and the axis gets 13 ticks.
   /// </summary>
   private void ScaleXAxisDuration(double dMaxX)
   {
      double dMaxXActual = dMaxX;
      double dMinXActual = 0;

      // If we have zoomed in, use the zoomed view values instead
      if(m_bZoomed)
      {
         dMaxXActual = m_dMaxXZoom - m_dMinXZoom;
         dMinXActual = m_dMinXZoom;
      }

      double dDurationForScaling = dMaxXActual;

      // In minute mode the span is at least 1/6 minute, ten seconds.
      if(m_bShowXMinutes && dDurationForScaling < (1.0/6))
      {
         dDurationForScaling = (1.0/6);
         dMaxXActual = (1.0/6);
      }

      // The cast truncates toward zero, so outside the minute branch spans between 0.1 and 1 also
      // get exponent 0, a multiplier below 10 and a step of 0.1.
      double dExponent = (int)System.Math.Log10(dDurationForScaling);
      double dMultiplier = 10 * dDurationForScaling / System.Math.Pow(10, dExponent);
      double dTickWidth = 0;
      // Minute mode below 7.5 minutes uses steps of 5/6, 5/3, 2.5 or 5 tenths of a minute, that is
      // 5, 10, 15 or 30 seconds. A 5-minute span takes width 5, a 0.5-minute step, so the axis
      // runs from 0 to 5 in 10 ticks.
      if(m_bShowXMinutes && dDurationForScaling < 7.5)
      {
         dExponent = 0;
         if(dDurationForScaling < (1.0/3))
         {
            dTickWidth = (5.0/6);
         }
         else if(dDurationForScaling < 1.5)
         {
            dTickWidth = (5.0/3);
         }
         else if(dDurationForScaling < 3)
         {
            dTickWidth = 2.5;
         }
         else
         {
            dTickWidth = 5;
         }
      }
      else if(dMultiplier <= 15)
         dTickWidth = 1;
      else if(dMultiplier <= 30)
         dTickWidth = 2;
      else if(dMultiplier <= 75)
         dTickWidth = 5;
      else
         dTickWidth = 10;
      double dTick = dTickWidth * System.Math.Pow(10, dExponent-1);

      // set X axes value
      m_dMinX = dTick * (int)(dMinXActual / dTick);
      // MinX is rounded down to a whole step and MaxX up to the next step past start plus span;
      // the 0.9999 factor keeps an exact multiple from gaining an extra tick, so a span of 26 with
      // step 2 stays at 26.
      m_dMaxX = dTick * (int)((dMinXActual + dMaxXActual + 0.9999 * dTick) / dTick);

      // A result of 0 keeps the previous tick count, so later divisions by m_iTicksX stay valid.
      int iNewTicks = (int)((MaxX - MinX) / dTick + 0.5);
      if(iNewTicks > 0)
         m_iTicksX = iNewTicks;
   }

   /// <summary>
   /// Lays out a time-of-day axis: the shown interval is widened to round times, a tick step is
   /// picked from its length, and m_dMinX and m_dMaxX are set in minutes relative to startTime so
   /// point X values map directly. For a 10:07:30 start and 45 minutes the interval becomes 10:00
   /// to 11:00 with 10-minute steps, 6 ticks, MinX -7.5 and MaxX 52.5.
   /// </summary>
   private void ScaleXAxisClock(System.DateTime startTime, double dDuration)
   {
      // If we have zoomed in, use the zoomed view values instead
      DateTime startTimeActual = startTime;
      double dDurationActual = dDuration;
      // Zoom values are minutes from the start, so the shown interval begins that many minutes
      // later and lasts the zoom width.
      if(m_bZoomed)
      {
          startTimeActual = startTimeActual.Add(
            new TimeSpan((long)(TimeSpan.TicksPerMinute * m_dMinXZoom)));
          dDurationActual = m_dMaxXZoom - m_dMinXZoom;
      }

      System.TimeSpan timeSpan = new System.TimeSpan((long)(TimeSpan.TicksPerMinute * dDurationActual));

      // Round start time down to full minutes
      System.DateTime displayStartTime = startTimeActual;
      System.DateTime displayTime = displayStartTime + timeSpan;
      // Whole seconds are dropped from the start, and an end with seconds is pushed forward to the
      // next full minute.
      displayStartTime = displayStartTime.AddSeconds((double)(-1*displayStartTime.Second));
      // Ensure that end time is advanced to next round minute
      if(displayTime.Second > 0)
         displayTime = displayTime.AddSeconds((double)(60 - displayTime.Second));

      // Calculate rounded time span
      timeSpan = displayTime - displayStartTime;
      int iTotalMinutes = (int)(timeSpan.TotalMinutes+0.5);
      // Up to 4 min? -> Special mode for short time spans
      if(iTotalMinutes <= 4)
      {
         int ticks = 2*iTotalMinutes;
			if(ticks > 0)
				m_iTicksX = ticks;
         m_timePerTick = new System.TimeSpan(timeSpan.Ticks/m_iTicksX);
         System.TimeSpan startOffset = startTime - displayStartTime;
         m_dMinX = -startOffset.TotalMinutes;
         m_dMaxX = timeSpan.TotalMinutes - startOffset.TotalMinutes;
         m_startTimeScale = displayStartTime;
      }
      else
      {
         // Round start and end time depending on the time span
         if(iTotalMinutes > 120)
         {
            displayStartTime = displayStartTime.AddMinutes((double)(-1*displayStartTime.Minute));
            if(displayTime.Minute > 0)
               displayTime = displayTime.AddMinutes((double)(60 - displayTime.Minute));
         }
         else if(iTotalMinutes > 20)
         {
            displayStartTime = displayStartTime.AddMinutes((double)(-1*(displayStartTime.Minute % 10)));
            int minute = displayTime.Minute % 10;
            if(minute > 0)
               displayTime = displayTime.AddMinutes((double)(10 - minute));
         }
         timeSpan = displayTime - displayStartTime;
         // The step follows the rounded length: under 10 minutes 1 minute, then 2, 5 and 10
         // minutes, 1 hour under 20 hours, 2 hours under 2500 minutes, and one day beyond that.
         iTotalMinutes = (int)(timeSpan.TotalMinutes+0.5);
         // Set the time interval per tick
         if(iTotalMinutes < 10)
	         m_timePerTick = new System.TimeSpan(0, 0, 1, 0);
         else if(iTotalMinutes < 20)
	         m_timePerTick = new System.TimeSpan(0, 0, 2, 0);
         else if(iTotalMinutes < 60)
	         m_timePerTick = new System.TimeSpan(0, 0, 5, 0);
         else if(iTotalMinutes < 120)
	         m_timePerTick = new System.TimeSpan(0, 0, 10, 0);
         else if(iTotalMinutes < 20*60)
	         m_timePerTick = new System.TimeSpan(0, 1, 0, 0);
         else if(iTotalMinutes < 2500)
	         m_timePerTick = new System.TimeSpan(0, 2, 0, 0);
         else
	         m_timePerTick = new System.TimeSpan(1, 0, 0, 0);

         // set X axes value
         int iNewTicks = (int)((iTotalMinutes+m_timePerTick.TotalMinutes-1)/m_timePerTick.TotalMinutes);
			// The tick count is the length divided by the step, rounded up: 60 minutes at 10 gives
			// 6, 65 gives 7. MaxX is then the start plus whole ticks, so it may extend past the
			// rounded end.
			if(iNewTicks > 0)
				m_iTicksX = iNewTicks;
         // Without zoom the left edge lies at or before the measurement start, so MinX is zero or
         // negative.
         System.TimeSpan startOffset = startTime - displayStartTime;
         m_dMinX = -startOffset.TotalMinutes;
         m_dMaxX = m_timePerTick.TotalMinutes * m_iTicksX + m_dMinX;
         m_startTimeScale = displayStartTime;
      }
   }

	/// <summary>
	/// Returns or sets the minimum value to use for the X axis next time
	/// </summary>
   /// <remarks>
   /// Control must be redrawn for this to take effect
   /// </remarks>
   public double MinX
   {
      get
      {
          return m_dMinX;
      }
      set
      {
          // Both X scaling methods overwrite this field on every paint and GetBitmap, so a value
          // set here lasts only until then.
          m_dMinX = value;

   		this.Invalidate();
      }
   }

	/// <summary>
	/// Returns or sets the maximum value to use for the X axis next time
	/// </summary>
   /// <remarks>
   /// Control must be redrawn for this to take effect
   /// </remarks>
   public double MaxX
   {
      get
      {
          return m_dMaxX;
      }
      set
      {
          // Overwritten by the X scaling on every paint and GetBitmap, like MinX.
          m_dMaxX = value;

   		this.Invalidate();
      }
   }

   /// <summary>
   /// Returns the measurement start time to use as 00:00 if absolute clock time of day
   /// is being used
   /// </summary>
   public System.DateTime StartTime
   {
      get
      {
          return m_startTime;
      }
   }

	/// <summary>
	/// Returns or sets the unit displayed on the X axis
	/// </summary>
	/// <remarks>
	/// Control must be redrawn for this to take effect
	/// </remarks>
	public string UnitX
	{
		get
		{
		    return m_strUnitX;
		}
		set
		{
		    m_strUnitX = value;

	      this.Invalidate();
		}
	}

   /// <summary>
   /// Space to the right of the plot: as wide as the left one when a curve uses
   /// axis 2 or 4, else narrow. Painting, mouse and zoom share it.
   /// </summary>
   private int BorderRight()
   {
      // The first item on axis 2 or 4 ends the search; with no items the narrow margin applies.
      foreach(TGraphItem item in m_items)
      {
         int iCurve = item.Curve;
         if(iCurve == 2 || iCurve == 4)
            return iBorderLeft;
      }
      return iBorderRight1;
   }

   /// <summary>
   /// Paint the control
   /// </summary>
   /// <param name="e"></param>
   protected override void OnPaint(PaintEventArgs e)
	{
        // Clear any previous rubberband actions
        m_bRubberAvailable = false;
        // A repaint wipes any rubber band or crosshair drawn straight onto the window, so their
        // state is cleared with it.
        m_bMouseDown = false;
        m_iLastCrosshairX = -1;
        m_iLastCrosshairY = -1;

        // Horizontal position of the next legend
        int iLegendX = 10;

	    System.Drawing.Graphics g = e.Graphics;
	    base.OnPaint(e);

       // Scale the X axis
       if(m_bShowAbsoluteTime)
       {
         // The X axis is rescaled before any pixel math because it sets m_iTicksX, which the tick
         // widths divide by.
         ScaleXAxisClock(m_startTime, m_dDuration);
       }
       else
       {
         ScaleXAxisDuration(m_dDuration);
       }

        // The space to the right depends on whether we have one
        // axis or another one
	    int iBorderRight = BorderRight();

       // Pixels per tick for Y axis
       int iTickPixelsY = (Height - iBorderBottom
                                    - iBorderTop)/m_iTicksY;
       // Pixels per tick for X axis
       int iTickPixelsX = (Width - iBorderLeft
                                    - iBorderRight)/m_iTicksX;

       // Width and height of plotting window in pixels
       int width = Width;
       // The whole-pixel tick widths make the plot a whole number of ticks, possibly a few pixels
       // short of the space between the margins: a 600-pixel-wide control with the narrow right
       // margin gets (600-70-20)/10 = 51 pixels per tick.
       int height = Height;

       // Clear background and fill the plotting area white
       Brush bgBrush = new System.Drawing.SolidBrush(BackColor);
       // The whole control takes the back colour first, then only the tick-aligned plot rectangle
       // is filled white.
       g.FillRectangle(bgBrush, 0, 0, width, height);
       bgBrush.Dispose();
       Brush whiteBrush = new System.Drawing.SolidBrush(Color.White);
       g.FillRectangle(whiteBrush, iBorderLeft, iBorderTop,
          m_iTicksX*iTickPixelsX, m_iTicksY*iTickPixelsY);
       whiteBrush.Dispose();

       // Draw lines
       Pen pen = new Pen(System.Drawing.SystemColors.ControlLight);
       // Grid lines run at every tick, both edges included, in the light control colour.
       for(int i=0; i<=m_iTicksY; i++)
       {
           g.DrawLine(pen, iBorderLeft, iBorderTop + i*iTickPixelsY,
                      iBorderLeft+m_iTicksX*iTickPixelsX, iBorderTop + i*iTickPixelsY);
       }
       for(int i=0; i<=m_iTicksX; i++)
       {
           g.DrawLine(pen, iBorderLeft + i*iTickPixelsX, iBorderTop,
                      iBorderLeft + i*iTickPixelsX, iBorderTop + m_iTicksY*iTickPixelsY);
       }
       pen.Dispose();

       // Prepare string formats for the axes labels
		StringFormat formatX = new StringFormat();
		// formatX centres X labels under their tick, formatX2 puts the date at the bottom of the
		// same box, formatY1 right-aligns and formatY2 left-aligns Y labels.
		formatX.Alignment = StringAlignment.Center;
		formatX.LineAlignment = StringAlignment.Near;
		StringFormat formatX2 = new StringFormat();
		formatX2.Alignment = StringAlignment.Center;
		formatX2.LineAlignment = StringAlignment.Far;
		StringFormat formatY1 = new StringFormat();
		formatY1.Alignment = StringAlignment.Far;
		formatY1.LineAlignment = StringAlignment.Center;
		StringFormat formatY2 = new StringFormat();
		formatY2.Alignment = StringAlignment.Near;
		formatY2.LineAlignment = StringAlignment.Center;

		bool bShowMinutes = false;
		// 1.0/60*86400 is 1440, the minutes in a day: when the X range spans at least a day, clock
		// labels also show the date.
		if((m_dMaxX-m_dMinX) >= 1.0/60*86400)
         bShowMinutes = true;

      // Print the ticks and units on X axis
      Brush fgCurveBrush = new System.Drawing.SolidBrush(Color.Black);
       
      for(int i=0; i<=m_iTicksX; i++)
      {
      	// Each label box is two ticks wide and starts one tick to the left, so its centre lies on
      	// tick i.
      	Rectangle rect = new Rectangle(iBorderLeft + (i-1)*iTickPixelsX, iBorderTop+m_iTicksY*iTickPixelsY+5,
            2*iTickPixelsX,iBorderTop);

         if(m_bShowAbsoluteTime)
         {
            // The short time format is used unless the step is under one minute, as with the
            // 30-second steps of short spans, where the long format adds seconds.
            string strTimeOfDay = "t";
            if(m_timePerTick.TotalMinutes < 1)
            	strTimeOfDay = "T";
            System.TimeSpan timeSpan = new System.TimeSpan(m_timePerTick.Ticks*i);
            string strDisplayTime = (m_startTimeScale+timeSpan).ToString(strTimeOfDay);
            string strDisplayDate = (m_startTimeScale+timeSpan).ToString("d");
            g.DrawString(strDisplayTime, Font, 
               System.Drawing.Brushes.Black, rect, formatX);
            if(bShowMinutes)
            {
            	g.DrawString(strDisplayDate, Font, 
            		System.Drawing.Brushes.Black, rect, formatX2);
            }
         }
         else
         {
            // Labels are spaced evenly between MinX and MaxX rather than taken from the scaling
            // step.
            double dXAxisValue = m_dMinX
               + i * (m_dMaxX - m_dMinX) / m_iTicksX;
            if(m_bShowXMinutes)
            {
               int minutes = (int)dXAxisValue;
               string strMinutes = minutes.ToString();
               // This is the step in seconds; when it is not a whole number of minutes, labels
               // read minutes, the culture's time separator and two-digit seconds, so 2.5 becomes
               // "2:30" where the separator is a colon.
               double dTotalMinutes = 60.0*(m_dMaxX-m_dMinX)/m_iTicksX;
               int iTotalMinutes = (int)(dTotalMinutes+0.5);
               if(iTotalMinutes % 60 != 0)
               {
                  int seconds = (int)(60*(dXAxisValue-minutes)+0.5);
                  strMinutes = strMinutes + System.Globalization.
                     DateTimeFormatInfo.CurrentInfo.TimeSeparator
                     + seconds.ToString().PadLeft(2, '0');
               }
               g.DrawString(strMinutes, Font, System.Drawing.Brushes.Black, rect, formatX);
            }
            else
            {
               g.DrawString(dXAxisValue.ToString(), Font, fgCurveBrush, rect, formatX);
            }
         }
      }

      // Print the unit on X axis
      if(m_strUnitX.Length>0)
      {
         string strUnitX = "[" + m_strUnitX + "]";
         // The unit sits centred under the last tick, one top-border height below the plot.
         Rectangle rect = new Rectangle(iBorderLeft + (m_iTicksX-1)*iTickPixelsX,
            iBorderTop+m_iTicksY*iTickPixelsY+iBorderTop,2*iTickPixelsX,iBorderBottom);
         g.DrawString(strUnitX, Font, fgCurveBrush, rect, formatX);
      }
      fgCurveBrush.Dispose();

      // Loop to find out the width of units in the four 
      // possible Y axes
      int iWidth1 = 0;
      int iWidth2 = 0;
      int iWidth3 = 0;
      int iWidth4 = 0;
      // Measures the bracketed unit of each axis 1 to 4; a later item on the same axis overwrites
      // an earlier width. The unit boxes are then made at least as wide as the margins.
      foreach(TGraphItem item in m_items)
      {
         int iCurve = item.Curve;
         if(iCurve < 1 || iCurve > 4)
            continue;

         // Measure graph units
         string strUnit = "[" + item.Unit + "]";
         SizeF stringSize;

         // Measure width of unit text
         stringSize = g.MeasureString(strUnit, Font);
         int iWidth = (int)(stringSize.Width+0.99); 

         // Store width for this axis
         switch(iCurve)
         {
            case 1:
               iWidth1 = iWidth;
               break;
            case 2:
               iWidth2 = iWidth;
               break;
            case 3:
               iWidth3 = iWidth;
               break;
            case 4:
               iWidth4 = iWidth;
               break;
         }
      }

      int iLeftWidth = iWidth1 + iWidth3 + 3;
      if(iLeftWidth < iBorderLeft)
         iLeftWidth = iBorderLeft;
      int iRightWidth = iWidth2 + iWidth4 + 3;
      if(iRightWidth < iBorderRight)
         iRightWidth = iBorderRight;

      // Loop to print labels on the four possible Y axes and plot the curves
      foreach(TGraphItem item in m_items)
      {
         int iCurve = item.Curve;
         // Items need at least two points (four values) and a positive curve number; curves 1 to 4
         // draw their own axis, higher numbers borrow another axis's range.
         if(iCurve < 1 || item.Graph.Count < 4)
            continue;
         double dGraphDifference = item.Max - item.Min;
         double dGraphMinimum = item.Min;

 		// Print the tick labels and the unit of the curve's own Y axis
		if(iCurve <= 4)
		{
         Brush fgBrush = new System.Drawing.SolidBrush(item.Color);

         // The item's Min to Max span is split into m_iTicksY label steps.
         double dGraphTick = (item.Max - item.Min)/m_iTicksY;
         for(int i=0; i<=m_iTicksY; i++)
         {
            double dTick = item.Min + i * dGraphTick;
            // Values within one percent of a step from zero print as 0, hiding floating-point
            // residue such as 1E-16.
            if(dTick < 0.01*dGraphTick && dTick > -0.01*dGraphTick)
            {
               dTick = 0.0;
            }
            string strDisplayTick = dTick.ToString();
            // Steps below 1 get fixed decimals from the step size: a step of 0.1 gives F1, 0.01
            // gives F2.
            if(dGraphTick < 1)
            {
               int iDigits = (int)System.Math.Log10(1.0/dGraphTick - 0.5) + 1;
               string format = "F" + iDigits.ToString();
               strDisplayTick = dTick.ToString(format);
            }
            switch(iCurve)
            {
               // Axis 1 labels are right-aligned in the left margin and axis 3 left-aligned in the
               // same box; on the right, axis 2 is left-aligned and axis 4 right-aligned. The -15
               // offset centres the 30-pixel box on its grid line.
               case 1:
                  Rectangle rect = new Rectangle(0, 
                     iBorderTop+m_iTicksY*iTickPixelsY-i*iTickPixelsY-7-8,
                     iBorderLeft-10, iBorderTop);
                  g.DrawString(strDisplayTick, Font, fgBrush, rect, formatY1);
                  break;
               case 2:
                  rect = new Rectangle(Width-iBorderRight+10, 
                     iBorderTop+m_iTicksY*iTickPixelsY-i*iTickPixelsY-7-8,
                     iBorderRight, iBorderTop);
                  g.DrawString(strDisplayTick, Font, fgBrush, rect, formatY2);
                  break;
               case 3:
                  rect = new Rectangle(0, 
                     iBorderTop+m_iTicksY*iTickPixelsY-i*iTickPixelsY-7-8,
                     iBorderLeft-10, iBorderTop);
                  g.DrawString(strDisplayTick, Font, fgBrush, rect, formatY2);
                  break;
               case 4:
                  rect = new Rectangle(Width-iBorderRight, 
                     iBorderTop+m_iTicksY*iTickPixelsY-i*iTickPixelsY-7-8,
                     iBorderRight, iBorderTop);
                  g.DrawString(strDisplayTick, Font, fgBrush, rect, formatY1);
                  break;
            } // switch
         } // for

         // Print unit on this curve's Y axis (with space in widest units)
         if(item.Unit.Length>0)
         {
            // The unit goes in the top margin on the side of its axis.
            string strUnit = "[" + item.Unit + "]";
            switch(iCurve)
            {
               case 1:
                  // Print graph units on left side
                  Rectangle rect = new Rectangle(0, 0, iLeftWidth, iBorderTop);
                  g.DrawString(strUnit, Font, fgBrush, rect, formatY1);
                  break;
               case 2:
                  // Print graph units on right side
                  rect = new Rectangle(Width-iRightWidth, 0, iRightWidth, iBorderTop);
                  g.DrawString(strUnit, Font, fgBrush, rect, formatY2);
                  break;
               case 3:
                  // Print graph units on left side
                  rect = new Rectangle(0, 0, iLeftWidth, iBorderTop);
                  g.DrawString(strUnit, Font, fgBrush, rect, formatY2);
                  break;
               case 4:
                  // Print graph units on right side
                  rect = new Rectangle(Width-iRightWidth, 0, iRightWidth, iBorderTop);
                  g.DrawString(strUnit, Font, fgBrush, rect, formatY1);
                  break;
            }
         }
         fgBrush.Dispose();
		} // if
      else
      {
         // Otherwise use the scale of the Y axis given by UseScale
         int iUseScale = item.UseScale+1;
         // UseScale is zero-based, so 0 borrows axis 1; the range comes from the first item on
         // that axis whose Max is not below its Min, and the item is skipped when no such item
         // exists or the index lies outside 1 to 4.
         if(iUseScale < 1 || iUseScale > 4)
            continue;
         bool bScaleFound = false;
         foreach(TGraphItem item2 in m_items)
         {
            int iCurve2 = item2.Curve;
            if(iCurve2 == iUseScale && item2.Max >= item2.Min)
            {
               dGraphDifference = item2.Max - item2.Min;
               dGraphMinimum = item2.Min;
               bScaleFound = true;
               break;
            }
         }
         if(!bScaleFound)
            continue;
      }

      // Draw graph legend, if present
      if(item.Legend.Length>0)
      {
         // Legends run left to right along the bottom: a 20-pixel colour square, the text 30
         // pixels in, and the next legend starting after the text width plus 70 pixels.
         Brush bg2Brush = new System.Drawing.SolidBrush(item.Color);
         SizeF stringSize;

         // Measure width of legend text
         stringSize = g.MeasureString(item.Legend, Font);
         int iWidth = (int)stringSize.Width + iBorderRight1; 

         g.FillRectangle(bg2Brush, iLegendX, Height-iBorderBottom+iBorderTop,
            iBorderRight1, iBorderRight1);
         Rectangle rect = new Rectangle(iLegendX+iBorderTop, 
            Height-iBorderBottom+iBorderTop, iWidth, iBorderRight1);
         g.DrawString(item.Legend, Font, System.Drawing.Brushes.Black, rect, formatY2);
         iLegendX += iWidth + 50;
         bg2Brush.Dispose();
      }

		// Read curve data
		ArrayList curveData = item.Graph;

		// Limit plotting to plotting area
      g.Clip = new Region(
         new Rectangle(iBorderLeft, iBorderTop,
                       m_iTicksX*iTickPixelsX+1, m_iTicksY*iTickPixelsY+1));

		// Check whether we have at least one tuple
		if(curveData.Count >= 2)
		{
		   Pen penCurve = new Pen(item.Color);
		   penCurve.DashStyle = item.DashStyle;
		   // An item Thickness above 0 overrides the control-wide LineWidth.
		   if(item.Thickness > 0)
		   	penCurve.Width = item.Thickness;
		   else
		   	penCurve.Width = m_iLineWidth;

			// The first segment is always drawn because the previous gap starts at
			// Double.MaxValue.
			double dLastX = Double.MaxValue;
			
			// Limit plotting
			if(item.ShowLimits == true)
			{
				// Draw hilo limits
				float flLowerLimitPixels = (float)(iBorderTop+m_iTicksY*iTickPixelsY
               - m_iTicksY*iTickPixelsY*(item.LowerLimit-dGraphMinimum)/dGraphDifference);
            // Limit lines run horizontally across the plot and use the same value-to-pixel mapping
            // as the points.
            g.DrawLine(penCurve, (float)iBorderLeft, flLowerLimitPixels, 
               (float)(iBorderLeft + m_iTicksX*iTickPixelsX), flLowerLimitPixels);
				float flUpperLimitPixels = (float)(iBorderTop + m_iTicksY*iTickPixelsY - m_iTicksY
					*iTickPixelsY*(item.UpperLimit-dGraphMinimum)/dGraphDifference);
            g.DrawLine(penCurve, (float)iBorderLeft, flUpperLimitPixels, 
               (float)(iBorderLeft + m_iTicksX*iTickPixelsX), flUpperLimitPixels);

          }

		 	// Loop to plot markers in curve colour and connect the points
         System.Drawing.PointF[] points = new System.Drawing.PointF[curveData.Count/2];
			for(int i = 0; i<curveData.Count; i += 2)
			{
		 	   double dAx = (double) curveData[i];
		 	   double dAy = (double) curveData[i+1];

            try
            {
               // Plot the point
               points[i/2].X = (float) (m_iTicksX*iTickPixelsX*
                  (dAx-m_dMinX)/(m_dMaxX-m_dMinX) + iBorderLeft);
               // Y grows downward: with top 30, a 300-pixel plot and range 0 to 100, the value 25
               // maps to 30 + 300 - 75 = 255. X maps MinX to MaxX onto the tick-aligned width
               // right of the left margin.
               points[i/2].Y = (float) (iBorderTop + m_iTicksY*iTickPixelsY -
                  m_iTicksY*iTickPixelsY*(dAy-dGraphMinimum)/dGraphDifference);
               DrawMarker(g, points[i/2].X, points[i/2].Y, item.MarkerType,
                  10, item.Color);

               // Connect last point and this point
	  	         if(i > 0)
	            {
                  // A segment is skipped when its horizontal gap is more than five times the
                  // previous one, which leaves gaps in the data unconnected: after a 4-pixel step
                  // a 25-pixel step is not joined. The gap is recorded either way.
                  float fDeltaPixelsX = points[i/2].X - points[i/2-1].X;
	               if((0.2 * fDeltaPixelsX) < dLastX)
		               g.DrawLine(penCurve, points[i/2-1], points[i/2]);
	               dLastX = fDeltaPixelsX;
               }
            }
            catch
            {
            }
			}
      	penCurve.Dispose();
			penCurve = null;
      } // if

      // Remove plotting limitations
      g.SetClip(new Rectangle(0, 0, Width, Height));
   } // foreach

   } // OnPaint


   /// <summary>
   /// Get a bitmap for printing curves during measurement or replay
   /// </summary>
   /// <param name="bIsColorPrinter">Whether the curves are printed in colour</param>
   /// <returns>A bitmap with the graph, legends and measured units, or null on failure</returns>
   public System.Drawing.Bitmap GetBitmap(bool bIsColorPrinter)
   {
      // Renders the chart off screen at 1800 by 1200 pixels with wider margins and an Arial 20
      // font, following the same steps as OnPaint. It calls the X scaling methods too, so it
      // changes the same axis fields a paint does.
      int iLegendX = 30;
      int iBorderLeft = 210;
      int iBorderTop = 90;
      int iBorderRight = 210;
      int iBorderBottom = 160;
      int iSizeX = 1800;
      int iSizeY = 1200;

      try
      {
         // Scale the X axis
         if(m_bShowAbsoluteTime)
         {
            ScaleXAxisClock(m_startTime, m_dDuration);
         }
         else
         {
           ScaleXAxisDuration(m_dDuration);
         }

         // Pixels per tick for Y axis
         int iTickPixelsY = (iSizeY-iBorderBottom-iBorderTop)/m_iTicksY;
         // Pixels per tick for X axis
         int iTickPixelsX = (iSizeX-iBorderLeft-iBorderRight)/m_iTicksX;
         // Create the graph using the pixel-per-tick values
         System.Drawing.Bitmap printBitmap = new System.Drawing.Bitmap(iSizeX,iSizeY);
         // The font for all labels
         System.Drawing.Font printFont = new System.Drawing.Font("Arial", 20);
         // Paint the graph using a graphics object for the bitmap
         System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(printBitmap);
         // Prepare string formats for axes units
         StringFormat formatX = new StringFormat();
         formatX.Alignment = StringAlignment.Center;
         formatX.LineAlignment = StringAlignment.Near;
         StringFormat formatX2 = new StringFormat();
         formatX2.Alignment = StringAlignment.Center;
         formatX2.LineAlignment = StringAlignment.Far;
         StringFormat formatY1 = new StringFormat();
         formatY1.Alignment = StringAlignment.Far;
         formatY1.LineAlignment = StringAlignment.Center;
         StringFormat formatY2 = new StringFormat();
         formatY2.Alignment = StringAlignment.Near;
         formatY2.LineAlignment = StringAlignment.Center;
         // Fill the bitmap white and draw the outline of the plotting area
         g.FillRectangle(Brushes.White, 0, 0, iSizeX, iSizeY);
         // Here the plot gets a solid black outline and dotted inner grid lines only.
         g.DrawRectangle(Pens.Black, iBorderLeft, iBorderTop,
            m_iTicksX*iTickPixelsX, m_iTicksY*iTickPixelsY);

         // Draw lines
         using(Pen pen = new Pen(System.Drawing.Color.Black))
         {
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            for(int i=1; i<m_iTicksY; i++)
            {
              g.DrawLine(pen, iBorderLeft, iBorderTop + i*iTickPixelsY,
                     iBorderLeft+m_iTicksX*iTickPixelsX, iBorderTop + i*iTickPixelsY);
            }
            for(int i=1; i<m_iTicksX; i++)
            {
              g.DrawLine(pen, iBorderLeft + i*iTickPixelsX, iBorderTop,
                     iBorderLeft + i*iTickPixelsX, iBorderTop + m_iTicksY*iTickPixelsY);
            }
         } // Dispose of the pen

         bool bShowMinutes = false;
         if((m_dMaxX-m_dMinX) >= 1.0/60*86400)
            bShowMinutes = true;

         // Print the ticks and units on X axis
         for(int i=0; i<=m_iTicksX; i++)
         {
            // The label box moves up and grows taller when a date line is added below the time.
            Rectangle rect = new Rectangle(iBorderLeft + (i-1)*iTickPixelsX,
               iBorderTop+m_iTicksY*iTickPixelsY+20,2*iTickPixelsX,60);
            if(bShowMinutes)
             rect = new Rectangle(iBorderLeft + (i-1)*iTickPixelsX, iBorderTop+m_iTicksY*iTickPixelsY+5,
                2*iTickPixelsX,70);

            if(m_bShowAbsoluteTime)
            {
               string strTimeOfDay = "t";
               if(m_timePerTick.TotalMinutes < 1)
                  strTimeOfDay = "T";
               System.TimeSpan timeSpan = new System.TimeSpan(m_timePerTick.Ticks*i);
               string strDisplayTime = (m_startTimeScale+timeSpan).ToString(strTimeOfDay);
               string strDisplayDate = (m_startTimeScale+timeSpan).ToString("d");
               g.DrawString(strDisplayTime, printFont, Brushes.Black, rect, formatX);
               if(bShowMinutes)
               {
                  // A fixed sample date is measured at falling font sizes from 24 to 5, and the
                  // first size whose width fits within one tick is used for the date; if none
                  // fits, no date is drawn.
                  DateTime testDateTime = new DateTime(2099, 12, 29);
                  string strTestDate = testDateTime.ToString( "d" );
                  for(int j=24; j>4; j--)
                  {
                     using(Font curveFont = new Font("Arial", (float)j))
                     {
                        SizeF stringSize;
                        stringSize = g.MeasureString(strTestDate, curveFont);
                        float fStringWidth = stringSize.Width;
                        if(fStringWidth < iTickPixelsX)
                        {
                           g.DrawString(strDisplayDate, curveFont, Brushes.Black, rect, formatX2);
                           break;
                        }
                     }
                  }
               }
            }
            else
            {
               double dXAxisValue = m_dMinX
                  + i * (m_dMaxX - m_dMinX) / m_iTicksX;
               if(m_bShowXMinutes)
               {
                  int minutes = (int)dXAxisValue;
                  string strMinutes = minutes.ToString();
                  double dTotalMinutes = 60.0*(m_dMaxX-m_dMinX)/m_iTicksX;
                  int iTotalMinutes = (int)(dTotalMinutes+0.5);
                  if(iTotalMinutes % 60 != 0)
                  {
                     int seconds = (int)(60*(dXAxisValue-minutes)+0.5);
                     strMinutes = strMinutes + System.Globalization.
                        DateTimeFormatInfo.CurrentInfo.TimeSeparator
                        + seconds.ToString().PadLeft(2, '0');
                  }
                  g.DrawString(strMinutes, printFont, Brushes.Black, rect, formatX);
               }
               else
                  g.DrawString(dXAxisValue.ToString(), printFont, Brushes.Black, rect, formatX);
            }
         }

         // Print the unit on X axis
         if(m_strUnitX.Length>0)
         {
            string strUnitX = "[" + m_strUnitX + "]";
            Rectangle rect = new Rectangle(iBorderLeft + (m_iTicksX-1)*iTickPixelsX,
               iBorderTop+m_iTicksY*iTickPixelsY+60,2*iTickPixelsX,55);
            g.DrawString(strUnitX, printFont, Brushes.Black, rect, formatX);
         }

         // Dash patterns for black-and-white output, picked by (curve-1) modulo 4 so axes 1 to 4
         // differ; curve 5 reuses the solid pattern of curve 1.
         System.Drawing.Drawing2D.DashStyle[] dashStyles =
            new System.Drawing.Drawing2D.DashStyle[4];
         dashStyles[0] = System.Drawing.Drawing2D.DashStyle.Solid;
         dashStyles[1] = System.Drawing.Drawing2D.DashStyle.Dot;
         dashStyles[2] = System.Drawing.Drawing2D.DashStyle.Dash;
         dashStyles[3] = System.Drawing.Drawing2D.DashStyle.DashDot;

         // Loop to find out the width of units in the four 
         // possible Y axes
         int iWidth1 = 0;
         int iWidth2 = 0;
         int iWidth3 = 0;
         int iWidth4 = 0;
         foreach(TGraphItem item in m_items)
         {
            int iCurve = item.Curve;
            if(iCurve < 1 || iCurve > 4)
               continue;

            // Measure graph units
            string strUnit = "[" + item.Unit + "]";
            SizeF stringSize;

            // Measure width of unit text
            stringSize = g.MeasureString(strUnit, printFont);
            int iWidth = (int)(stringSize.Width+0.99); 

            // Store width for this axis
            switch(iCurve)
            {
               case 1:
                  iWidth1 = iWidth;
                  break;
               case 2:
                  iWidth2 = iWidth;
                  break;
               case 3:
                  iWidth3 = iWidth;
                  break;
               case 4:
                  iWidth4 = iWidth;
                  break;
            }
         }

         int iLeftWidth = iWidth1 + iWidth3 + 3;
         if(iLeftWidth < iBorderLeft)
            iLeftWidth = iBorderLeft;
         int iRightWidth = iWidth2 + iWidth4 + 3;
         if(iRightWidth < iBorderRight)
            iRightWidth = iBorderRight;

         // Loop to print labels on the four possible Y axes and plot the curves
         foreach(TGraphItem item in m_items)
         {
            int iCurve = item.Curve;
            if(iCurve < 1 || item.Graph.Count < 4)
               continue;
	         double dGraphDifference = item.Max - item.Min;
	         double dGraphMinimum = item.Min;
            Color color = item.Color;
            // Without colour every curve, label and legend is drawn in black and curves are told
            // apart by dash pattern.
            if(!bIsColorPrinter)
               color = System.Drawing.Color.Black;

 		   // Print the tick labels and the unit of the curve's own Y axis
		   if(iCurve <= 4)
		   {
			   Brush fgBrush = new System.Drawing.SolidBrush(color);

			   double dGraphTick = (item.Max - item.Min)/m_iTicksY;
			   for(int i=0; i<=m_iTicksY; i++)
			   {
				   double dTick = item.Min + i * dGraphTick;
				   if(dTick < 0.01*dGraphTick && dTick > -0.01*dGraphTick)
				   {
						   dTick = 0.0;
				   }
				   string strDisplayTick = dTick.ToString();
				   if(dGraphTick < 1)
				   {
						   int iDigits = (int)System.Math.Log10(1.0/dGraphTick - 0.5) + 1;
						   string format = "F" + iDigits.ToString();
						   strDisplayTick = dTick.ToString(format);
				   }
				   switch(iCurve)
				   {
					   case 1:
						   Rectangle rect = new Rectangle(0,
						      iBorderTop+m_iTicksY*iTickPixelsY-i*iTickPixelsY-50, iBorderLeft-10, 100);
						   g.DrawString(strDisplayTick, printFont, fgBrush, rect, formatY1);
						   break;
					   case 2:
						   rect = new Rectangle(iSizeX-iBorderRight+10, 
							   iBorderTop+m_iTicksY*iTickPixelsY-i*iTickPixelsY-50, iBorderRight, 100);
						   g.DrawString(strDisplayTick, printFont, fgBrush, rect, formatY2);
						   break;
					   case 3:
						   rect = new Rectangle(0, 
							   iBorderTop+m_iTicksY*iTickPixelsY-i*iTickPixelsY-50, iBorderLeft-10, 100);
						   g.DrawString(strDisplayTick, printFont, fgBrush, rect, formatY2);
						   break;
					   case 4:
						   rect = new Rectangle(iSizeX-iBorderRight, 
							   iBorderTop+m_iTicksY*iTickPixelsY-i*iTickPixelsY-50, iBorderRight, 100);
						   g.DrawString(strDisplayTick, printFont, fgBrush, rect, formatY1);
						   break;
				   }
			   }

            // Print unit on this curve's Y axis (with space in widest units)
            if(item.Unit.Length>0)
            {
               string strUnit = "[" + item.Unit + "]";
               switch(iCurve)
               {
                  case 1:
                     // Print graph units on left side
                     Rectangle rect =
                        new Rectangle(0,0, iLeftWidth, iBorderTop);
                     g.DrawString(strUnit, printFont, fgBrush, rect, formatY1);
                     break;
                  case 2:
                     // Print graph units on right side
                     rect = new Rectangle(iSizeX-iRightWidth, 0, iRightWidth, iBorderTop);
                     g.DrawString(strUnit, printFont, fgBrush, rect, formatY2);
                     break;
                  case 3:
                     // Print graph units on left side
                     rect =
                        new Rectangle(0,0, iLeftWidth, iBorderTop);
                     g.DrawString(strUnit, printFont, fgBrush, rect, formatY2);
                     break;
                  case 4:
                     // Print graph units on right side
                     rect = new Rectangle(iSizeX-iRightWidth, 0, iRightWidth, iBorderTop);
                     g.DrawString(strUnit, printFont, fgBrush, rect, formatY1);
                     break;
               }
			   }
			   fgBrush.Dispose();
		   } // if
         else
         {
		      // Otherwise use the scale of the Y axis given by UseScale
		      int iUseScale = item.UseScale+1;
		      // Unlike OnPaint, the borrowed axis is taken without checking that its Max is at
		      // least its Min.
		      if(iUseScale < 1 || iUseScale > 4)
			      continue;
            bool bScaleFound = false;
		      foreach(TGraphItem item2 in m_items)
		      {
			      int iCurve2 = item2.Curve;
			      if(iCurve2 == iUseScale)
			      {
					   dGraphDifference = item2.Max - item2.Min;
					   dGraphMinimum = item2.Min;
                  bScaleFound = true;
				      break;
			      }
		      }
            if(!bScaleFound)
               continue;
         }

         // Draw graph legend, if present
         if(item.Legend.Length>0)
         {
            SizeF stringSize;

            // Measure width of legend text
            stringSize = g.MeasureString(item.Legend, printFont);
            int iWidth = (int)stringSize.Width + 20; 

            // Colour legends show a filled square; black-and-white legends show a thick line in
            // the curve's dash pattern.
            if(bIsColorPrinter)
            {
               using(Brush bg2Brush = new System.Drawing.SolidBrush(color))
               {
                  g.FillRectangle(bg2Brush, iLegendX, iSizeY-iBorderBottom+90,
                     60, 60);
               }
            }
            else
            {
               using(Pen pen = new Pen(Color.Black))
               {
                  pen.Width = 6;
                  pen.DashStyle = dashStyles[(iCurve-1) % 4];
                  g.DrawLine( pen, iLegendX, iSizeY-iBorderBottom+90+30, 
                     iLegendX+60, iSizeY-iBorderBottom+90+30);
               }
            }
            Rectangle rect = new Rectangle(iLegendX+70,
               iSizeY-iBorderBottom+90, iWidth, 60);
            g.DrawString(item.Legend, printFont, Brushes.Black, rect, formatY2);
            iLegendX += iWidth + 120;
         }

         // Read curve data
         ArrayList curveData = item.Graph;

         // Limit plotting to plotting area
         g.Clip = new Region(
            new Rectangle(iBorderLeft, iBorderTop,
               m_iTicksX*iTickPixelsX, m_iTicksY*iTickPixelsY));

         // Check whether we have more than one tuple
         if(curveData.Count >= 4)
         {
            // Curve pens are twice as wide as on screen to suit the larger bitmap.
            Pen penCurve = new Pen(color);
            penCurve.DashStyle = item.DashStyle;
            if(item.Thickness > 0)
               penCurve.Width = 2*item.Thickness;
            else
               penCurve.Width = 2*m_iLineWidth;

            double dLastX = Double.MaxValue;

            if(!bIsColorPrinter)
            {
               penCurve.DashStyle = dashStyles[(iCurve-1) % 4];
            }

            // Limit plotting
            if(item.ShowLimits == true)
            {
               // Draw hilo limits
               float flLowerLimitPixels = (float)(iBorderTop+m_iTicksY*iTickPixelsY
                  - m_iTicksY*iTickPixelsY*(item.LowerLimit-dGraphMinimum)/dGraphDifference);
               g.DrawLine(penCurve, (float)iBorderLeft, flLowerLimitPixels, 
                     (float)(iBorderLeft + m_iTicksX*iTickPixelsX), flLowerLimitPixels);
               float flUpperLimitPixels = (float)(iBorderTop+m_iTicksY*iTickPixelsY
                  - m_iTicksY*iTickPixelsY*(item.UpperLimit-dGraphMinimum)/dGraphDifference);
               g.DrawLine(penCurve, (float)iBorderLeft, flUpperLimitPixels, 
                     (float)(iBorderLeft + m_iTicksX*iTickPixelsX), flUpperLimitPixels);
            }

            // Loop to plot markers in curve colour and connect the points
            System.Drawing.PointF[] points = new System.Drawing.PointF[curveData.Count/2];
            for(int i = 0; i<curveData.Count; i += 2)
            {
               double dAx = (double) curveData[i];
               double dAy = (double) curveData[i+1];

               // Plot the point
               points[i/2].X = (float) (m_iTicksX*iTickPixelsX*
                  (dAx-m_dMinX)/(m_dMaxX-m_dMinX) + iBorderLeft);
               points[i/2].Y = (float) (iBorderTop+m_iTicksY
                  *iTickPixelsY-m_iTicksY*iTickPixelsY*(dAy-dGraphMinimum)
                  /dGraphDifference);
               DrawMarker(g, points[i/2].X, points[i/2].Y, item.MarkerType,
                  20, color);

               // Connect last point and this point
               if(i > 0)
               {
                  double dX = points[i/2].X - points[i/2-1].X;
                  if((0.2 * dX) < dLastX)
                     g.DrawLine(penCurve, points[i/2-1], points[i/2]);
                  dLastX = dX;
               }
            }
            penCurve.Dispose();
            penCurve = null;
         } // if
         // Remove plotting limitations
         g.SetClip(new Rectangle(0, 0, iSizeX, iSizeY));
      } // foreach

      // Return the finished graph
      printFont.Dispose();
      g.Dispose();
      return printBitmap;
      }
      catch
      {
         // Any exception during rendering yields null.
         return null;
      }
   } // GetBitmap


   protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
   {
	   base.OnMouseDown(e);

      // A left press starts a new band at the pointer and repaints to remove a band still shown; a
      // right press only removes the shown band.
      if(e.Button == System.Windows.Forms.MouseButtons.Left)
      {
         if(m_bRubberAvailable == true)
            Invalidate();
         m_bMouseDown = true;
         m_bRubberAvailable = false;
         m_iRubberLeft = e.X;
         m_iRubberTop = e.Y;
      }
      else if(e.Button == System.Windows.Forms.MouseButtons.Right)
      {
         if(m_bRubberAvailable == true)
         {
            m_bRubberAvailable = false;
            Invalidate();
         }
      }
   }

   protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
   {
      base.OnMouseMove(e);

      // While dragging, the previous frame is drawn again and then the frame to the pointer; drawn
      // frames stay until the next repaint. No band exists until the pointer has left the press
      // point, so a plain click never opens the zoom menu.
      if(m_bMouseDown)
      {
        // Draw rubber band
        System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(Handle);
        Rubberband rubberband = new Rubberband();
        if(m_bRubberAvailable == true)
        {
           rubberband.DrawXORRectangle(g,
              m_iRubberLeft, m_iRubberTop, m_iRubberRight, m_iRubberBottom);
        }
        else if (e.X == m_iRubberLeft && e.Y == m_iRubberTop)
        {
           g.Dispose();
           return;
        }

        m_bRubberAvailable = true;
        m_iRubberRight = e.X;
        m_iRubberBottom = e.Y;
        rubberband.DrawXORRectangle(g,
           m_iRubberLeft, m_iRubberTop, m_iRubberRight, m_iRubberBottom);
        g.Dispose();

        // Dragging returns early, so no tooltip or crosshair work happens during it.
        return;
      }

      // The space to the right depends on whether we have one
      // axis or another one
      int iBorderRight = BorderRight();

       // Pixels per tick for Y axis
       int iTickPixelsY = (Height - iBorderBottom
                                    - iBorderTop)/m_iTicksY;
       // Pixels per tick for X axis
       int iTickPixelsX = (Width - iBorderLeft
         - iBorderRight)/m_iTicksX;

      // Cursor position
      int x = e.X;
      int y = e.Y;

      // For crosshair cursor handling
      int xnear = -1;
      int ynear = -1;
      // Squared pixel distance of the nearest point so far; xnear and ynear stay -1 when no item
      // qualifies.
      float dist = Single.MaxValue;
      string curveData = string.Empty;

      // Loop on all curves
      foreach(TGraphItem item in m_items)
      {
         int iCurve = item.Curve;
	      // Only items on axes 1 to 4 with at least two points take part; their points are mapped
	      // with the item's own range, as in OnPaint.
	      if(iCurve < 1 || iCurve > 4 || item.Graph.Count < 4)
            continue;

        double dGraphMinimum = item.Min;
        double dGraphDifference = item.Max - item.Min;

        // Check whether crosshair or tip is needed
        if(m_bCrossHairMode)
        {
          // Read curve data
          ArrayList curveValues = item.Graph;

          // Loop to find the point nearest to the cursor
          for(int i = 0; i<curveValues.Count; i += 2)
          {
             double dAx = (double) curveValues[i];
             double dAy = (double) curveValues[i+1];

             // Calculate point from curve and check whether it's near
             int iCurveX = (int)(float)(m_iTicksX*iTickPixelsX*(dAx-m_dMinX)
                /(m_dMaxX-m_dMinX) + iBorderLeft);
             int iCurveY = (int)(float)(iBorderTop+m_iTicksY*iTickPixelsY
                - m_iTicksY*iTickPixelsY*(dAy-dGraphMinimum)/dGraphDifference);
             // The nearest point over all qualifying curves wins; on a tie the earlier one is
             // kept.
             float distance = (x-iCurveX)*(x-iCurveX) + (y-iCurveY)*(y-iCurveY);
             if(distance < dist)
             {
                dist = distance;
                xnear = iCurveX;
                ynear = iCurveY;
                curveData = String.Empty;
                // The tooltip lists the legend if any, the point's time, and its value with the
                // unit. On the clock axis the time is the measurement start plus dAx minutes;
                // otherwise minutes and seconds, so 3.25 reads as 3:15.
                if(item.Legend.Length > 0)
                   curveData = item.Legend + System.Environment.NewLine;
                if(m_bShowAbsoluteTime)
                {
                   System.TimeSpan timeSpan = new System.TimeSpan((long)(TimeSpan.TicksPerMinute*dAx));
                   System.DateTime dateTime = m_startTime + timeSpan;
                   curveData = curveData + dateTime.ToString("G") + System.Environment.NewLine;
                }
                else
                {
                   int iMinutes = (int)dAx;
                   int iSeconds = (int)(60*(dAx-iMinutes)+0.5);
                   curveData = curveData + iMinutes.ToString()
                      + System.Globalization.DateTimeFormatInfo.CurrentInfo.TimeSeparator
                      + iSeconds.ToString().PadLeft(2, '0')
                      + " " + Obbera.Base.Localize.GetText(m_rm, "Graph.Minutes.Text") + System.Environment.NewLine;
                }
                curveData = curveData + dAy.ToString()  + " " + item.Unit;
             }
          }
        }

			// Loop to find hovered markers
			else
			{
				// Read curve data
				ArrayList curveValues = item.Graph;

				// Loop on the points of the curve
				for(int i = 0; i<curveValues.Count; i += 2)
				{
					double dAx = (double) curveValues[i];
					double dAy = (double) curveValues[i+1];

					// Calculate point from curve and check whether it's near
					int iCurveX = (int)(float)(m_iTicksX*iTickPixelsX*(dAx-m_dMinX)
						/(m_dMaxX-m_dMinX) + iBorderLeft);
					int iCurveY = (int)(float)(iBorderTop+m_iTicksY*iTickPixelsY
						- m_iTicksY*iTickPixelsY*(dAy-item.Min)/dGraphDifference);
					// Without crosshair the pointer must be on the point's pixel or one pixel
					// right, below or diagonally right-below it; the first hit sets the tooltip
					// and ends the handler.
					if((iCurveX == x && iCurveY == y)
						||(iCurveX+1 == x && iCurveY == y)
						||(iCurveX == x && iCurveY+1 == y)
						||(iCurveX+1 == x && iCurveY+1 == y))
					{
						curveData = String.Empty;
						if(item.Legend.Length > 0)
							curveData = item.Legend + System.Environment.NewLine;
						if(m_bShowAbsoluteTime)
						{
							System.TimeSpan timeSpan = new System.TimeSpan((long)(TimeSpan.TicksPerMinute*dAx));
							System.DateTime dateTime = m_startTime + timeSpan;
							curveData = curveData + dateTime.ToString("G") + System.Environment.NewLine;
						}
						else
						{
							int iMinutes = (int)dAx;
							int iSeconds = (int)(60*(dAx-iMinutes)+0.5);
							curveData = curveData + iMinutes.ToString()
								+ System.Globalization.DateTimeFormatInfo.CurrentInfo.TimeSeparator
                        + iSeconds.ToString().PadLeft(2, '0')
								+ " " + Obbera.Base.Localize.GetText(m_rm, "Graph.Minutes.Text") + System.Environment.NewLine;
						}
						curveData = curveData + dAy.ToString()  + " " + item.Unit;
						m_toolTip.SetToolTip( this, curveData);
						return;
					}
				}
			}
		}

      if(xnear >= 0 && ynear >= 0)
      {
         System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(Handle);
         Rubberband rubberband = new Rubberband();
		   // A line is redrawn only on the axis whose position changed, together with the previous
		   // line on that axis; m_iLastCrosshairX and m_iLastCrosshairY remember what is on screen
		   // for the next move.
		   if(m_iLastCrosshairX >= 0)
		   {
            if(m_iLastCrosshairX != xnear)
               rubberband.DrawXORLine(g, m_iLastCrosshairX, iBorderTop,
               m_iLastCrosshairX, Height-iBorderBottom);
		   }
			if(m_iLastCrosshairX != xnear)
            rubberband.DrawXORLine(g, xnear, iBorderTop, xnear, Height-iBorderBottom);
		   if(m_iLastCrosshairY >= 0)
		   {
            if(m_iLastCrosshairY != ynear)
               rubberband.DrawXORLine(g, iBorderLeft, m_iLastCrosshairY,
               Width-iBorderRight, m_iLastCrosshairY);
		   }
		   if(m_iLastCrosshairY != ynear)
            rubberband.DrawXORLine(g, iBorderLeft, ynear, Width-iBorderRight, ynear);
         m_iLastCrosshairX = xnear;
         m_iLastCrosshairY = ynear;
         m_toolTip.SetToolTip( this, curveData);
         g.Dispose();
      }
      else
      {
         // No point near the cursor, remove the tooltip
         m_toolTip.RemoveAll();
      }
   }

   protected override void OnMouseLeave(System.EventArgs e)
   {
      base.OnMouseLeave(e);

      // The repaint clears any crosshair or band drawn on the window.
      Invalidate();
   }


   protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
   {
      // A release after a real drag opens the zoom-in menu at the pointer, and a right release
      // opens the zoom-out and axis menu; a left click without a drag opens neither.
      if(m_bMouseDown && m_bRubberAvailable)
      {
         // Trigger a menu if items where marked
         m_iContextMenu = 1;
         m_contextMenuStrip.Show(this, e.X, e.Y);
      }
      else if(e.Button == System.Windows.Forms.MouseButtons.Right)
      {
         // Trigger a menu like the toolbar
         m_iContextMenu = 2;
         m_contextMenuStrip.Show(this, e.X, e.Y);

         // Reset the rubber band drag to return to normal
         m_bRubberAvailable = false;
         m_bMouseDown = false;
      }

      base.OnMouseUp(e);
      // The band flag stays set after a drag, so the next left or right press first repaints to
      // remove the band.
      m_bMouseDown = false;
   }


   /// <summary>
   /// Builds the menu afresh on each opening: the zoom entries chosen by m_iContextMenu, then a
   /// separator and a crosshair toggle checked to match the mode. The flag returns to 0, so an
   /// opening not prepared by OnMouseUp shows only the crosshair entry.
   /// </summary>
   private void OnContextMenuOpening(object sender,
      System.ComponentModel.CancelEventArgs e)
   {
      // Remove any previous context menu items
      m_contextMenuStrip.Items.Clear();

      // Add new items to the context menu based on current state
      switch(m_iContextMenu)
      {
         case 1:
            // Provide a zoom in menu to zoom to marked markers
            Bitmap zoomInBmp =
               (Bitmap) m_rm.GetObject("Menu.ZoomIn.Bitmap");
            // The top-left pixel of the resource bitmap is taken as its transparent colour.
            zoomInBmp.MakeTransparent(zoomInBmp.GetPixel(0, 0));
            System.Windows.Forms.ToolStripMenuItem zoomInItem =
               new System.Windows.Forms.ToolStripMenuItem();
            zoomInItem.Text = Obbera.Base.Localize.GetText(m_rm,
               "Menu.ZoomIn.Text");
            zoomInItem.Click += new EventHandler(OnZoomIn);
            zoomInItem.Image = zoomInBmp;
            m_contextMenuStrip.Items.Add(zoomInItem);
            break;
         case 2:
            // Provide a zoom out menu item and the clock axis/duration axis menu items
            Bitmap zoomOutBmp =
               (Bitmap) m_rm.GetObject("Menu.ZoomOut.Bitmap");
            zoomOutBmp.MakeTransparent(zoomOutBmp.GetPixel(0, 0));
            System.Windows.Forms.ToolStripMenuItem zoomOutItem =
               new System.Windows.Forms.ToolStripMenuItem();
            zoomOutItem.Text = Obbera.Base.Localize.GetText(m_rm,
               "Menu.ZoomOut.Text");
            zoomOutItem.Click += new EventHandler(OnZoomOut);
            zoomOutItem.Image = zoomOutBmp;
            m_contextMenuStrip.Items.Add(zoomOutItem);
            m_contextMenuStrip.Items.Add("-");
            System.Windows.Forms.ToolStripMenuItem durationItem =
               new System.Windows.Forms.ToolStripMenuItem();
            durationItem.Text = Obbera.Base.Localize.GetText(m_rm,
               "Menu.Duration.Text");
            durationItem.Click += new EventHandler(OnDuration);
            m_contextMenuStrip.Items.Add(durationItem);
            System.Windows.Forms.ToolStripMenuItem clockItem =
               new System.Windows.Forms.ToolStripMenuItem();
            clockItem.Text = Obbera.Base.Localize.GetText(m_rm,
               "Menu.Clock.Text");
            clockItem.Click += new EventHandler(OnClock);
            m_contextMenuStrip.Items.Add(clockItem);
            // The entry for the active axis mode is checked and disabled, so only the other mode
            // can be chosen.
            if(ShowAbsoluteTime)
            {
               clockItem.Enabled = false;
               clockItem.Checked = true;
            }
            else
            {
               durationItem.Enabled = false;
               durationItem.Checked = true;
            }
            break;
      }

      m_contextMenuStrip.Items.Add("-");
      System.Windows.Forms.ToolStripMenuItem crosshairItem =
         new System.Windows.Forms.ToolStripMenuItem();
      crosshairItem.Text = Obbera.Base.Localize.GetText(m_rm,
         "Menu.Crosshair.Text");
      crosshairItem.Checked = m_bCrossHairMode;
      crosshairItem.Click += new EventHandler(OnCrosshair);
      m_contextMenuStrip.Items.Add(crosshairItem);
      m_iContextMenu = 0;
   }


   private void OnCrosshair(object sender, System.EventArgs e)
   {
      // Invalidate plus Update repaints at once, which also removes crosshair lines already drawn.
      CrossHairMode = !m_bCrossHairMode;
      Invalidate();
      Update();
   }


   private void OnZoomIn(object sender, System.EventArgs e)
   {
      // The space to the right depends on whether we have one
      // axis or another one
      int iBorderRight = BorderRight();

      // Pixels per tick for Y axis
      int iTickPixelsY = (Height - iBorderBottom - iBorderTop)/m_iTicksY;
      // Pixels per tick for X axis
      int iTickPixelsX = (Width - iBorderLeft - iBorderRight)/m_iTicksX;

      // Calculate values for X axis based on displayed pixel values
      m_dMinXZoom = (m_dMaxX - m_dMinX) 
         * (m_iRubberLeft - iBorderLeft ) /(m_iTicksX * iTickPixelsX)
         + m_dMinX;
      // Band X pixels are mapped back into the current X range: with MinX 0, MaxX 60, a 500-pixel
      // plot and the band starting 125 pixels into it, the zoom starts at 15. The current range
      // already reflects any zoom, so repeated zooms narrow further.
      m_dMaxXZoom = (m_dMaxX - m_dMinX) 
         * (m_iRubberRight - iBorderLeft ) /(m_iTicksX * iTickPixelsX)
         + m_dMinX;

      // Swap the values if necessary
      double dTemp;
      // Swapping makes the result independent of the drag direction.
      if(m_dMinXZoom > m_dMaxXZoom)
      {
         dTemp = m_dMinXZoom;
         m_dMinXZoom = m_dMaxXZoom;
         m_dMaxXZoom = dTemp;
      }

      int iHeight = m_iTicksY*iTickPixelsY;
      // Loop on all curves and adjust them to the zoomed factors
      foreach(TGraphItem item in m_items)
      {
         int iCurve = item.Curve;
	      if(iCurve < 1 || iCurve > 4 || item.Graph.Count < 4)
            continue;

         // Each item's new Y range comes from the band's vertical edges in that item's own scale;
         // the top edge gives the larger value, so a band drawn downward is swapped below.
         double dMax = (iHeight+iBorderTop-m_iRubberBottom)*(item.Max - item.Min)
            /iHeight + item.Min;
         double dMin = (iHeight+iBorderTop-m_iRubberTop)*(item.Max - item.Min)
            /iHeight + item.Min;

         // Swap the Y values if necessary
         double dTemp2;
         if(dMin > dMax)
         {
            dTemp2 = dMin;
            dMin = dMax;
            dMax = dTemp2;
         }
         // Only items on axes 1 to 4 with at least two points receive a zoom scale.
         item.SetZoomInScale(dMin, dMax);
      } // foreach

      // Show the zoomed values
      m_bZoomed = true;
      Invalidate();
   }

   /// <summary>
   /// Clears the item zoom scales for the same items OnZoomIn adjusts and turns off the X zoom; as
   /// a public method it also works outside the menu.
   /// </summary>
   public void OnZoomOut(object sender, System.EventArgs e)
   {
      // Loop on curves to reset the scales
      foreach(TGraphItem item in m_items)
      {
         int iCurve = item.Curve;
	      if(iCurve >= 1 && iCurve <= 4 && item.Graph.Count >= 4)
	         item.SetNoZoom();
      }

      // Show the normal view again
      m_bZoomed = false;
      Invalidate();
   }
   
   private void OnDuration(object sender, System.EventArgs e)
   {
      // Switching the axis mode also switches the unit text; the next paint rescales X in the new
      // mode.
      ShowAbsoluteTime = false;
      Invalidate();
   }
   
   private void OnClock(object sender, System.EventArgs e)
   {
      ShowAbsoluteTime = true;
      Invalidate();
   }

	public bool IsZoomed
	{
		get
		{
			return m_bZoomed;
		}
      set
      {
         // Setting this only changes the flag; the zoom range and the item scales stay as they
         // are.
         m_bZoomed = value;
      }
	}

   /// <summary>
   /// Draws one marker centred on x, y in the curve colour: outline shapes use the pen, filled
   /// shapes the brush, and a marker type matched by no case draws nothing. iSize/2 is integer
   /// division, so a size 10 marker reaches 5 pixels from the centre.
   /// </summary>
   private void DrawMarker(System.Drawing.Graphics g,
      double x, double y, MarkerType markerType, int iSize,
      System.Drawing.Color color)
   {
      System.Drawing.SolidBrush brush = 
         new System.Drawing.SolidBrush(color);
      System.Drawing.Pen pen = 
         new System.Drawing.Pen(color);

      switch(markerType)
      {
         case MarkerType.Plus:
            g.DrawLine(pen, (float)x, (float)(y-iSize/2),
               (float)x, (float)(y+iSize/2));
            g.DrawLine(pen, (float)(x-iSize/2), (float)(y),
               (float)(x+iSize/2), (float)(y));
            break;
         case MarkerType.Asterik:
            g.DrawLine(pen, (float)x, (float)(y-iSize/2),
               (float)x, (float)(y+iSize/2));
            g.DrawLine(pen, (float)(x-iSize/2), (float)(y),
               (float)(x+iSize/2), (float)(y));
            // 0.7071 is the cosine of 45 degrees, so the diagonal arms end on the same radius as
            // the straight ones.
            g.DrawLine(pen, (float)(x-0.7071*iSize/2), (float)(y-0.7071*iSize/2),
               (float)(x+0.7071*iSize/2), (float)(y+0.7071*iSize/2));
            g.DrawLine(pen, (float)(x-0.7071*iSize/2), (float)(y+0.7071*iSize/2),
               (float)(x+0.7071*iSize/2), (float)(y-0.7071*iSize/2));
            break;
         case MarkerType.X:
            g.DrawLine(pen, (float)(x-iSize/2), (float)(y-iSize/2),
               (float)(x+iSize/2), (float)(y+iSize/2));
            g.DrawLine(pen, (float)(x-iSize/2), (float)(y+iSize/2),
               (float)(x+iSize/2), (float)(y-iSize/2));
            break;
         case MarkerType.HollowSquare:
            g.DrawRectangle(pen,
               (float)(x-iSize/2), (float)(y-iSize/2),
               (float)iSize, (float)iSize);
            break;
         case MarkerType.FilledSquare:
            g.FillRectangle(brush,
               (float)(x-iSize/2), (float)(y-iSize/2),
               (float)iSize, (float)iSize);
            break;
         case MarkerType.HollowTriangle:
            g.DrawLine(pen, (float)(x-iSize/2), (float)(y+iSize/2),
               (float)x, (float)(y-iSize/2));
            g.DrawLine(pen, (float)x, (float)(y-iSize/2),
               (float)(x+iSize/2), (float)(y+iSize/2));
            g.DrawLine(pen, (float)(x-iSize/2), (float)(y+iSize/2),
               (float)(x+iSize/2), (float)(y+iSize/2));
            break;
         case MarkerType.FilledTriangle:
            System.Drawing.PointF[] trianglePoints = new System.Drawing.PointF[3];
            trianglePoints[0] = new System.Drawing.PointF(
               (float)(x-iSize/2), (float)(y+iSize/2));
            trianglePoints[1] = new System.Drawing.PointF(
               (float)x, (float)(y-iSize/2));
            trianglePoints[2] = new System.Drawing.PointF(
               (float)(x+iSize/2), (float)(y+iSize/2));
            g.FillPolygon(brush, trianglePoints);
            break;
         case MarkerType.HollowDiamond:
            System.Drawing.PointF[] diamondPoints = new System.Drawing.PointF[4];
            diamondPoints[0] = new System.Drawing.PointF(
               (float)(x-iSize/2), (float)(y));
            diamondPoints[1] = new System.Drawing.PointF(
               (float)x, (float)(y-iSize/2));
            diamondPoints[2] = new System.Drawing.PointF(
               (float)(x+iSize/2), (float)(y));
            diamondPoints[3] = new System.Drawing.PointF(
               (float)x, (float)(y+iSize/2));
            g.DrawPolygon(pen, diamondPoints);
            break;
         case MarkerType.FilledDiamond:
            System.Drawing.PointF[] diamondPoints2 = new System.Drawing.PointF[4];
            diamondPoints2[0] = new System.Drawing.PointF(
               (float)(x-iSize/2), (float)(y));
            diamondPoints2[1] = new System.Drawing.PointF(
               (float)x, (float)(y-iSize/2));
            diamondPoints2[2] = new System.Drawing.PointF(
               (float)(x+iSize/2), (float)(y));
            diamondPoints2[3] = new System.Drawing.PointF(
               (float)x, (float)(y+iSize/2));
            g.FillPolygon(brush, diamondPoints2);
            break;
         case MarkerType.DiamondPlus:
            System.Drawing.PointF[] diamondPoints3 = new System.Drawing.PointF[4];
            diamondPoints3[0] = new System.Drawing.PointF(
               (float)(x-iSize/2), (float)(y));
            diamondPoints3[1] = new System.Drawing.PointF(
               (float)x, (float)(y-iSize/2));
            diamondPoints3[2] = new System.Drawing.PointF(
               (float)(x+iSize/2), (float)(y));
            diamondPoints3[3] = new System.Drawing.PointF(
               (float)x, (float)(y+iSize/2));
            g.DrawPolygon(pen, diamondPoints3);
            g.DrawLine(pen, (float)x, (float)(y-iSize/2),
               (float)x, (float)(y+iSize/2));
            g.DrawLine(pen, (float)(x-iSize/2), (float)(y),
               (float)(x+iSize/2), (float)(y));
            break;
         case MarkerType.SquareX:
            g.DrawLine(pen, (float)(x-iSize/2), (float)(y-iSize/2),
               (float)(x+iSize/2), (float)(y+iSize/2));
            g.DrawLine(pen, (float)(x-iSize/2), (float)(y+iSize/2),
               (float)(x+iSize/2), (float)(y-iSize/2));
            g.DrawRectangle(pen,
               (float)(x-iSize/2), (float)(y-iSize/2),
               (float)iSize, (float)iSize);
            break;
         case MarkerType.SquarePlus:
            g.DrawLine(pen, (float)x, (float)(y-iSize/2),
               (float)x, (float)(y+iSize/2));
            g.DrawLine(pen, (float)(x-iSize/2), (float)(y),
               (float)(x+iSize/2), (float)(y));
            g.DrawRectangle(pen,
               (float)(x-iSize/2), (float)(y-iSize/2),
               (float)iSize, (float)iSize);
            break;
         case MarkerType.HollowCircle:
            g.DrawEllipse(pen,
               (float)(x-iSize/2), (float)(y-iSize/2),
               (float)iSize, (float)iSize);
            break;
         case MarkerType.FilledCircle:
            g.FillEllipse(brush,
               (float)(x-iSize/2), (float)(y-iSize/2),
               (float)iSize, (float)iSize);
            break;
         case MarkerType.CircleX:
            g.DrawEllipse(pen,
               (float)(x-iSize/2), (float)(y-iSize/2),
               (float)iSize, (float)iSize);
            g.DrawLine(pen, (float)(x-0.7071*iSize/2), (float)(y-0.7071*iSize/2),
               (float)(x+0.7071*iSize/2), (float)(y+0.7071*iSize/2));
            g.DrawLine(pen, (float)(x-0.7071*iSize/2), (float)(y+0.7071*iSize/2),
               (float)(x+0.7071*iSize/2), (float)(y-0.7071*iSize/2));
            break;
         case MarkerType.CirclePlus:
            g.DrawEllipse(pen,
               (float)(x-iSize/2), (float)(y-iSize/2),
               (float)iSize, (float)iSize);
            g.DrawLine(pen, (float)x, (float)(y-iSize/2),
               (float)x, (float)(y+iSize/2));
            g.DrawLine(pen, (float)(x-iSize/2), (float)(y),
               (float)(x+iSize/2), (float)(y));
            break;
      }
      
      pen.Dispose();
      brush.Dispose();
   }
}

}
