/*
 * TransitionElement shows each new content in a new ContentPresenter inside a Grid. On a content
 * change it puts the new presenter on top of or below the others, depending on
 * IsNewContentTopmost, and then either removes the old presenter at once or hands both presenters
 * to its Transition. The Transition ends through EndTransition, which runs OnTransitionEnded and
 * then removes the old presenter. Until EndTransition runs, the old presenter stays in the grid
 * beside the new one.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace GalteDor.Transitions
{
    /// <summary>
    /// Which null contents a transition still animates
    /// </summary>
    public enum NullContentSupport
    {
        /// <summary>
        /// With None, a change from or to null content is not animated.
        /// </summary>
        None,
        Old,
        New,
        Both
    }

    public interface ITransitionSupport
    {
        void TransitionToThisData(object dataContext);
    }

    /// <summary>
    /// Animates a TransitionElement from its old to its new content presenter. This base ends at
    /// once; subclasses animate in BeginTransition and call EndTransition when they are done.
    /// </summary>
    public class Transition : DependencyObject
    {
        public static readonly DependencyProperty DurationProperty =
            DependencyProperty.Register("Duration", typeof(Duration), typeof(Transition),
                new FrameworkPropertyMetadata(new Duration(TimeSpan.Zero)));

        public static readonly DependencyProperty AcceptsNullContentProperty =
            DependencyProperty.Register("AcceptsNullContent", typeof(NullContentSupport), typeof(Transition),
                new FrameworkPropertyMetadata(NullContentSupport.None));

        public static readonly DependencyProperty IsNewContentTopmostProperty =
            DependencyProperty.Register("IsNewContentTopmost", typeof(bool), typeof(Transition),
                new FrameworkPropertyMetadata(true));

        public Duration Duration
        {
            get { return (Duration)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }

        public NullContentSupport AcceptsNullContent
        {
            get { return (NullContentSupport)GetValue(AcceptsNullContentProperty); }
            set { SetValue(AcceptsNullContentProperty, value); }
        }

        public bool IsNewContentTopmost
        {
            get { return (bool)GetValue(IsNewContentTopmostProperty); }
            set { SetValue(IsNewContentTopmostProperty, value); }
        }

        /// <summary>
        /// Whether the change from the old to the new content is animated
        /// </summary>
        internal bool Accepts(object oldContent, object newContent)
        {
            NullContentSupport support = AcceptsNullContent;
            // With New, a change from null is rejected here, while a change from set content to
            // null passes the second check as well and returns true.
            if (oldContent == null && support != NullContentSupport.Old && support != NullContentSupport.Both)
                return false;
            if (newContent == null && support != NullContentSupport.New && support != NullContentSupport.Both)
                return false;
            return true;
        }

        protected internal virtual void BeginTransition(TransitionElement transitionElement,
            ContentPresenter oldContent, ContentPresenter newContent)
        {
            // The base class has no animation, so it ends at once and the old presenter is removed
            // before this call returns.
            EndTransition(transitionElement, oldContent, newContent);
        }

        protected internal void EndTransition(TransitionElement transitionElement,
            ContentPresenter oldContent, ContentPresenter newContent)
        {
            // OnTransitionEnded runs while the old presenter is still in the grid; it is removed
            // right after.
            OnTransitionEnded(transitionElement, oldContent, newContent);
            transitionElement.OnTransitionCompleted(oldContent);
        }

        protected virtual void OnTransitionEnded(TransitionElement transitionElement,
            ContentPresenter oldContent, ContentPresenter newContent)
        {
        }
    }

    /// <summary>
    /// Shows its content in a presenter of its own; when the content changes, its Transition
    /// runs from the old to the new presenter, and the old one goes when the transition ends.
    /// </summary>
    public class TransitionElement : ContentControl
    {
        public static readonly DependencyProperty TransitionProperty =
            DependencyProperty.Register("Transition", typeof(Transition), typeof(TransitionElement));

        private readonly Grid m_host = new Grid();
        private ContentPresenter m_current;

        public TransitionElement()
        {
            // The control draws m_host as its only visual child itself, and OverridesDefaultStyle
            // keeps theme styles from being applied to it.
            OverridesDefaultStyle = true;
            AddVisualChild(m_host);
        }

        public Transition Transition
        {
            get { return (Transition)GetValue(TransitionProperty); }
            set { SetValue(TransitionProperty, value); }
        }

        protected override int VisualChildrenCount
        {
            // The host grid is the only visual child, whatever the content.
            get { return 1; }
        }

        protected override System.Windows.Media.Visual GetVisualChild(int index)
        {
            return m_host;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // The size of the control is the size its grid of presenters asks for.
            m_host.Measure(constraint);
            return m_host.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            m_host.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            // The presenter shown until now becomes the old one, and it is null on the first
            // content change.
            ContentPresenter oldPresenter = m_current;
            m_current = new ContentPresenter();
            m_current.Content = newContent;

            Transition transition = Transition;
            // Not topmost inserts the new presenter at index 0, behind the presenter being
            // replaced.
            if (transition != null && !transition.IsNewContentTopmost)
                m_host.Children.Insert(0, m_current);
            else
                m_host.Children.Add(m_current);

            // The first content has nothing to replace, so no transition runs.
            if (oldPresenter == null)
                return;
            // Without a transition, or for null content it rejects, the old presenter is removed
            // at once.
            if (transition == null || !transition.Accepts(oldContent, newContent))
                OnTransitionCompleted(oldPresenter);
            else
                transition.BeginTransition(this, oldPresenter, m_current);
        }

        internal void OnTransitionCompleted(ContentPresenter oldContent)
        {
            // Called by EndTransition, or directly when there is no transition, to drop the
            // replaced presenter.
            m_host.Children.Remove(oldContent);
        }
    }
}
