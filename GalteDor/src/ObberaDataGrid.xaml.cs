/*
 * Extends the Infragistics data grid so that its columns are rebuilt from a bindable list of
 * header strings and then follow that list's change notifications. Setting Headers creates a
 * HeadersChangeHandler for the grid and stores it in a static weak table keyed by the grid. The
 * handler builds a fresh FieldLayout, replaces the grid's layouts with it, and then adds, removes
 * or moves fields as the collection changes. Each column is an unbound field bound by an indexer
 * path, so records are read by position. The constructor also swaps in custom summary calculators,
 * sends adorning-editor requests to an optional CellEditorProvider, and passes the field layouts
 * to any data context that can inspect them.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Infragistics.Windows.DataPresenter;

using GalteDor.Controls;

namespace GalteDor
{
    public partial class ObberaDataGrid : XamDataGrid
    {
        /// <summary>
        /// Holds the one live handler per grid, so that a later Headers value can detach the
        /// earlier handler from its collection before a new one is built. The table keeps neither
        /// the grid nor its handler alive once the grid is gone.
        /// </summary>
        private static readonly ConditionalWeakTable<DependencyObject, HeadersChangeHandler> _headerHandlers =
            new ConditionalWeakTable<DependencyObject, HeadersChangeHandler>();

        /// <summary>
        /// Registered under the name Headers to match the CLR wrapper, and given no default value,
        /// so the callback first runs when a collection is assigned.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Headers", typeof(ObservableCollection<string>), typeof(ObberaDataGrid),
                                        new UIPropertyMetadata(SetHeadersCallback));

        public static readonly DependencyProperty CellEditorProviderProperty =
            DependencyProperty.Register("CellEditorProvider", typeof(ICellEditorProvider), typeof(ObberaDataGrid));

        public ObberaDataGrid()
        {
            // The built-in maximum and minimum calculators are unregistered before the four custom
            // calculators below are registered, so these classes supply the grid's summaries.
            SummaryCalculator.UnRegister(SummaryCalculator.Maximum);
            SummaryCalculator.UnRegister(SummaryCalculator.Minimum);

            SummaryCalculator.Register(new MinimumCalculator());
            SummaryCalculator.Register(new AverageCalculator());
            SummaryCalculator.Register(new MaximumCalculator());
            SummaryCalculator.Register(new StdDevCalculator());
            InitializeComponent();
            
            // Turns on adorning editors for this grid and routes their requests to
            // OnRequestAdorningEditor, which hands them to CellEditorProvider.
            XamDataGridBehavior.SetDisplayAdorningEditors(this, true);
            XamDataGridBehavior.AddRequestAdorningEditorHandler(this, OnRequestAdorningEditor);

            // Lets each record be resized on its own rather than all rows sharing one height.
            FieldLayoutSettings.DataRecordSizingMode = DataRecordSizingMode.IndividuallySizable;
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a data context that implements IInspectGridFields is given the grid's
            // FieldLayouts; any other value, including null, is ignored.
            var vm = e.NewValue as IInspectGridFields;
            if (vm != null)
                vm.Inspect(FieldLayouts);
        }

        /// <summary>
        /// The sender is the grid itself. With no provider set, AdorningEditor is left as it was.
        /// </summary>
        private static void OnRequestAdorningEditor(object sender, RequestAdorningEditorRoutedEventArgs e)
        {
            var grid = (ObberaDataGrid) sender;
            var editorProvider = grid.CellEditorProvider;
            if (editorProvider == null)
                return;

            e.AdorningEditor = editorProvider.RequestForEditor(e);
        }

        public ObservableCollection<string> Headers
        {
            get { return (ObservableCollection<string>) GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public ICellEditorProvider CellEditorProvider
        {
            get { return (ICellEditorProvider) GetValue(CellEditorProviderProperty); }
            set { SetValue(CellEditorProviderProperty, value); }
        }

        private static void SetHeadersCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Skips the rebuild when the same collection instance is assigned again. A first
            // assignment has a null old value and always proceeds.
            if (e.OldValue != null && e.OldValue.Equals(e.NewValue))
                return;

            // A null value, as from a binding source that clears it, gives a grid without columns.
            var columnNames = (ObservableCollection<string>) e.NewValue ?? new ObservableCollection<string>();
            var grid = (ObberaDataGrid) d;
            // An existing handler is disposed so it stops listening to the old collection, then a
            // new handler rebuilds the layout.
            HeadersChangeHandler oldHandler;
            if (_headerHandlers.TryGetValue(d, out oldHandler))
            {
                oldHandler.Dispose();
                _headerHandlers.Remove(d);
            }
            _headerHandlers.Add(d, new HeadersChangeHandler(columnNames, grid));
        }

        public void ShowLastRecord()
        {
            if (Records == null)
                return;

            // Scrolls only once there are more than three records; with three or fewer, nothing is
            // brought into view.
            if (Records.Count > 3)
                BringRecordIntoView(Records[Records.Count - 1]);
        }

        /// <summary>
        /// Owns one FieldLayout whose fields mirror the header collection by position, plus a cache
        /// that maps each label to the binding path it was first given.
        /// </summary>
        private class HeadersChangeHandler : IDisposable
        {
            private readonly ObservableCollection<string> _columnNames;
            private readonly FieldLayout _layout;
            private readonly Dictionary<string, string> _infoCache = new Dictionary<string, string>();

            public HeadersChangeHandler(ObservableCollection<string> columnNames, DataPresenterBase grid)
            {
                _columnNames = columnNames;
                _columnNames.CollectionChanged += OnCollectionChanged;

                _layout = new FieldLayout();
                for (int index = 0; index < columnNames.Count; index++)
                {
                    var h = columnNames[index];
                    var field = GetField(index, h);
                    _layout.Fields.Add(field);
                }

                // All of the grid's existing layouts are replaced, so only this handler's layout
                // is in use after a new Headers value.
                grid.FieldLayouts.Clear();
                grid.FieldLayouts.Add(_layout);
            }

            private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                switch (e.Action)
                {
                    // A Reset clears every field and the label cache without re-reading the
                    // collection, so columns come back only through later Add events.
                    case NotifyCollectionChangedAction.Reset:
                        _infoCache.Clear();
                        _layout.Fields.Clear();
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        // Removal matches by label, so every field whose label equals a removed
                        // header is dropped, duplicates included.
                        RemoveHeaders(e.OldItems.OfType<string>());
                        break;
                    case NotifyCollectionChangedAction.Add:
                        AddHeaders(e.NewItems.OfType<string>(), e.NewStartingIndex);
                        break;
                    case NotifyCollectionChangedAction.Move:
                        // Moves the field at the same indices, which relies on the field order
                        // matching the header order.
                        MoveHeader(e.OldStartingIndex, e.NewStartingIndex);
                        break;
                }
            }

            private void MoveHeader(int oldIndex, int newIndex)
            {
                _layout.Fields.Move(oldIndex, newIndex);
            }

            private void AddHeaders(IEnumerable<string> headers, int newStartingIndex)
            {
                // Headers added at index 2 become fields 2, 3 and so on, with those ids.
                foreach (var field in headers.Select(h => GetField(newStartingIndex, h)))
                {
                    if (newStartingIndex >= _layout.Fields.Count)
                        _layout.Fields.Add(field);
                    else
                        _layout.Fields.Insert(newStartingIndex, field);
                    newStartingIndex++;
                }
            }

            private void RemoveHeaders(IEnumerable<string> headers)
            {
                // ToList takes a snapshot first, because removing from Fields while enumerating it
                // would break the enumeration.
                var fieldsToBeRemoved = _layout.Fields.Where(f => headers.Contains(f.Label)).ToList();
                foreach (var f in fieldsToBeRemoved)
                    _layout.Fields.Remove(f);
            }

            public void Dispose()
            {
                // Unsubscribing stops a replaced handler from editing its layout any further.
                _columnNames.CollectionChanged -= OnCollectionChanged;
            }

            /// <summary>
            /// The binding path is an indexer path such as [3], built from the id the first time a
            /// label is seen and reused after that. For example, Volt first added at id 1 binds to
            /// [1]; if it is removed and later re-added at id 4, it still binds to [1] until a
            /// Reset clears the cache, while its Name uses the current id and becomes M4.
            /// </summary>
            private UnboundField GetField(int id, string label)
            {
                string fieldName;
                var seenLabelBefore = _infoCache.TryGetValue(label, out fieldName);
                fieldName = seenLabelBefore ? fieldName : string.Format("[{0}]", id);
                _infoCache[label] = fieldName;

                var unboundField = new UnboundField
                                       {
                                           FixedLocation = (id == 0 ? FixedFieldLocation.FixedToNearSide : FixedFieldLocation.Scrollable),
                                           Binding = new Binding(fieldName),
                                           Name = string.Format("M{0}", id),
                                           Label = label,
                                           Width = FieldLength.Auto,
                                       };

                // Column 0 is pinned to the near side and shows no summaries; every other column
                // scrolls and allows them.
                if (id == 0)
                {
                    unboundField.Settings.AllowSummaries = false;
                }
                else
                {
                    unboundField.Settings.AllowSummaries = true;
                }

                unboundField.Settings.AutoSizeOptions = FieldAutoSizeOptions.All;

                return unboundField;
            }
        }
    }
}
