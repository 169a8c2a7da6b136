/*
 * Extends GridSplitter with a ButtonDirection dependency property and two bubbling routed events,
 * ButtonUpPressed and ButtonDownPressed, which other code in the assembly raises through the
 * internal Throw methods.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalteDor
{
    public class ObberaGridSplitter : GridSplitter
    {
        /// <summary>
        /// Registered with metadata that gives no default value and no change callback, so setting
        /// it only stores the value for bindings and templates to read.
        /// </summary>
        public static readonly DependencyProperty ButtonDirectionProperty = DependencyProperty.Register("ButtonDirection",
            typeof(GridSplitterButtonDirection), typeof(ObberaGridSplitter), new UIPropertyMetadata());

        /// <summary>
        /// Because the event bubbles, handlers on the splitter's ancestors, such as the hosting
        /// Grid or window, also receive it unless one of them marks it handled.
        /// </summary>
        public static readonly RoutedEvent ButtonUpPressedEvent = EventManager.RegisterRoutedEvent("ButtonUpPressed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ObberaGridSplitter));
        /// <summary>
        /// The CLR wrapper lets the event be attached in XAML or with +=; handlers go to the
        /// element's routed event store, not to a delegate field.
        /// </summary>
        public event RoutedEventHandler ButtonUpPressed
        {
            add { AddHandler(ButtonUpPressedEvent, value); }
            remove { RemoveHandler(ButtonUpPressedEvent, value); }
        }

        public static readonly RoutedEvent ButtonDownPressedEvent = EventManager.RegisterRoutedEvent("ButtonDownPressed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ObberaGridSplitter));
        public event RoutedEventHandler ButtonDownPressed
        {
            add { AddHandler(ButtonDownPressedEvent, value); }
            remove { RemoveHandler(ButtonDownPressedEvent, value); }
        }

        public GridSplitterButtonDirection ButtonDirection
        {
            get { return (GridSplitterButtonDirection)GetValue(ButtonDirectionProperty); }
            set { SetValue(ButtonDirectionProperty, value); }
        }
      
        /// <summary>
        /// Internal, so only code in this assembly can raise the events; the splitter itself is the
        /// source, so routing starts here and moves up the tree.
        /// </summary>
        internal void ThrowButtonUpEvent()
        {
            var arg = new RoutedEventArgs(ButtonUpPressedEvent);
            RaiseEvent(arg);
        }

        internal void ThrowButtonDownEvent()
        {
            var arg = new RoutedEventArgs(ButtonDownPressedEvent);
            RaiseEvent(arg);
        }
    }
} 
