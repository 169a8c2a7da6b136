/*
 * Holds the data series of a line chart and draws them onto the chart canvas. AddLines walks the
 * series in order, names any unnamed ones, converts each point in place with the ChartStyle,
 * places a symbol at each converted point and then adds the series line to cs.ChartCanvas.
 */
using System.Collections.Generic;

namespace GalteDor.Controls.LineChart
{ 
    public class DataCollection
    {
        public DataCollection()
        {
            this.DataList = new List<DataSeries>();
        }
        public List<DataSeries> DataList { get; set; }

        /// <summary>
        /// counter follows the list position, so a third series that still has the default name
        /// becomes Series2; points are overwritten with their normalized values, so afterwards they
        /// hold canvas coordinates.
        /// </summary>
        public void AddLines(ChartStyle cs)
        {
            var counter = 0;
            foreach (var s in this.DataList)
            {
                if (s.SeriesName == "default name")
                {
                    s.SeriesName = "Series" + counter.ToString();
                }

                s.AddLinePattern();

                for (int i = 0; i < s.LineSeries.Points.Count; i++)
                {
                    s.LineSeries.Points[i] = cs.NormalizePoint(s.LineSeries.Points[i]);
                    s.Symbols.AddSymbol(cs.ChartCanvas, s.LineSeries.Points[i]);
                }

                cs.ChartCanvas.Children.Add(s.LineSeries);
                counter++;
            }
        }
    }
}
