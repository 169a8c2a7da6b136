/*
 * Supplies Infragistics grid summaries for minimum, maximum, mean and sample standard deviation.
 * The base class collects the values: BeginCalculation clears its list, Aggregate adds each value
 * that parses as a double in the current culture, and EndCalculation passes the list to the
 * subclass's Summarize, or returns null when nothing parsed. Subclasses give only their names and
 * Summarize. The list is an instance field, so one calculator object holds one calculation at a
 * time.
 */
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
        private readonly string m_strName;
        private readonly string m_strDisplayName;
        private readonly string m_strDescription;

        protected NumericSummaryCalculator(string strName, string strDisplayName, string strDescription)
        {
            m_strName = strName;
            m_strDisplayName = strDisplayName;
            m_strDescription = strDescription;
        }

        public override string Name
        {
            get { return m_strName; }
        }

        public override string DisplayName
        {
            get { return m_strDisplayName; }
        }

        public override string Description
        {
            get { return m_strDescription; }
        }

        /// <summary>
        /// Numbers, and text or other values that may hold one; not flags or dates
        /// </summary>
        public override bool CanProcessDataType(Type dataType)
        {
            // Strings pass this check; whether they hold a number is decided when Aggregate parses
            // them.
            return dataType != typeof(bool) && dataType != typeof(DateTime);
        }

        public override void BeginCalculation(SummaryResult summaryResult)
        {
            m_values.Clear();
        }

        public override void Aggregate(object dataValue, SummaryResult summaryResult, Record record)
        {
            double value;
            // Null cells, and bool or DateTime values, are skipped without adding anything.
            if (dataValue == null || !CanProcessDataType(dataValue.GetType()))
                return;
            // NumberStyles.Any also accepts currency symbols, group separators and parentheses, so
            // "$1,234.50" in en-US parses to 1234.5; text that does not parse is left out.
            if (double.TryParse(Convert.ToString(dataValue, CultureInfo.CurrentCulture), NumberStyles.Any, CultureInfo.CurrentCulture, out value))
                m_values.Add(value);
        }

        /// <summary>
        /// The summary, or null for a column without numbers
        /// </summary>
        public override object EndCalculation(SummaryResult summaryResult)
        {
            // The null result also keeps Min, Max and Average from being called on an empty list,
            // where they would throw.
            if (m_values.Count == 0)
                return null;
            return Summarize(m_values);
        }

        protected abstract double Summarize(List<double> values);
    }

    public class MinimumCalculator : NumericSummaryCalculator
    {
        public MinimumCalculator()
            : base("Minimum", "Minimum", "The smallest number of the column")
        {
        }

        protected override double Summarize(List<double> values)
        {
            return values.Min();
        }
    }

    public class MaximumCalculator : NumericSummaryCalculator
    {
        public MaximumCalculator()
            : base("Maximum", "Maximum", "The largest number of the column")
        {
        }

        protected override double Summarize(List<double> values)
        {
            return values.Max();
        }
    }

    public class AverageCalculator : NumericSummaryCalculator
    {
        public AverageCalculator()
            : base("Average", "Average", "The mean of the column's numbers")
        {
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
        public StdDevCalculator()
            : base("StdDev", "Standard deviation", "The sample standard deviation of the column's numbers")
        {
        }

        protected override double Summarize(List<double> values)
        {
            // A single value has no spread to measure, so it gives 0 and avoids dividing by zero.
            if (values.Count < 2)
                return 0;
            double mean = values.Average();
            // Divides by n - 1: for 2, 4 and 6 the mean is 4, the squared deviations add up to 8,
            // 8 / 2 = 4, and the root is 2.
            return Math.Sqrt(values.Sum(v => (v - mean) * (v - mean)) / (values.Count - 1));
        }
    }
}
