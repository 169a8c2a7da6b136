using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Infragistics.Windows.DataPresenter;

namespace GalteDor.Controls
{
    /// <summary>
    /// Gives the editor shown over a grid element that was double clicked
    /// </summary>
    public interface ICellEditorProvider
    {
        FrameworkElement RequestForEditor(RequestAdorningEditorRoutedEventArgs e);
    }

    /// <summary>
    /// A data context that is shown the field layouts of its grid
    /// </summary>
    public interface IInspectGridFields
    {
        void Inspect(FieldLayoutCollection fieldLayouts);
    }

    public delegate void RequestAdorningEditorEventHandler(object sender, RequestAdorningEditorRoutedEventArgs e);

    /// <summary>
    /// Asks the handlers for an editor over Element; the editor they set is shown there
    /// </summary>
    public class RequestAdorningEditorRoutedEventArgs : RoutedEventArgs
    {
        public RequestAdorningEditorRoutedEventArgs(RoutedEvent routedEvent, FrameworkElement element)
            : base(routedEvent)
        {
            Element = element;
        }

        /// <summary>
        /// The element that was double clicked
        /// </summary>
        public FrameworkElement Element { get; private set; }

        public FrameworkElement AdorningEditor { get; set; }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            ((RequestAdorningEditorEventHandler)genericHandler)(genericTarget, this);
        }
    }

    /// <summary>
    /// With DisplayAdorningEditors on, a double click on a grid raises RequestAdorningEditor for
    /// the clicked element and shows the editor the handlers give in an adorner over it, until
    /// the editor loses the keyboard focus.
    /// </summary>
    public static class XamDataGridBehavior
    {
        public static readonly DependencyProperty DisplayAdorningEditorsProperty =
            DependencyProperty.RegisterAttached("DisplayAdorningEditors", typeof(bool), typeof(XamDataGridBehavior),
                new FrameworkPropertyMetadata(false, OnDisplayAdorningEditorsChanged));

        public static readonly RoutedEvent RequestAdorningEditorEvent =
            EventManager.RegisterRoutedEvent("RequestAdorningEditor", RoutingStrategy.Bubble,
                typeof(RequestAdorningEditorEventHandler), typeof(XamDataGridBehavior));

        public static bool GetDisplayAdorningEditors(DependencyObject d)
        {
            return (bool)d.GetValue(DisplayAdorningEditorsProperty);
        }

        public static void SetDisplayAdorningEditors(DependencyObject d, bool value)
        {
            d.SetValue(DisplayAdorningEditorsProperty, value);
        }

        public static void AddRequestAdorningEditorHandler(DependencyObject d, RequestAdorningEditorEventHandler handler)
        {
            ((UIElement)d).AddHandler(RequestAdorningEditorEvent, handler);
        }

        public static void RemoveRequestAdorningEditorHandler(DependencyObject d, RequestAdorningEditorEventHandler handler)
        {
            ((UIElement)d).RemoveHandler(RequestAdorningEditorEvent, handler);
        }

        private static void OnDisplayAdorningEditorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Control grid = (Control)d;
            grid.MouseDoubleClick -= OnMouseDoubleClick;
            if ((bool)e.NewValue)
                grid.MouseDoubleClick += OnMouseDoubleClick;
        }

        private static void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = e.OriginalSource as FrameworkElement;
            if (element == null)
                return;
            RequestAdorningEditorRoutedEventArgs request = new RequestAdorningEditorRoutedEventArgs(RequestAdorningEditorEvent, element);
            element.RaiseEvent(request);
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(element);
            if (request.AdorningEditor == null || layer == null)
                return;
            layer.Add(new EditorAdorner(element, request.AdorningEditor, layer));
            request.AdorningEditor.Focus();
            e.Handled = true;
        }

        /// <summary>
        /// Shows one editor over the whole of its adorned element; when the editor loses the
        /// keyboard focus, leaves the layer and lets the editor go, so that it can be shown again
        /// </summary>
        private class EditorAdorner : Adorner
        {
            private readonly FrameworkElement m_editor;
            private readonly AdornerLayer m_layer;

            public EditorAdorner(UIElement adornedElement, FrameworkElement editor, AdornerLayer layer)
                : base(adornedElement)
            {
                m_editor = editor;
                m_layer = layer;
                AddVisualChild(editor);
                editor.LostKeyboardFocus += OnEditorLostKeyboardFocus;
            }

            private void OnEditorLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
            {
                m_editor.LostKeyboardFocus -= OnEditorLostKeyboardFocus;
                m_layer.Remove(this);
                RemoveVisualChild(m_editor);
            }

            protected override int VisualChildrenCount
            {
                get { return VisualTreeHelper.GetParent(m_editor) == this ? 1 : 0; }
            }

            protected override Visual GetVisualChild(int index)
            {
                return m_editor;
            }

            protected override Size MeasureOverride(Size constraint)
            {
                m_editor.Measure(AdornedElement.RenderSize);
                return AdornedElement.RenderSize;
            }

            protected override Size ArrangeOverride(Size finalSize)
            {
                m_editor.Arrange(new Rect(finalSize));
                return finalSize;
            }
        }
    }
}
