/*
 * Holds the settings of one chart line together with the Polyline that draws it and the Symbols
 * for its points. The constructor gives a black, solid line of thickness 1. AddLinePattern copies
 * colour, thickness and pattern onto LineSeries at the time of the call, so it is called after
 * those properties are set; later changes do not reach the Polyline until it is called again.
 */
using System.Windows.Media;
using System.Windows.Shapes;

namespace GalteDor.Controls.LineChart
{
    /// <summary>
    /// One line of a chart: its points, how the line is drawn and the symbols at its points
    /// </summary>
    public class DataSeries
    {
        public enum LinePatternEnum
        {
            Solid = 1,
            Dash = 2,
            Dot = 3,
            DashDot = 4,
            None = 5
        }

        public DataSeries()
        {
            LineSeries = new Polyline();
            Symbols = new Symbols();
            SeriesName = "default name";
            LineColor = Brushes.Black;
            LineThickness = 1;
            LinePattern = LinePatternEnum.Solid;
        }

        public Polyline LineSeries { get; set; }

        public Symbols Symbols { get; set; }

        public string SeriesName { get; set; }

        public Brush LineColor { get; set; }

        public double LineThickness { get; set; }

        public LinePatternEnum LinePattern { get; set; }

        /// <summary>
        /// Gives LineSeries the colour, thickness and pattern of the series
        /// </summary>
        public void AddLinePattern()
        {
            LineSeries.Stroke = LineColor;
            LineSeries.StrokeThickness = LineThickness;
            // Solid matches no case, so no dash array is set for it.
            switch (LinePattern)
            {
                case LinePatternEnum.Dash:
                    // WPF reads dash and gap lengths as multiples of StrokeThickness, so with a
                    // thickness of 2 this draws 8 units and leaves 6 units blank.
                    LineSeries.StrokeDashArray = new DoubleCollection(new double[] { 4, 3 });
                    break;
                case LinePatternEnum.Dot:
                    LineSeries.StrokeDashArray = new DoubleCollection(new double[] { 1, 2 });
                    break;
                case LinePatternEnum.DashDot:
                    LineSeries.StrokeDashArray = new DoubleCollection(new double[] { 4, 2, 1, 2 });
                    break;
                case LinePatternEnum.None:
                    // The Polyline keeps its points and only its stroke becomes invisible; the
                    // symbols at the points are drawn by Symbols and are not affected.
                    LineSeries.Stroke = Brushes.Transparent;
                    break;
            }
        }
    }
}
