/*
 * A navigation bar button that holds a ObberaTaskbar reference, exposes rounded corners, an
 * inner border brush and an inner border thickness as dependency properties, and swaps its whole
 * style from resources through the write-only Selected property.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace GalteDor
{
    public class ObberaMainTaskBarButton : Button
    {
        /// <summary>
        /// Plain field, not a dependency property, so it cannot be bound or styled.
        /// </summary>
        ObberaTaskbar taskbar;
        public ObberaTaskbar TaskBar
        {
            get { return taskbar; }
            set { taskbar = value; }
        }
        /// <summary>
        /// A click activates this button in its taskbar
        /// </summary>
        protected override void OnClick()
        {
            base.OnClick();
            if (taskbar != null)
                taskbar.ActivateButton(this);
        }

        #region RoundedCorners

        public static readonly DependencyProperty RoundedCornersProperty =
         DependencyProperty.Register("RoundedCorners", typeof(RoundedCornersEdge), 
         typeof(ObberaMainTaskBarButton), new UIPropertyMetadata());


        public RoundedCornersEdge RoundedCorners
        {
            get { return (RoundedCornersEdge)GetValue(RoundedCornersProperty); }
            set { SetValue(RoundedCornersProperty, value); }
        }



        #endregion

        #region InnerBorderBrush

        /// <summary>
        /// Empty metadata leaves the default brush null.
        /// </summary>
        public static readonly DependencyProperty InnerBorderBrushProperty =
         DependencyProperty.Register("InnerBorderBrush", typeof(Brush),
         typeof(ObberaMainTaskBarButton), new UIPropertyMetadata());


        public Brush InnerBorderBrush
        {
            get { return (Brush)GetValue(InnerBorderBrushProperty); }
            set { SetValue(InnerBorderBrushProperty, value); }
        }



        #endregion

        #region InnerBorderThickness

        /// <summary>
        /// Empty metadata leaves the default thickness zero on all four sides.
        /// </summary>
        public static readonly DependencyProperty InnerBorderThicknessProperty =
         DependencyProperty.Register("InnerBorderThickness", typeof(Thickness),
         typeof(ObberaMainTaskBarButton), new UIPropertyMetadata());


        public Thickness InnerBorderThickness
        {
            get { return (Thickness)GetValue(InnerBorderThicknessProperty); }
            set { SetValue(InnerBorderThicknessProperty, value); }
        }



        #endregion

        /// <summary>
        /// Write-only: there is no getter, so the current selection cannot be read back and each
        /// assignment replaces the style outright.
        /// </summary>
        public bool Selected
        {
            // Content must be set before assignment, since GetType is called on it. The test
            // compares exact types, so any non-string content gets the circle style whatever the
            // value; for example an image with value true still gets InactiveCircle, while content
            // "Home" with true gets Active and with false gets InactiveFunction.
            set
            {
                //wenn er nur ein Bild beinhaltet zum aktivieren 
                if (this.Content.GetType() != typeof(string))
                {
                    this.Style = (Style)this.TryFindResource("ButtonStyleMainNavigationInactiveCircle");
                }
                else
                {
                    if (value)
                    {
                        this.Style = (Style)this.TryFindResource("ButtonStyleMainNavigationActive");
                    }
                    else
                    {
                        this.Style = (Style)this.TryFindResource("ButtonStyleMainNavigationInactiveFunction");
                    }
                }
            }
        }


    }
}
