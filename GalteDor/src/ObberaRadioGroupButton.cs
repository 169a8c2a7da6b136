/*
 * A radio button with a RoundedCorner dependency property of type RadioButtonRoundedCorner, which
 * WPF styles, templates and bindings can set like any dependency property.
 */
using System.Windows.Controls;
using System.Windows;

namespace GalteDor
{
    public class ObberaRadioGroupButton : RadioButton
    {

        #region RoundedCorner

        /// <summary>
        /// No metadata is given, so the property's default is the default value of
        /// RadioButtonRoundedCorner.
        /// </summary>
        public static readonly DependencyProperty RoundedCornerProperty =
         DependencyProperty.Register("RoundedCorner", typeof(RadioButtonRoundedCorner),
                         typeof(ObberaRadioGroupButton));

        public RadioButtonRoundedCorner RoundedCorner
        {
            get { return (RadioButtonRoundedCorner)GetValue(RoundedCornerProperty); }
            set { SetValue(RoundedCornerProperty, value); }
        }
        #endregion

    }
}
