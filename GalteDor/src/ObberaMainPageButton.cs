/*
 * A button that carries a MainPageButtonStyle value as a dependency property, so XAML can set it,
 * style it or bind it; HoverAndNotifyBehavior attaches only to this type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace GalteDor
{
    public class ObberaMainPageButton : Button
    {
        public MainPageButtonStyle ButtonStyle
        {
            get { return (MainPageButtonStyle)GetValue(ButtonStyleProperty); }
            set { SetValue(ButtonStyleProperty, value); }
        }

        public static readonly DependencyProperty ButtonStyleProperty =
            DependencyProperty.Register("ButtonStyle", typeof(MainPageButtonStyle), typeof(ObberaMainPageButton), new UIPropertyMetadata());
    }
}
