using VELRINIX.PEIS.PEClient.ViewModel.OccupationalDiseases;
using System.Windows;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.OccupationalDiseases.Team
{
    /// <summary>
    /// ExaminationResultView.xaml 的交互逻辑
    /// </summary>
    public partial class ExaminationResult : UserControl
    {
        public ExaminationResult()
        {
            InitializeComponent();
           
        }

        public void Init(string code)
        {            
            var vm = DataContext as ExaminationResultViewModel;
            vm.EPCode = code;
            vm.InitAsync();
        }
    }
}
