/*
 * Lays out a line chart's frame on two canvases. It sizes and offsets ChartCanvas inside
 * TextCanvas from measured label widths, then draws a border, optional patterned grid lines and
 * tick marks on ChartCanvas, and places numeric tick labels on TextCanvas. Data values become
 * canvas points through NormalizePoint, using the Xmin, Xmax, Ymin and Ymax inherited from
 * ChartStyle. AddCartStyle needs TextCanvas sized and the ranges set before it runs, and it also
 * fills the given title and axis label text blocks. AddLinePattern styles whichever Line the
 * shared gridLine field holds.
 */
using System;
using System.Windows.Shapes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GalteDor.Controls.LineChart

{
    public class ChartStyleGridLines : ChartStyle
    {
        #region Properties
        public string XLabel { get; set; }

        public string YLabel { get; set; }

        public string Title { get; set; }

        public Canvas TextCanvas { get; set; }

        public bool IsXGrid { get; set; }

        public bool IsYGrid { get; set; }

        public Brush GridLineColor { get; set; }

        public double XTick { get; set; }

        public double YTick { get; set; }

        /// <summary>
        /// The constructor does not set this, so it starts at 0, which matches no member and gives
        /// solid lines.
        /// </summary>
        public GridLinePatternEnum GridLinePattern { get; set; }



       
        #endregion
        public enum GridLinePatternEnum
        {
            Solid = 1,
            Dash = 2,
            Dot = 3,
            DashDot = 4

        }

        /// <summary>
        /// These are only starting values: AddCartStyle replaces leftOffset and rightOffset from
        /// measured text, while bottomOffset stays at 15.
        /// </summary>
        private double leftOffset = 20;    // Left offset for the chartcanvas 
        private double rightOffset = 10;
        private double bottomOffset = 15; // Bottom offset for the chartcanvas        
        /// <summary>
        /// This field is shared with AddLinePattern, so each new grid line must be stored here
        /// before that method is called.
        /// </summary>
        Line gridLine = new Line();


        #region Constructor and AddCartStyle

        public ChartStyleGridLines()
        {
            this.YTick = 10;
            this.XTick = .5;
            this.GridLineColor = Brushes.Gray;
            this.IsYGrid = true;
            this.IsXGrid = true;
            this.Title = "Title";
            this.XLabel = "X Label";
            this.YLabel = "Y Label";
        }





        /// <summary>
        /// XTick and YTick must be positive, otherwise these loops never end. Each call only adds
        /// children to both canvases and never removes earlier ones.
        /// </summary>
        public void AddCartStyle(TextBlock tbTitel, TextBlock tbXLabel, TextBlock tbYLabel)
        {
            Point p = new Point();
            Line axisMarker = new Line();
            double maxWidth = 0;
            TextBlock txTemp = new TextBlock();
            txTemp.Text = Xmax.ToString();
            // Measuring with unbounded space gives the text's natural size before it takes part in
            // any layout. Half the Xmax label width becomes the right margin so that label,
            // centred on its tick, is not cut off; a 20-wide label gives rightOffset 12.
            txTemp.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Size textSize = txTemp.DesiredSize;
            rightOffset = (textSize.Width / 2) + 2;

            // The widest Y label sets the left margin of ChartCanvas.
            for (double i = Ymin; i <= Ymax; i += YTick)
            {
                p = NormalizePoint(new Point(Xmin, i));

                #region measure max width
                txTemp = new TextBlock();
                txTemp.Text = i.ToString();
                txTemp.TextAlignment = TextAlignment.Right;
                txTemp.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                textSize = txTemp.DesiredSize;

                if (maxWidth < textSize.Width)
                {
                    maxWidth = textSize.Width;
                }
                // The widest label measured so far plus 20 becomes the left margin. A 30-wide
                // label gives 50, and a 400-wide TextCanvas with rightOffset 12 then gives a
                // ChartCanvas width of 338. Math.Abs turns a negative difference into a positive
                // size.
                leftOffset = maxWidth + 20;

                Canvas.SetLeft(ChartCanvas, leftOffset);
                Canvas.SetBottom(ChartCanvas, bottomOffset);
                ChartCanvas.Width = Math.Abs(TextCanvas.Width - leftOffset - rightOffset);
                // Half a label height is taken off so the label at the top tick still fits inside
                // TextCanvas.
                ChartCanvas.Height = Math.Abs(TextCanvas.Height - bottomOffset - (textSize.Height / 2));

                #endregion
            }

                #region BorderRectangle
                Rectangle rec = new Rectangle();
                rec.Stroke = Brushes.Black;
                rec.Width = ChartCanvas.Width;
                rec.Height = ChartCanvas.Height;
                ChartCanvas.Children.Add(rec);

                #endregion



                //Vertical lines
                if (IsYGrid)
                {
                    // IsYGrid controls the vertical lines, drawn only strictly inside the X range.
                    // Xmin 0, Xmax 2 and XTick 0.5 give lines at 0.5, 1 and 1.5.
                    for (double j = Xmin + XTick; j < Xmax; j += XTick)
                    {
                        gridLine = new Line();
                        AddLinePattern();

                        gridLine.X1 = NormalizePoint(new Point(j, Ymin)).X;
                        gridLine.Y1 = NormalizePoint(new Point(j, Ymin)).Y;
                        gridLine.X2 = NormalizePoint(new Point(j, Ymax)).X;
                        gridLine.Y2 = NormalizePoint(new Point(j, Ymax)).Y;
                        ChartCanvas.Children.Add(gridLine);
                    }
                }


                //Horizontal lines
                if (IsXGrid)
                {
                    // IsXGrid controls the horizontal lines, which likewise skip Ymin and Ymax.
                    for (double i = Ymin + YTick; i < Ymax; i += YTick)
                    {
                        gridLine = new Line();
                        AddLinePattern();



                        gridLine.X1 = NormalizePoint(new Point(Xmin, i)).X;
                        gridLine.Y1 = NormalizePoint(new Point(Xmin, i)).Y;
                        gridLine.X2 = NormalizePoint(new Point(Xmax, i)).X;
                        gridLine.Y2 = NormalizePoint(new Point(Xmax, i)).Y;
                        ChartCanvas.Children.Add(gridLine);

                    }
                }

                #region Add Offset Lines and Labels

                // The X ticks include both ends of the range. Each mark rises 5 units from its
                // point, because canvas Y grows downward.
                for (double j = Xmin; j <= Xmax; j += XTick)
                {
                    p = NormalizePoint(new Point(j, Ymin));
                    axisMarker = new Line();
                    axisMarker.Stroke = Brushes.Black;
                    axisMarker.X1 = p.X;
                    axisMarker.Y1 = p.Y;
                    axisMarker.X2 = p.X;
                    axisMarker.Y2 = p.Y - 5;
                    ChartCanvas.Children.Add(axisMarker);

                    txTemp = new TextBlock();
                    txTemp.Text = j.ToString();
                    txTemp.TextAlignment = TextAlignment.Right;
                    txTemp.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                    textSize = txTemp.DesiredSize;

                    TextCanvas.Children.Add(txTemp);

                    // ChartCanvas sits leftOffset units into TextCanvas, so adding leftOffset
                    // moves the point into TextCanvas coordinates, and subtracting half the width
                    // centres the label under its mark.
                    Canvas.SetLeft(txTemp, leftOffset + p.X - (textSize.Width / 2));
                    Canvas.SetTop(txTemp, p.Y + 2 + (textSize.Height / 2));
                }


                //y values/lines
                for (double i = Ymin; i <= Ymax; i += YTick)
                {
                    p = NormalizePoint(new Point(Xmin, i));
                    axisMarker = new Line();
                    axisMarker.Stroke = Brushes.Gray;
                    axisMarker.X1 = p.X;
                    axisMarker.Y1 = p.Y;
                    axisMarker.X2 = p.X + 5;
                    axisMarker.Y2 = p.Y;
                    ChartCanvas.Children.Add(axisMarker);

                    txTemp = new TextBlock();
                    txTemp.Text = i.ToString();
                    txTemp.TextAlignment = TextAlignment.Right;
                    txTemp.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                    textSize = txTemp.DesiredSize;

                    TextCanvas.Children.Add(txTemp);



                    // Anchoring by the right edge lines up labels of different widths: each ends
                    // ChartCanvas.Width + 12 from the right edge of TextCanvas.
                    Canvas.SetRight(txTemp, ChartCanvas.Width + 12);
                    Canvas.SetTop(txTemp, p.Y);
                }
                #endregion


                tbTitel.Text = Title;

                tbXLabel.Text = XLabel;
                tbYLabel.Text = YLabel;

                // The X label and title get the same left indent as ChartCanvas, so they start
                // where the plot area starts.
                tbXLabel.Margin = new Thickness(leftOffset + 2, 2, 2, 2);
                tbTitel.Margin = new Thickness(leftOffset + 2, 2, 2, 2);



        }

        #endregion


        #region AddLinePattern
        /// <summary>
        /// Solid, or any value without a case, leaves a continuous stroke. Dash arrays count in
        /// multiples of the stroke thickness, so at thickness 1 Dash draws 4 units on and 3 off.
        /// </summary>
        public void AddLinePattern()
        {
            gridLine.Stroke = GridLineColor;
            gridLine.StrokeThickness = 1;
            switch (GridLinePattern)
            {

                case GridLinePatternEnum.Dash:
                    gridLine.StrokeDashArray = new DoubleCollection(new double[] { 4, 3 });
                    break;
                case GridLinePatternEnum.Dot:
                    gridLine.StrokeDashArray = new DoubleCollection(new double[] { 1, 2 });
                    break;
                case GridLinePatternEnum.DashDot:
                    gridLine.StrokeDashArray = new DoubleCollection(new double[] { 4, 2, 1, 2 });
                    break;
                default:
                    break;
            }
        }
        #endregion






    }
}
