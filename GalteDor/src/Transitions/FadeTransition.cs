/*
 * Fades the old content presenter out while fading the new one in, both over the same Duration,
 * which is half a second by default. The static constructor changes two base Transition defaults
 * for this subclass only: AcceptsNullContent becomes NullContentSupport.New, and
 * IsNewContentTopmost becomes false. BeginTransition starts both opacity animations and calls
 * EndTransition when the old fade completes. OnTransitionEnded removes the animation that was
 * holding the old presenter transparent.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace GalteDor.Transitions
{
    /// <summary>
    /// Represents the transition effect that fades an old content into a new content.
    /// </summary>
    [ComVisible(false)]
    public class FadeTransition : Transition
    {
        #region Constructors
        /// <summary>
        /// Initializes the static members of the <see cref="FadeTransition"/> class.
        /// </summary>
        static FadeTransition()
        {
            // Set default values for styling properties
            Transition.AcceptsNullContentProperty.OverrideMetadata(
                typeof(FadeTransition),
                new FrameworkPropertyMetadata(NullContentSupport.New));

            // OverrideMetadata applies only to FadeTransition, so other transitions keep the base
            // defaults.
            Transition.IsNewContentTopmostProperty.OverrideMetadata(
                typeof(FadeTransition),
                new FrameworkPropertyMetadata(false));
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="FadeTransition" /> class.
        /// </summary>
        public FadeTransition()
        {
            // BeginTransition reads this value for both animations, so changing it changes the
            // fade-out and the fade-in together.
            Duration = new Duration(TimeSpan.FromSeconds(0.5));
        }
        #endregion


        #region Methods


        /// <summary>
        /// Called when transition needs to render the animation.
        /// </summary>
        protected internal override void BeginTransition(TransitionElement transitionElement,
            ContentPresenter oldContent, ContentPresenter newContent)
        {
            // animOld has only a To value, so it fades from the current opacity to 0. With the
            // default HoldEnd fill it keeps the old presenter at 0 until the animation is removed.
            // animNew uses FillBehavior.Stop, so once it finishes the new presenter returns to its
            // base opacity.
            DoubleAnimation animOld = new DoubleAnimation(0.0, Duration);
            DoubleAnimation animNew = new DoubleAnimation(0.0, 1.0, Duration,
                FillBehavior.Stop);

            // Set completed handler
            animOld.Completed                += delegate
            {
                // Only the old animation reports completion; both animations share Duration, so
                // the new one finishes at the same time.
                EndTransition(transitionElement, oldContent, newContent);
            };

            // Start the animations
            oldContent.BeginAnimation(UIElement.OpacityProperty, animOld);
            newContent.BeginAnimation(UIElement.OpacityProperty, animNew);
        }


        /// <summary>
        /// Called when transition is completed.
        /// </summary>
        /// <param name="transitionElement">The transition element.</param>
        /// <param name="oldContent">Old content presenter.</param>
        /// <param name="newContent">New content presenter.</param>
        protected override void OnTransitionEnded(TransitionElement transitionElement,
            ContentPresenter oldContent, ContentPresenter newContent)
        {
            // Clear the opacity animation of the old presenter
            oldContent.BeginAnimation(UIElement.OpacityProperty, null);
        }

        #endregion
    }
}
