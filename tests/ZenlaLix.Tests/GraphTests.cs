/*
 * Checks TGraph: curves with their own y axes, a time x axis shown as a duration or as clock time,
 * saved settings, off-screen bitmaps, and mouse zoom and crosshair. AddCurve fills a curve's flat
 * point list with x and y alternating: x from 0 to 60 in steps of 10, and y as the offset plus x.
 * CreateDurationGraph sets a 60-minute x scale shown as a duration. Pixel counts in the plot area
 * decide what was drawn.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ZenlaLix.Graph;
using Xunit;

namespace ZenlaLix.Tests
{
	public class GraphTests
	{
		private static TGraphItem AddCurve(TGraph graph, int iCurve, Color color, double dOffset)
		{
			TGraphItem item = graph.Items.Add(iCurve, "Curve " + iCurve, "u" + iCurve, color);
			// Each pass adds one pair, giving seven pairs from (0, offset) to (60, offset + 60).
			for (int i = 0; i <= 60; i += 10)
			{
				item.Graph.Add((double)i);
				item.Graph.Add(dOffset + i);
			}
			return item;
		}

		private static TGraph CreateDurationGraph()
		{
			TGraph graph = new TGraph();
			graph.ShowAbsoluteTime = false;
			graph.SetScaleX(DateTime.Now, 60);
			return graph;
		}

		[Fact]
		public void Paint_DrawsEachAxisCurveAndCurvesOnTheScaleUseScaleNames()
		{
			TGraph graph = CreateDurationGraph();
			Color[] colors = { Color.FromArgb(200, 0, 0), Color.FromArgb(0, 150, 0), Color.FromArgb(0, 0, 200), Color.FromArgb(200, 0, 200) };
			for (int i = 0; i < 4; i++)
			{
				// each on its own axis from 0 to 60, 120, 180 and 240: four distinct lines
				TGraphItem item = AddCurve(graph, i + 1, colors[i], 0);
				item.Min = 0;
				item.Max = 60 * (i + 1);
			}
			TGraphItem onScale = AddCurve(graph, 5, Color.FromArgb(0, 200, 200), 30);
			// UseScale 1 draws this curve on curve 1's axis. Scale 7 names no curve, and the curve
			// that uses it is not drawn at all.
			onScale.UseScale = 1;
			onScale.MarkerType = MarkerType.FilledSquare;
			TGraphItem noScale = AddCurve(graph, 6, Color.FromArgb(120, 60, 0), 5);
			noScale.UseScale = 7;
			TGraphItem limits = AddCurve(graph, 7, Color.FromArgb(60, 60, 120), 5);
			limits.ShowLimits = true;
			limits.LowerLimit = 20;
			limits.UpperLimit = 50;

			using (new Host(graph, 600, 400))
			using (Bitmap bitmap = Host.Render(graph))
			{
				// The plot area leaves 70 pixels at each side, 30 at the top and 55 at the bottom.
				Rectangle plot = new Rectangle(70, 30, 600 - 140, 400 - 85);
				foreach (Color color in colors)
					Assert.True(Host.Count(bitmap, color, plot) > 50);
				Assert.True(Host.Count(bitmap, onScale.Color, plot) > 100);
				Assert.Equal(0, Host.Count(bitmap, noScale.Color));
				// the curve and its two limit lines across the plot
				Assert.True(Host.Count(bitmap, limits.Color, plot) >= 2 * 400);
				// legends sit below the plot in the curve's colour
				Assert.True(Host.Count(bitmap, colors[0], new Rectangle(0, 400 - 25, 600, 25)) >= 100);
			}
		}

		[Fact]
		public void Paint_ScalesTheDurationAndTheClockAxis()
		{
			TGraph graph = CreateDurationGraph();
			AddCurve(graph, 1, Color.Red, 0);
			using (new Host(graph, 600, 400))
			{
				graph.Refresh();
				// In duration mode the axis covers exactly the 60 minutes.
				Assert.Equal(0, graph.MinX);
				Assert.Equal(60, graph.MaxX);

				// a clock axis starts at the last full ten minutes before the start
				graph.SetScaleX(new DateTime(2026, 5, 4, 10, 3, 0), 60);
				graph.ShowAbsoluteTime = true;
				graph.Refresh();
				// From 10:03 the axis runs from -3 to 67: 70 minutes in 7 ticks of ten.
				Assert.Equal(-3, graph.MinX, 6);
				Assert.Equal(7, graph.TicksX);
				Assert.Equal(67, graph.MaxX, 6);
			}
		}

		[Fact]
		public void New_LabelsItsClockAxisInHours()
		{
			TGraph graph = new TGraph();
			Assert.True(graph.ShowAbsoluteTime);
			Assert.Equal("h", graph.UnitX);
		}

		[Fact]
		public void Settings_ReadBackGiveThePreferredValues()
		{
			TGraph graph = new TGraph();
			TGraphItem first = AddCurve(graph, 1, Color.FromArgb(255, 10, 20, 30), 0);
			first.Min = -5;
			first.Max = 15;
			TGraphItem second = AddCurve(graph, 6, Color.Red, 0);
			second.UseScale = 2;
			graph.LineWidth = 3;
			graph.ShowAbsoluteTime = false;
			// Settings holds, for each curve, its number, legend, unit, min, max, colour and
			// scale, plus the line width and time mode.
			string strSettings = graph.Settings;

			TGraph other = new TGraph();
			other.Settings = strSettings;

			Assert.Equal(1, other.GetPreferedCurve(1));
			Assert.Equal("Curve 1", other.GetPreferedLegend(1));
			Assert.Equal("u1", other.GetPreferedUnit(1));
			Assert.Equal(-5, other.GetPreferedMin(1));
			Assert.Equal(15, other.GetPreferedMax(1));
			Assert.Equal(Color.FromArgb(255, 10, 20, 30), other.GetPreferedColor(1));
			Assert.Equal(6, other.GetPreferedCurve(2));
			Assert.Equal(2, other.GetPreferedScale(2));
			Assert.True(double.IsNaN(other.GetPreferedMin(2)));
			Assert.Equal(3, other.LineWidth);
			Assert.False(other.ShowAbsoluteTime);

			// Empty settings restore the defaults. Slot 2 prefers curve 2 with no legend, no
			// limits and scale -1. Slot 1 is green, and slot 5 has no curve (0).
			other.Settings = string.Empty;
			Assert.Equal(2, other.GetPreferedCurve(2));
			Assert.Equal(string.Empty, other.GetPreferedLegend(2));
			Assert.True(double.IsNaN(other.GetPreferedMax(2)));
			Assert.Equal(-1, other.GetPreferedScale(2));
			Assert.Equal(Color.Green, other.GetPreferedColor(1));
			Assert.Equal(0, other.GetPreferedCurve(5));
		}

		[Fact]
		public void GetBitmap_RendersInColourOrInBlackAndWhite()
		{
			TGraph graph = CreateDurationGraph();
			TGraphItem item = AddCurve(graph, 1, Color.FromArgb(0, 0, 220), 0);
			item.MarkerType = MarkerType.FilledCircle;

			using (Bitmap colour = graph.GetBitmap(true))
			using (Bitmap blackWhite = graph.GetBitmap(false))
			{
				// The bitmap is always 1800 by 1200, whatever the control's size. Black and white
				// draws the curve in black instead of its colour.
				Assert.Equal(new Size(1800, 1200), colour.Size);
				Assert.True(Host.Count(colour, item.Color) > 1000);
				Assert.Equal(0, Host.Count(blackWhite, item.Color));
				Assert.True(Host.Count(blackWhite, Color.Black, new Rectangle(210, 90, 1380, 950)) > 1000);
			}

			// points that are no doubles make the rendering fail
			item.Graph[0] = 1;
			// A failed rendering returns null rather than throwing.
			Assert.Null(graph.GetBitmap(true));
		}

		[Fact]
		public void Mouse_DragZoomsInAndRightClickZoomsOutAndSwitchesTheAxis()
		{
			TGraph graph = CreateDurationGraph();
			TGraphItem item = AddCurve(graph, 1, Color.Red, 0);
			AddCurve(graph, 3, Color.Blue, 0);
			using (new Host(graph, 600, 400))
			{
				graph.Refresh();
				double dMin = item.Min;
				double dMax = item.Max;

				// both axes are on the left, so the plot spans 12 ticks of 42 pixels: drag over 15.2 to 30.4 min
				Input.Mouse(graph, "down", MouseButtons.Left, 198, 100);
				Input.Mouse(graph, "move", MouseButtons.Left, 325, 250);
				Input.Mouse(graph, "up", MouseButtons.Left, 325, 250);
				ToolStripItem zoomIn = graph.ContextMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == "Zoom in");
				zoomIn.PerformClick();
				graph.ContextMenuStrip.Close();
				graph.Refresh();

				Assert.True(graph.IsZoomed);
				// the axis reaches the rounded-up end of the selection
				Assert.Equal(14, graph.MinX);
				Assert.Equal(32, graph.MaxX);
				// Zooming in also narrows the curve's own y range.
				Assert.True(item.Min > dMin && item.Max < dMax);

				// When zoomed, the menu offers Zoom out, the two time modes (the current one
				// checked and disabled) and Crosshair. Item 0 zooms out and restores the y range;
				// item 3 switches to clock time.
				Input.Mouse(graph, "up", MouseButtons.Right, 300, 250);
				string[] texts = graph.ContextMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray();
				Assert.Equal(new[] { "Zoom out", "", "Duration", "Clock", "", "Crosshair" }, texts);
				ToolStripMenuItem duration = (ToolStripMenuItem)graph.ContextMenuStrip.Items[2];
				Assert.True(duration.Checked);
				Assert.False(duration.Enabled);
				graph.ContextMenuStrip.Items[0].PerformClick();
				graph.ContextMenuStrip.Items[3].PerformClick();
				graph.ContextMenuStrip.Close();

				Assert.False(graph.IsZoomed);
				Assert.Equal(dMin, item.Min);
				Assert.True(graph.ShowAbsoluteTime);
			}
		}

		[Fact]
		public void Mouse_CrosshairShowsTheNearestPoint()
		{
			TGraph graph = CreateDurationGraph();
			AddCurve(graph, 1, Color.Red, 0);
			using (new Host(graph, 600, 400))
			{
				graph.Refresh();
				Input.Mouse(graph, "up", MouseButtons.Right, 300, 250);
				// The last menu item, Crosshair, turns on crosshair mode.
				graph.ContextMenuStrip.Items.Cast<ToolStripItem>().Last().PerformClick();
				graph.ContextMenuStrip.Close();
				Assert.True(graph.CrossHairMode);

				// the point at 20 min lies at x 70 + 504 / 3, the nearest to the cursor
				Input.Mouse(graph, "move", MouseButtons.None, 225, 200);

				// The tip is read through reflection from the private m_toolTip field. It names
				// the curve, gives x in minutes and gives y with its unit.
				ToolTip toolTip = (ToolTip)typeof(TGraph).GetField("m_toolTip", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(graph);
				string strTip = toolTip.GetToolTip(graph);
				Assert.Contains("Curve 1", strTip);
				Assert.Contains("20:00 min", strTip);
				Assert.EndsWith("20 u1", strTip);
			}
		}
	}
}
