using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ZenlaLix.Graph
{
	/// <summary>
	/// Marker drawn at each point of a curve; None draws nothing
	/// </summary>
	public enum MarkerType
	{
		None,
		Plus,
		Asterik,
		X,
		HollowSquare,
		FilledSquare,
		HollowTriangle,
		FilledTriangle,
		HollowDiamond,
		FilledDiamond,
		DiamondPlus,
		SquareX,
		SquarePlus,
		HollowCircle,
		FilledCircle,
		CircleX,
		CirclePlus
	}

	/// <summary>
	/// A curve of a TGraph: its points, its Y range and how it is drawn
	/// </summary>
	public class TGraphItem
	{
		private int m_iCurve;
		private ArrayList m_graph;
		private bool m_bAutoscale;
		private double m_dMin;
		private double m_dMax;
		private bool m_bZoomed;
		private double m_dZoomMin;
		private double m_dZoomMax;
		private Color m_color;
		private string m_strLegend;
		private string m_strUnit;
		private int m_iUseScale;
		private DashStyle m_dashStyle;
		private int m_iThickness;
		private MarkerType m_markerType;
		private bool m_bShowLimits;
		private double m_dLowerLimit;
		private double m_dUpperLimit;

		public TGraphItem()
		{
			m_iCurve = 1;
			m_graph = new ArrayList();
			m_bAutoscale = true;
			m_dMin = 0;
			m_dMax = 100;
			m_color = Color.Blue;
			m_strLegend = string.Empty;
			m_strUnit = string.Empty;
			m_dashStyle = DashStyle.Solid;
			m_markerType = MarkerType.None;
		}

		/// <summary>
		/// Y axis 1 to 4 of the curve; a curve above 4 uses the axis UseScale names
		/// </summary>
		public int Curve { get { return m_iCurve; } set { m_iCurve = value; } }

		/// <summary>
		/// Points as x and y doubles in turn
		/// </summary>
		public ArrayList Graph { get { return m_graph; } }

		/// <summary>
		/// Whether Min and Max are taken from the data
		/// </summary>
		public bool Autoscale { get { return m_bAutoscale; } set { m_bAutoscale = value; } }

		public double Min
		{
			get
			{
				if (m_bZoomed)
					return m_dZoomMin;
				if (m_bAutoscale)
					return DataRange()[0];
				return m_dMin;
			}
			set
			{
				m_dMin = value;
				m_bAutoscale = false;
			}
		}

		public double Max
		{
			get
			{
				if (m_bZoomed)
					return m_dZoomMax;
				if (m_bAutoscale)
					return DataRange()[1];
				return m_dMax;
			}
			set
			{
				m_dMax = value;
				m_bAutoscale = false;
			}
		}

		public Color Color { get { return m_color; } set { m_color = value; } }
		public string Legend { get { return m_strLegend; } set { m_strLegend = value; } }
		public string Unit { get { return m_strUnit; } set { m_strUnit = value; } }
		/// <summary>
		/// Axis (0 to 3) whose scale a curve above 4 uses
		/// </summary>
		public int UseScale { get { return m_iUseScale; } set { m_iUseScale = value; } }
		public DashStyle DashStyle { get { return m_dashStyle; } set { m_dashStyle = value; } }
		/// <summary>
		/// Pen width, or 0 for the graph's line width
		/// </summary>
		public int Thickness { get { return m_iThickness; } set { m_iThickness = value; } }
		public MarkerType MarkerType { get { return m_markerType; } set { m_markerType = value; } }
		public bool ShowLimits { get { return m_bShowLimits; } set { m_bShowLimits = value; } }
		public double LowerLimit { get { return m_dLowerLimit; } set { m_dLowerLimit = value; } }
		public double UpperLimit { get { return m_dUpperLimit; } set { m_dUpperLimit = value; } }

		/// <summary>
		/// Shows the Y range from dMin to dMax until SetNoZoom
		/// </summary>
		public void SetZoomInScale(double dMin, double dMax)
		{
			m_dZoomMin = dMin;
			m_dZoomMax = dMax;
			m_bZoomed = true;
		}

		public void SetNoZoom()
		{
			m_bZoomed = false;
		}

		/// <summary>
		/// Lowest and highest y of the data, rounded out to a tenth of the range's power of ten
		/// </summary>
		private double[] DataRange()
		{
			double dMin = Double.MaxValue;
			double dMax = Double.MinValue;
			for (int i = 1; i < m_graph.Count; i += 2)
			{
				double dValue = (double)m_graph[i];
				dMin = Math.Min(dMin, dValue);
				dMax = Math.Max(dMax, dValue);
			}
			if (dMin > dMax)
				return new double[] { m_dMin, m_dMax };
			if (dMin == dMax)
				return new double[] { dMin - 0.5, dMax + 0.5 };
			double dStep = Math.Pow(10, Math.Floor(Math.Log10(dMax - dMin)) - 1);
			return new double[] { Math.Floor(dMin / dStep + 1e-9) * dStep, Math.Ceiling(dMax / dStep - 1e-9) * dStep };
		}
	}

	/// <summary>
	/// The curves of a TGraph
	/// </summary>
	public class TGraphItems : ArrayList
	{
		private TGraph m_graph;

		public TGraphItems(TGraph graph)
		{
			m_graph = graph;
		}

		public TGraphItem Add(int iCurve, string strLegend, string strUnit, Color color)
		{
			TGraphItem item = new TGraphItem();
			item.Curve = iCurve;
			item.Legend = strLegend;
			item.Unit = strUnit;
			item.Color = color;
			base.Add(item);
			m_graph.Invalidate();
			return item;
		}

		public new TGraphItem this[int nIndex]
		{
			get { return (TGraphItem)base[nIndex]; }
		}
	}
}
