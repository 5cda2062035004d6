// Stand-in for DevExpress.Xpf.Core.ObservableCollectionCore<T>: WPF's ObservableCollection<T> that,
// between BeginUpdate and EndUpdate, holds back its change notifications and then raises one reset.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace DevExpress.Xpf.Core
{
    public class ObservableCollectionCore<T> : ObservableCollection<T>
    {
        private int _updateCount;
        private bool _changedDuringUpdate;

        public void BeginUpdate()
        {
            _updateCount++;
        }

        public void EndUpdate()
        {
            if (_updateCount == 0)
            {
                return;
            }
            _updateCount--;
            if (_updateCount == 0 && _changedDuringUpdate)
            {
                _changedDuringUpdate = false;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
                OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (_updateCount > 0)
            {
                _changedDuringUpdate = true;
                return;
            }
            base.OnCollectionChanged(e);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (_updateCount > 0)
            {
                _changedDuringUpdate = true;
                return;
            }
            base.OnPropertyChanged(e);
        }
    }
}
