// Stand-in for the Infragistics WPF data presenter (XamDataGrid), which is not served here.
// It keeps field layouts, fields, settings and the records made from its DataSource, and runs
// registered summary calculators over a field's values; it draws no grid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://infragistics.com/DataPresenter", "Infragistics.Windows.DataPresenter")]

namespace Infragistics.Windows.DataPresenter
{
    public enum FixedFieldLocation
    {
        Scrollable,
        FixedToNearSide,
        FixedToFarSide
    }

    [Flags]
    public enum FieldAutoSizeOptions
    {
        None = 0,
        Label = 1,
        DataCells = 2,
        Summaries = 4,
        All = Label | DataCells | Summaries
    }

    public enum DataRecordSizingMode
    {
        Default,
        Fixed,
        SizedToContentAndFixed,
        SizedToContentAndIndividuallySizable,
        IndividuallySizable
    }

    /// <summary>A field's width: Auto, or a number of pixels.</summary>
    public struct FieldLength
    {
        private readonly double m_value;

        public FieldLength(double value)
        {
            m_value = value;
        }

        public static FieldLength Auto
        {
            get { return new FieldLength(double.NaN); }
        }

        public bool IsAuto
        {
            get { return double.IsNaN(m_value); }
        }

        public double Value
        {
            get { return m_value; }
        }
    }

    public class FieldSettings
    {
        public bool? AllowSummaries { get; set; }

        public FieldAutoSizeOptions? AutoSizeOptions { get; set; }
    }

    public class FieldLayoutSettings
    {
        public DataRecordSizingMode DataRecordSizingMode { get; set; }
    }

    public class Field
    {
        private readonly FieldSettings m_settings = new FieldSettings();

        public string Name { get; set; }

        public object Label { get; set; }

        public FieldLength Width { get; set; }

        public FixedFieldLocation FixedLocation { get; set; }

        public FieldSettings Settings
        {
            get { return m_settings; }
        }

        /// <summary>The value this field shows for a data item.</summary>
        public virtual object GetValue(object dataItem)
        {
            PropertyInfo property = dataItem == null ? null : dataItem.GetType().GetProperty(Name);
            return property == null ? null : property.GetValue(dataItem, null);
        }
    }

    /// <summary>A field whose value comes from its Binding rather than from a property of the same name.</summary>
    public class UnboundField : Field
    {
        public BindingBase Binding { get; set; }

        public override object GetValue(object dataItem)
        {
            Binding binding = Binding as Binding;
            if (binding == null)
                return null;
            FrameworkElement reader = new FrameworkElement();
            reader.DataContext = dataItem;
            reader.SetBinding(FrameworkElement.TagProperty, new Binding(binding.Path.Path) { Mode = BindingMode.OneTime });
            return reader.Tag;
        }
    }

    public class FieldCollection : ObservableCollection<Field>
    {
    }

    public class FieldLayout
    {
        private readonly FieldCollection m_fields = new FieldCollection();

        public FieldCollection Fields
        {
            get { return m_fields; }
        }
    }

    public class FieldLayoutCollection : ObservableCollection<FieldLayout>
    {
    }

    public class Record
    {
        public Record(object dataItem)
        {
            DataItem = dataItem;
        }

        public object DataItem { get; private set; }
    }

    public class RecordCollection : ReadOnlyCollection<Record>
    {
        public RecordCollection(IList<Record> records)
            : base(records)
        {
        }
    }

    public class DataPresenterBase : Control
    {
        public static readonly DependencyProperty DataSourceProperty =
            DependencyProperty.Register("DataSource", typeof(IEnumerable), typeof(DataPresenterBase),
                new FrameworkPropertyMetadata(null, OnDataSourceChanged));

        private readonly FieldLayoutCollection m_fieldLayouts = new FieldLayoutCollection();
        private readonly FieldLayoutSettings m_fieldLayoutSettings = new FieldLayoutSettings();
        private RecordCollection m_records = new RecordCollection(new List<Record>());

