using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Infragistics.Windows.DataPresenter;

namespace GalteDor.Controls
{
    /// <summary>
    /// Gathers the numeric values of a column; what is not a number is left out
    /// </summary>
    public abstract class NumericSummaryCalculator : SummaryCalculator
    {
        private readonly List<double> m_values = new List<double>();

        public override void BeginCalculation()
        {
            m_values.Clear();
        }

        public override void Aggregate(object dataValue)
        {
            double value;
            if (dataValue == null || dataValue is bool || dataValue is DateTime)
                return;
            if (double.TryParse(Convert.ToString(dataValue, CultureInfo.CurrentCulture), NumberStyles.Any, CultureInfo.CurrentCulture, out value))
                m_values.Add(value);
        }

        /// <summary>
        /// The summary, or null for a column without numbers
        /// </summary>
        public override object EndCalculation()
        {
            if (m_values.Count == 0)
                return null;
            return Summarize(m_values);
        }

        protected abstract double Summarize(List<double> values);
    }

    public class MinimumCalculator : NumericSummaryCalculator
    {
        public override string Name
        {
            get { return "Minimum"; }
        }

        protected override double Summarize(List<double> values)
        {
            return values.Min();
        }
    }

    public class MaximumCalculator : NumericSummaryCalculator
    {
        public override string Name
        {
            get { return "Maximum"; }
        }

        protected override double Summarize(List<double> values)
        {
            return values.Max();
        }
    }

    public class AverageCalculator : NumericSummaryCalculator
    {
        public override string Name
        {
            get { return "Average"; }
        }

        protected override double Summarize(List<double> values)
        {
            return values.Average();
        }
    }

    /// <summary>
    /// Sample standard deviation; 0 for a single value
    /// </summary>
    public class StdDevCalculator : NumericSummaryCalculator
    {
        public override string Name
        {
            get { return "StdDev"; }
        }

        protected override double Summarize(List<double> values)
        {
            if (values.Count < 2)
                return 0;
            double mean = values.Average();
            return Math.Sqrt(values.Sum(v => (v - mean) * (v - mean)) / (values.Count - 1));
        }
    }
}
