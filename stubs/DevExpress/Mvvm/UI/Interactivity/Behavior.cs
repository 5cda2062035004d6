// Stand-in for DevExpress.Mvvm.UI.Interactivity.Behavior: an object attached to one element (its
// AssociatedObject) through Interaction.Behaviors. A Freezable, so that bindings on its properties
// take the element's DataContext and names.
using System;
using System.Windows;

namespace DevExpress.Mvvm.UI.Interactivity
{
    public abstract class Behavior : Freezable
    {
        /// <summary>
        /// The element the behavior is attached to.
        /// </summary>
        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject associatedObject)
        {
            if (ReferenceEquals(AssociatedObject, associatedObject))
            {
                return;
            }
            if (AssociatedObject != null)
            {
                throw new InvalidOperationException("The behavior is attached to another element already.");
            }
            AssociatedObject = associatedObject;
            OnAttached();
        }

        public void Detach()
        {
            if (AssociatedObject == null)
            {
                return;
            }
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }
}
