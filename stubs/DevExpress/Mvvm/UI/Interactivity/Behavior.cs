// Stand-in for DevExpress.Mvvm.UI.Interactivity.Behavior: an object that Interaction.Behaviors attaches
// to an element; a Freezable, so that its bindings see the element's DataContext and named elements.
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
            Detach();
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
    }
}
