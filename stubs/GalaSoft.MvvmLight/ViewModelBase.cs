// Stand-in for MvvmLight's ViewModelBase: the base of the project's view models; its property change
// comes from ObservableObject.
namespace GalaSoft.MvvmLight
{
    public abstract class ViewModelBase : ObservableObject
    {
    }
}
