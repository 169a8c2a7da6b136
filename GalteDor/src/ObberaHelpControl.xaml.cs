/*
 * A help panel whose markup places a text block inside a vertical expander. It exposes the help
 * text and the expanded state as dependency properties, so both can be set or bound from markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalteDor
{
    /// <summary>
    /// Interaction logic for ObberaHelpControl.xaml
    /// </summary>
    public partial class ObberaHelpControl : UserControl
    {
        public ObberaHelpControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to an empty string rather than null, and IsHelpExpanded defaults to false.
        /// </summary>
        public static readonly DependencyProperty HelpTextProperty =
            DependencyProperty.Register("HelpText", typeof(string),
            typeof(ObberaHelpControl), new UIPropertyMetadata(""));

        public static readonly DependencyProperty IsHelpExpandedProperty =
            DependencyProperty.Register("IsHelpExpanded", typeof(bool),
            typeof(ObberaHelpControl), new UIPropertyMetadata(false));

        public string HelpText
        {
            get { return ((string)GetValue(HelpTextProperty)); }
            set { SetValue(HelpTextProperty, value); }
        }
        public bool IsHelpExpanded
        {
            get { return ((bool)GetValue(IsHelpExpandedProperty)); }
            set { SetValue(IsHelpExpandedProperty, value); }
        }

    }
}
