// Stand-in for DevExpress.Mvvm.UI.Interactivity.Behavior: something attached to an element
// (AssociatedObject) that reacts to it.
using System.Windows;

namespace DevExpress.Mvvm.UI.Interactivity
{
    public abstract class Behavior : Freezable
    {
        public DependencyObject AssociatedObject { get; private set; }

        internal void Attach(DependencyObject associatedObject)
        {
            Detach();
            AssociatedObject = associatedObject;
            if (AssociatedObject != null)
            {
                OnAttached();
            }
        }

        internal void Detach()
        {
            if (AssociatedObject != null)
            {
                OnDetaching();
                AssociatedObject = null;
            }
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)System.Activator.CreateInstance(GetType());
        }
    }
}
