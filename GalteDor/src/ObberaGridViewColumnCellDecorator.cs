using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace GalteDor
{
    public class ObberaGridViewColumnCellDecorator: Decorator
    {
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
 	        base.OnVisualParentChanged(oldParent);

            // After removal the parent is null and nothing changes; only a FrameworkElement parent
            // gets its margin cleared.
            FrameworkElement parent = VisualTreeHelper.GetParent(this) as FrameworkElement;
            if (parent != null)
            {
                parent.Margin = new Thickness(0);
            }
        }
    }
}