        public IEnumerable DataSource
        {
            get { return (IEnumerable)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        public FieldLayoutCollection FieldLayouts
        {
            get { return m_fieldLayouts; }
        }

        public FieldLayoutSettings FieldLayoutSettings
        {
            get { return m_fieldLayoutSettings; }
        }

        public RecordCollection Records
        {
            get { return m_records; }
        }

        /// <summary>The record last brought into view.</summary>
        public Record RecordInView { get; private set; }

        /// <summary>
        /// This stub only stores the record in RecordInView and scrolls nothing, unlike the
        /// Infragistics grid, which scrolls so the record is shown. A record not among the current
        /// Records gives false.
        /// </summary>
        public bool BringRecordIntoView(Record record)
        {
            if (!m_records.Contains(record))
                return false;
            RecordInView = record;
            return true;
        }

        /// <summary>The summary of a field over all records, from the registered calculator of that name.</summary>
        public object CalculateSummary(Field field, string strCalculatorName)
        {
            SummaryCalculator calculator = SummaryCalculator.RegisteredCalculators.First(c => c.Name == strCalculatorName);
            SummaryResult result = new SummaryResult();
            calculator.BeginCalculation(result);
            foreach (Record record in m_records)
                calculator.Aggregate(field.GetValue(record.DataItem), result, record);
            return calculator.EndCalculation(result);
        }

        private static void OnDataSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DataPresenterBase presenter = (DataPresenterBase)d;
            IEnumerable items = (IEnumerable)e.NewValue ?? new object[0];
            presenter.m_records = new RecordCollection(items.Cast<object>().Select(item => new Record(item)).ToList());
        }
    }

    public class XamDataGrid : DataPresenterBase
    {
    }

    /// <summary>One run of a calculator over a field; the calculators here keep their running values themselves.</summary>
    public class SummaryResult
    {
    }

    /// <summary>
    /// Computes one summary of a field's values: BeginCalculation, Aggregate for each value,
    /// then EndCalculation gives the result. Registered calculators are those a grid offers.
    /// </summary>
    public abstract class SummaryCalculator
    {
        private static readonly List<SummaryCalculator> m_registered = new List<SummaryCalculator>();
        private static readonly SummaryCalculator m_maximum = new ExtremeCalculator("Maximum", 1);
        private static readonly SummaryCalculator m_minimum = new ExtremeCalculator("Minimum", -1);

        static SummaryCalculator()
        {
            m_registered.Add(m_minimum);
            m_registered.Add(m_maximum);
        }

        public static SummaryCalculator Maximum
        {
            get { return m_maximum; }
        }

        public static SummaryCalculator Minimum
        {
            get { return m_minimum; }
        }

        public static IEnumerable<SummaryCalculator> RegisteredCalculators
        {
            get { return m_registered.ToArray(); }
        }

        /// <summary>Registers the calculator, in place of one registered under the same name.</summary>
        public static void Register(SummaryCalculator calculator)
        {
            m_registered.RemoveAll(c => c.Name == calculator.Name);
            m_registered.Add(calculator);
        }

        public static void UnRegister(SummaryCalculator calculator)
        {
            m_registered.Remove(calculator);
        }

        public abstract string Name { get; }

        public abstract string DisplayName { get; }

        public abstract string Description { get; }

        public abstract bool CanProcessDataType(Type dataType);

        public abstract void BeginCalculation(SummaryResult summaryResult);

        public abstract void Aggregate(object dataValue, SummaryResult summaryResult, Record record);

        public abstract object EndCalculation(SummaryResult summaryResult);

        private class ExtremeCalculator : SummaryCalculator
        {
            private readonly string m_strName;
            private readonly int m_iSign;
            private IComparable m_extreme;

            public ExtremeCalculator(string strName, int iSign)
            {
                m_strName = strName;
                m_iSign = iSign;
            }

            public override string Name
            {
                get { return m_strName; }
            }

            public override string DisplayName
            {
                get { return m_strName; }
            }

            public override string Description
            {
                get { return m_strName + " of the values"; }
            }

            public override bool CanProcessDataType(Type dataType)
            {
                return typeof(IComparable).IsAssignableFrom(dataType);
            }

            public override void BeginCalculation(SummaryResult summaryResult)
            {
                m_extreme = null;
            }

            public override void Aggregate(object dataValue, SummaryResult summaryResult, Record record)
            {
                IComparable value = dataValue as IComparable;
                if (value != null && (m_extreme == null || Math.Sign(value.CompareTo(m_extreme)) == m_iSign))
                    m_extreme = value;
            }

            public override object EndCalculation(SummaryResult summaryResult)
            {
                return m_extreme;
            }
        }
    }
}
