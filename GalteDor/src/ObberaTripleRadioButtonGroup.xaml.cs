/*
 * A three-option selector built from the Left, Middle and Right buttons declared in the markup.
 * The chosen position is kept as 0, 1 or 2 in the CheckedIndex dependency property. A shared
 * handler turns button check changes into that index, stores it and raises a bubbling
 * CheckedIndexChanged routed event carrying the previous and new index. The button labels come
 * from the first three entries of RadioButtonLabels.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalteDor
{
    /// <summary>
    /// Interaction logic for ObberaTripleRadioButtonGroup.xaml
    /// </summary>
    public partial class ObberaTripleRadioButtonGroup : UserControl
    {
        public ObberaTripleRadioButtonGroup()
        {
            InitializeComponent();
            // Left is checked before the handlers are attached, so starting on index 0 raises no
            // CheckedIndexChanged event, and lastCheckedIndex is set to match it.
            LeftRadioButton.IsChecked = true;
            lastCheckedIndex = 0;
            // Only Left and Right are hooked, for both Checked and Unchecked, so a single switch
            // between them can run the handler twice.
            LeftRadioButton.Checked += RadioButton_Checked_Changed;
            RightRadioButton.Checked += RadioButton_Checked_Changed;
            LeftRadioButton.Unchecked += RadioButton_Checked_Changed;
            RightRadioButton.Unchecked += RadioButton_Checked_Changed;
        }

        /// <summary>
        /// The event is backed by CheckedIndexChangedEvent, so handlers can also be attached on an
        /// ancestor element as the event bubbles up.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<int> CheckedIndexChanged
        {
            add { AddHandler(CheckedIndexChangedEvent, value); }
            remove { RemoveHandler(CheckedIndexChangedEvent, value); }
        }

        public int CheckedIndex
        {
            get { return ((int)GetValue(CheckedIndexProperty)); }
            set { SetValue(CheckedIndexProperty, value); }
        }

        public string[] RadioButtonLabels
        {
            get { return ((string[])GetValue(RadioButtonLabelsProperty)); }
            set { SetValue(RadioButtonLabelsProperty, value); }
        }
        /// <summary>
        /// The default index is 0. However it is set, through the property, a binding, a style or
        /// markup, the callback checks the matching button; the event comes from the check
        /// handler.
        /// </summary>
        public static readonly DependencyProperty CheckedIndexProperty =
            DependencyProperty.Register("CheckedIndex", typeof(int),
            typeof(ObberaTripleRadioButtonGroup), new PropertyMetadata(0, OnCheckedIndexPropertyChanged));

        public static readonly DependencyProperty RadioButtonLabelsProperty =
            DependencyProperty.Register("RadioButtonLabels", typeof(string[]),
            typeof(ObberaTripleRadioButtonGroup), new PropertyMetadata(OnRadioButtonLabelsChanged));

        /// <summary>
        /// Checks the button that matches 0, 1 or 2, while any other value, such as -1 from the
        /// handler, is stored without touching the buttons. Re-checking an already checked button
        /// changes nothing, so the handler's update of the index does not loop.
        /// </summary>
        private static void OnCheckedIndexPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ObberaTripleRadioButtonGroup group = (ObberaTripleRadioButtonGroup)obj;
            int value = (int)args.NewValue;
            if (value == 0) { group.LeftRadioButton.IsChecked = true; }
            else if (value == 1) { group.MiddleRadioButton.IsChecked = true; }
            else if (value == 2) { group.RightRadioButton.IsChecked = true; }
        }

        /// <summary>
        /// Labels are copied to the buttons only when at least three strings are given. A null or
        /// shorter array is still stored but leaves the labels as they were.
        /// </summary>
        private static void OnRadioButtonLabelsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ObberaTripleRadioButtonGroup group = (ObberaTripleRadioButtonGroup)obj;
            string[] value = (string[])args.NewValue;
            if (value != null && value.Length >= 3)
            {
                group.LeftRadioButton.Content = value[0];
                group.MiddleRadioButton.Content = value[1];
                group.RightRadioButton.Content = value[2];
            }
        }

        public static readonly RoutedEvent CheckedIndexChangedEvent =
            EventManager.RegisterRoutedEvent("CheckedIndexChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<int>), typeof(ObberaTripleRadioButtonGroup));

        protected virtual void OnCheckedIndexChanged(RoutedPropertyChangedEventArgs<int> args)
        {
            RaiseEvent(args);
        }

        private static void OnCheckedIndexChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ThrowCheckedIndexChangedEvent(obj, args);
        }

        /// <summary>
        /// Casts the control, wraps the old and new index in routed args for
        /// CheckedIndexChangedEvent, and raises them through the overridable instance method.
        /// </summary>
        private static void ThrowCheckedIndexChangedEvent(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ObberaTripleRadioButtonGroup tripleRadioButtonGroup = (ObberaTripleRadioButtonGroup)obj;
            RoutedPropertyChangedEventArgs<int> routedArgs =
                new RoutedPropertyChangedEventArgs<int>((int)args.OldValue, (int)args.NewValue, ObberaTripleRadioButtonGroup.CheckedIndexChangedEvent);

            tripleRadioButtonGroup.OnCheckedIndexChanged(routedArgs);
        }

        private void RadioButton_Checked_Changed(object sender, RoutedEventArgs e)
        {
            // Stays -1 when none of the three buttons reports itself checked.
            int currentCheckedIndex = -1;
            if (LeftRadioButton.IsChecked.Value) { currentCheckedIndex = 0; }
            else if (MiddleRadioButton.IsChecked.Value) { currentCheckedIndex = 1; }
            else if (RightRadioButton.IsChecked.Value) { currentCheckedIndex = 2; }

            // SetCurrentValue keeps a binding on CheckedIndex in place.
            SetCurrentValue(CheckedIndexProperty, currentCheckedIndex);

            DependencyPropertyChangedEventArgs argsChecked = 
                new DependencyPropertyChangedEventArgs(ObberaTripleRadioButtonGroup.CheckedIndexProperty,
                lastCheckedIndex, currentCheckedIndex);

            // Raised only on a change, so the second of two events for one switch, which finds the
            // index already updated, raises nothing.
            if (currentCheckedIndex != lastCheckedIndex)
                ThrowCheckedIndexChangedEvent(this, argsChecked);

            // Kept so that the next event reports this as its old value; the constructor replaces
            // the field's -1 initializer with 0.
            lastCheckedIndex = currentCheckedIndex;
        }

        int lastCheckedIndex = -1;
    }
}
