/*
 * Opens the general-inspection record for one exam code. It writes the code into the view model's
 * search criteria, runs the occupational-disease search, then shows the details of the matching
 * row.
 */
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.PEClient.ViewModel.PEAdministration;
using System.Linq;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.PEAdministration
{
    /// <summary>
    /// GeneralInspectionView.xaml 的交互逻辑
    /// </summary>
    public partial class GeneralInspectionView : UserControl
    {
        public GeneralInspectionView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 打开体检号的总检信息
        /// </summary>
        /// <param name="pECode">体检号</param>
        public async void Init(string pECode)
        {
            var vm = DataContext as GeneralInspectionViewModel;
            if (vm == null || string.IsNullOrEmpty(pECode))
            {
                return;
            }
            var searchDto = vm.RegisterInfoSearchDto;
            searchDto.MedicalRegisterDto.PECode = pECode;
            // Reassigns the same criteria object so the property setter runs again after the
            // nested PECode was edited.
            vm.RegisterInfoSearchDto = searchDto;
            await vm.InitOccupationalDiseaseSearch();
            // The search finishes before this lookup runs. If no row has a matching PECode, a stub
            // that carries only the code is passed on.
            var registerInfoSearchDto = vm.RegisterInfoSearchDtoList.FirstOrDefault(q => q.PECode == pECode)
                                        ?? new RegisterInfoSearchDTO { PECode = pECode };
            await vm.Detailed(registerInfoSearchDto);
        }
    }
}
