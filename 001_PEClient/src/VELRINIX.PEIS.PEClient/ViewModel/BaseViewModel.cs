using GalaSoft.MvvmLight;

namespace VELRINIX.PEIS.PEClient.ViewModel
{
    /// <summary>
    /// 视图模型基类
    /// </summary>
    public class BaseViewModel : ViewModelBase
    {
    }
}
