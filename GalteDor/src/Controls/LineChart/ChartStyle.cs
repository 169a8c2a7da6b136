using System.Windows;
using System.Windows.Controls;

namespace GalteDor.Controls.LineChart
{
    /// <summary>
    /// The data ranges of a chart and the canvas they are drawn on
    /// </summary>
    public class ChartStyle
    {
        public ChartStyle()
        {
            Xmin = 0;
            Xmax = 1;
            Ymin = 0;
            Ymax = 1;
        }

        public double Xmin { get; set; }

        public double Xmax { get; set; }

        public double Ymin { get; set; }

        public double Ymax { get; set; }

        public Canvas ChartCanvas { get; set; }

        /// <summary>
        /// Maps a data point onto ChartCanvas: Xmin to its left, Ymin to its bottom edge
        /// </summary>
        public Point NormalizePoint(Point pt)
        {
            Point result = new Point();
            result.X = (pt.X - Xmin) * ChartCanvas.Width / (Xmax - Xmin);
            result.Y = ChartCanvas.Height - (pt.Y - Ymin) * ChartCanvas.Height / (Ymax - Ymin);
            return result;
        }
    }
}
