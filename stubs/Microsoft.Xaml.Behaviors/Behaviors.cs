// Stand-in for Microsoft.Xaml.Behaviors: behaviors attached to a WPF element through its behavior collection.
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>Something that hooks itself onto one element.</summary>
    public abstract class Behavior : DependencyObject
    {
        internal DependencyObject Host { get; private set; }

        internal void Attach(DependencyObject aObject)
        {
            if (Host != null) throw new InvalidOperationException("The behavior is already attached.");
            Host = aObject;
            OnAttached();
        }

        internal void Detach()
        {
            if (Host == null) return;
            OnDetaching();
            Host = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }

    /// <summary>A behavior for elements of type T.</summary>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected T AssociatedObject => (T)Host;
    }

    /// <summary>The behaviors of one element: adding one attaches it, removing one detaches it.</summary>
    public class BehaviorCollection : Collection<Behavior>
    {
        private readonly DependencyObject mOwner;

        internal BehaviorCollection(DependencyObject aOwner)
        {
            mOwner = aOwner;
        }

        protected override void InsertItem(int index, Behavior item)
        {
            base.InsertItem(index, item);
            item.Attach(mOwner);
        }

        protected override void SetItem(int index, Behavior item)
        {
            this[index].Detach();
            base.SetItem(index, item);
            item.Attach(mOwner);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Detach();
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (Behavior behavior in this) behavior.Detach();
            base.ClearItems();
        }
    }

    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
            "ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        /// <summary>The element's behaviors, made on first use.</summary>
        public static BehaviorCollection GetBehaviors(DependencyObject aObject)
        {
            var behaviors = (BehaviorCollection)aObject.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(aObject);
                aObject.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }
    }
}
