/*
 * Gives a ObberaMainPageButton hover feedback. On the first Loaded event it adds a MouseEnter
 * and a MouseLeave trigger to the button's interaction triggers. Each trigger calls a method on
 * the button's DataContext and animates the Opacity, Width and Height of the button's Content over
 * 300 ms, growing it to 60 by 60 on enter and shrinking it to 50 by 50 on leave. Both targets are
 * read when the triggers are built, so DataContext and Content must already be set by Loaded.
 */
using Microsoft.Expression.Interactivity.Core;
using System;
using System.Windows;
using System.Windows.Interactivity;
using EventTrigger = System.Windows.Interactivity.EventTrigger;
using TriggerCollection = System.Windows.Interactivity.TriggerCollection;

namespace GalteDor
{
    public class HoverAndNotifyBehavior : Behavior<ObberaMainPageButton>
    {
        private bool _isInitialized = false;

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.Loaded += new RoutedEventHandler(OnLoaded);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the button re-enters the visual tree, and this flag keeps
            // the triggers from being added twice.
            if (_isInitialized)
                return;

            TriggerCollection triggers = Interaction.GetTriggers(AssociatedObject);

            triggers.Add(MouseEnterBehaviour());
            triggers.Add(MouseLeaveBehaviour());


            _isInitialized = true;
        }

        private EventTrigger MouseEnterBehaviour()
        {
            EventTrigger trigger = new EventTrigger("MouseEnter");
            // The DataContext is captured here and is expected to have an OnMouseEnter method; a
            // later DataContext change does not retarget this action.
            trigger.Actions.Add(new CallMethodAction { MethodName = "OnMouseEnter", TargetObject = AssociatedObject.DataContext });
            trigger.Actions.Add(CreateChangePropertyAction("Opacity", 1.0));
           
            trigger.Actions.Add(CreateChangePropertyAction("Width", 60));
            trigger.Actions.Add(CreateChangePropertyAction("Height", 60));
            return trigger;
        }
        private EventTrigger MouseLeaveBehaviour()
        {
            EventTrigger trigger = new EventTrigger("MouseLeave");
            trigger.Actions.Add(new CallMethodAction { MethodName = "OnMouseLeave", TargetObject = AssociatedObject.DataContext });
            trigger.Actions.Add(CreateChangePropertyAction("Opacity", 0.6));
            trigger.Actions.Add(CreateChangePropertyAction("Width", 50));
            trigger.Actions.Add(CreateChangePropertyAction("Height", 50));
            return trigger;
        }
        private ChangePropertyAction CreateChangePropertyAction(string propertyName, object value)
        {
            ChangePropertyAction action = new ChangePropertyAction();
            // Content is captured when the trigger is built and must expose the named property.
            // Setting Duration makes the change animate instead of jumping.
            action.TargetObject = this.AssociatedObject.Content;
            action.PropertyName = propertyName;
            action.Duration = new Duration(TimeSpan.FromMilliseconds(300));
            action.Value = value;
            return action;
        }
    }
}
