namespace VELRINIX.PEIS.PEClient.ViewModel.DocumentManagement
{
    /// <summary>
    /// 导检单回收明细
    /// </summary>
    public class GuideSheetRecyclingDetailedViewModel : BaseViewModel
    {
    }
}
