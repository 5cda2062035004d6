namespace VELRINIX.PEIS.PEClient.ViewModel.DocumentManagement
{
    /// <summary>
    /// 导检单回收
    /// </summary>
    public class GuideSheetRecyclingViewModel : BaseViewModel
    {
    }
}
