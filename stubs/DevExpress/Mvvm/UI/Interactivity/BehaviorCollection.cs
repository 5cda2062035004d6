// Stand-in for DevExpress.Mvvm.UI.Interactivity.BehaviorCollection: the behaviors of one element;
// a behavior added to it is attached to that element, one removed is detached.
using System.Collections.Specialized;
using System.Windows;

namespace DevExpress.Mvvm.UI.Interactivity
{
    public class BehaviorCollection : FreezableCollection<Behavior>
    {
        public BehaviorCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        /// <summary>
        /// The element whose behaviors these are.
        /// </summary>
        public DependencyObject AssociatedObject { get; private set; }

        internal void Attach(DependencyObject associatedObject)
        {
            AssociatedObject = associatedObject;
            foreach (var behavior in this)
            {
                behavior.Attach(associatedObject);
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (Behavior behavior in e.OldItems)
                {
                    behavior.Detach();
                }
            }
            if (e.NewItems != null && AssociatedObject != null)
            {
                foreach (Behavior behavior in e.NewItems)
                {
                    behavior.Attach(AssociatedObject);
                }
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection();
        }
    }
}
