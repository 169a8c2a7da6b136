// Stand-in for the Blend interactivity libraries (System.Windows.Interactivity and
// Microsoft.Expression.Interactivity.Core), which are not served here. Behaviors and event
// triggers attach to an element; a trigger runs its actions when the element raises its event.
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows;
using System.ComponentModel;
using System.Windows.Media.Animation;
using System.Windows.Interactivity;
using TriggerAction = System.Windows.Interactivity.TriggerAction;

namespace System.Windows.Interactivity
{
    /// <summary>Something that attaches to one element.</summary>
    public abstract class AttachedObject
    {
        protected DependencyObject AssociatedElement { get; private set; }

        /// <summary>
        /// Attach here does no checks. The Blend Behavior throws InvalidOperationException when it
        /// is attached to a second element while still attached. It also throws when the element is
        /// not of the type it accepts. Here a wrong type shows up only when AssociatedObject casts
        /// it.
        /// </summary>
        public void Attach(DependencyObject element)
        {
            AssociatedElement = element;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedElement = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }

    public abstract class Behavior : AttachedObject
    {
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected T AssociatedObject
        {
            get { return (T)AssociatedElement; }
        }
    }

    public abstract class TriggerAction : AttachedObject
    {
        protected DependencyObject AssociatedObject
        {
            get { return AssociatedElement; }
        }

        protected abstract void Invoke(object parameter);

        internal void CallInvoke(object parameter)
        {
            Invoke(parameter);
        }
    }

    /// <summary>Items attach to the owner's element when added and detach when removed.</summary>
    public class AttachedCollection<T> : Collection<T> where T : AttachedObject
    {
        private readonly Func<DependencyObject> m_element;

        public AttachedCollection(Func<DependencyObject> element)
        {
            m_element = element;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (m_element() != null)
                item.Attach(m_element());
        }

        protected override void RemoveItem(int index)
        {
            this[index].Detach();
            base.RemoveItem(index);
        }

        internal void AttachAll()
        {
            foreach (T item in this)
                item.Attach(m_element());
        }
    }

    public class TriggerActionCollection : AttachedCollection<TriggerAction>
    {
        public TriggerActionCollection(Func<DependencyObject> element)
            : base(element)
        {
        }
    }

    public class TriggerCollection : AttachedCollection<TriggerBase>
    {
        public TriggerCollection(Func<DependencyObject> element)
            : base(element)
        {
        }
    }

    public class BehaviorCollection : AttachedCollection<Behavior>
    {
        public BehaviorCollection(Func<DependencyObject> element)
            : base(element)
        {
        }
    }

    public abstract class TriggerBase : AttachedObject
    {
        private readonly TriggerActionCollection m_actions;

        protected TriggerBase()
        {
            m_actions = new TriggerActionCollection(() => AssociatedElement);
        }

        public TriggerActionCollection Actions
        {
            get { return m_actions; }
        }

        protected override void OnAttached()
        {
            m_actions.AttachAll();
        }

        protected void InvokeActions(object parameter)
        {
            foreach (TriggerAction action in m_actions)
                action.CallInvoke(parameter);
        }
    }

    /// <summary>Runs its actions whenever the element raises the named event.</summary>
    public class EventTrigger : TriggerBase
    {
        private Delegate m_handler;

        /// <summary>
        /// Only this constructor exists here. The Blend EventTrigger also has a parameterless one,
        /// in which EventName defaults to Loaded.
        /// </summary>
        public EventTrigger(string eventName)
        {
            EventName = eventName;
        }

        public string EventName { get; set; }

        protected override void OnAttached()
        {
            base.OnAttached();
            // Here an event name the element lacks gives a null EventInfo and then a
            // NullReferenceException. The Blend trigger throws an ArgumentException that names the
            // missing event.
            EventInfo eventInfo = AssociatedElement.GetType().GetEvent(EventName);
            MethodInfo onEvent = typeof(EventTrigger).GetMethod("OnEvent", BindingFlags.NonPublic | BindingFlags.Instance);
            m_handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, onEvent);
            eventInfo.AddEventHandler(AssociatedElement, m_handler);
        }

        protected override void OnDetaching()
        {
            AssociatedElement.GetType().GetEvent(EventName).RemoveEventHandler(AssociatedElement, m_handler);
        }

        private void OnEvent(object sender, EventArgs e)
        {
            InvokeActions(e);
        }
    }

    public static class Interaction
    {
        private static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction));

        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction));

        public static TriggerCollection GetTriggers(DependencyObject element)
        {
            return Get(element, TriggersProperty, () => new TriggerCollection(() => element));
        }

        public static BehaviorCollection GetBehaviors(DependencyObject element)
        {
            return Get(element, BehaviorsProperty, () => new BehaviorCollection(() => element));
        }

        /// <summary>The element's collection, made on first use.</summary>
        private static T Get<T>(DependencyObject element, DependencyProperty property, Func<T> create) where T : class
        {
            T collection = (T)element.GetValue(property);
            if (collection == null)
            {
                collection = create();
                element.SetValue(property, collection);
            }
            return collection;
        }
    }
}

namespace Microsoft.Expression.Interactivity.Core
{
    /// <summary>Calls the named method, without arguments or with sender and event arguments, on TargetObject.</summary>
    public class CallMethodAction : TriggerAction
    {
        public string MethodName { get; set; }

        public object TargetObject { get; set; }

        protected override void Invoke(object parameter)
        {
            object target = TargetObject ?? AssociatedObject;
            foreach (MethodInfo method in target.GetType().GetMethods())
            {
                if (method.Name != MethodName)
                    continue;
                ParameterInfo[] parameters = method.GetParameters();
                if (parameters.Length == 0)
                    method.Invoke(target, null);
                else if (parameters.Length == 2)
                    method.Invoke(target, new[] { AssociatedObject, parameter });
                else
                    continue;
                return;
            }
            throw new ArgumentException("No method " + MethodName + " to call on " + target.GetType());
        }
    }

    /// <summary>Sets a property of TargetObject to Value; a double dependency property is animated over Duration.</summary>
    public class ChangePropertyAction : TriggerAction
    {
        public object TargetObject { get; set; }

        public string PropertyName { get; set; }

        public object Value { get; set; }

        public Duration Duration { get; set; }

        protected override void Invoke(object parameter)
        {
            object target = TargetObject ?? AssociatedObject;
            PropertyInfo property = target.GetType().GetProperty(PropertyName);
            object value = Convert.ChangeType(Value, property.PropertyType);
            DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromName(PropertyName, target.GetType(), target.GetType());
            IAnimatable animatable = target as IAnimatable;
            if (Duration.HasTimeSpan && Duration.TimeSpan > TimeSpan.Zero && descriptor != null && animatable != null && value is double)
            {
                animatable.BeginAnimation(descriptor.DependencyProperty, new DoubleAnimation((double)value, Duration));
            }
            else
            {
                property.SetValue(target, value, null);
            }
        }
    }
}
