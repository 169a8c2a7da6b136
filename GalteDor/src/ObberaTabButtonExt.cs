/*
 * A radio button that, outside the designer, takes the ObberaTabButtonStyleExt style from
 * resources and a fixed height of 60, and carries a string Image dependency property.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace GalteDor
{
    public class ObberaTabButtonExt : RadioButton 
    {
        public ObberaTabButtonExt()
        {
            // In design mode the resource lookup and the height are skipped, so the control keeps
            // its default look there.
            if (!DesignerProperties.GetIsInDesignMode(this)) 
            {

                // TryFindResource returns null when the key is not found, and the cast then sets
                // Style to null.
                this.Style = (Style) this.TryFindResource("ObberaTabButtonStyleExt");
                this.Height = 60;
            }
        }

        #region Image

        public static readonly DependencyProperty ImageProperty =
         DependencyProperty.Register("Image", typeof(string), typeof(ObberaTabButtonExt), 
         new UIPropertyMetadata());


        public string Image
        {
            get { return (string)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }



        #endregion

    }
}
