/*
 * Describes and draws the marker placed at each point of a series. The defaults are no marker, a
 * size of 8, a black border of thickness 1 and a white fill. Each AddSymbol call builds a new
 * shape of the chosen kind, styles it and adds it to the canvas centred on the given point, so
 * every call with a marker type adds one child to the canvas.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace GalteDor.Controls.LineChart
{
    /// <summary>
    /// The marker drawn at each point of a series
    /// </summary>
    public class Symbols
    {
        public enum SymbolTypeEnum
        {
            None,
            Circle,
            Box,
            Diamond,
            Triangle,
            Cross
        }

        public Symbols()
        {
            SymbolType = SymbolTypeEnum.None;
            SymbolSize = 8;
            BorderColor = Brushes.Black;
            FillColor = Brushes.White;
            BorderThickness = 1;
        }

        public SymbolTypeEnum SymbolType { get; set; }

        public double SymbolSize { get; set; }

        public Brush BorderColor { get; set; }

        public Brush FillColor { get; set; }

        public double BorderThickness { get; set; }

        /// <summary>
        /// Draws the marker centred on the point of the canvas
        /// </summary>
        public void AddSymbol(Canvas canvas, Point pt)
        {
            // Half the size is the offset that centres the marker: size 8 at (100, 50) puts its
            // top left corner at (96, 46).
            double half = SymbolSize / 2;
            Shape shape;
            switch (SymbolType)
            {
                case SymbolTypeEnum.Circle:
                    shape = new Ellipse { Width = SymbolSize, Height = SymbolSize };
                    break;
                case SymbolTypeEnum.Box:
                    shape = new Rectangle { Width = SymbolSize, Height = SymbolSize };
                    break;
                case SymbolTypeEnum.Diamond:
                    // The four corners of the diamond are the midpoints of the edges of the
                    // SymbolSize square.
                    shape = new Polygon { Points = new PointCollection { new Point(half, 0), new Point(SymbolSize, half), new Point(half, SymbolSize), new Point(0, half) } };
                    break;
                case SymbolTypeEnum.Triangle:
                    shape = new Polygon { Points = new PointCollection { new Point(half, 0), new Point(SymbolSize, SymbolSize), new Point(0, SymbolSize) } };
                    break;
                case SymbolTypeEnum.Cross:
                    // The invariant culture keeps a size such as 8.5 written with a dot, which
                    // Geometry.Parse needs. The path is the two diagonals of the square and has no
                    // area to fill.
                    shape = new Path { Data = Geometry.Parse(string.Format(System.Globalization.CultureInfo.InvariantCulture, "M0,0 L{0},{0} M0,{0} L{0},0", SymbolSize)) };
                    break;
                default:
                    // None, and any other value, adds nothing to the canvas.
                    return;
            }
            shape.Stroke = BorderColor;
            shape.StrokeThickness = BorderThickness;
            shape.Fill = FillColor;
            Canvas.SetLeft(shape, pt.X - half);
            Canvas.SetTop(shape, pt.Y - half);
            canvas.Children.Add(shape);
        }
    }
}
