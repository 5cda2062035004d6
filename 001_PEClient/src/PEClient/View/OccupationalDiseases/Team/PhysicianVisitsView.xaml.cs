/*
 * Code-behind that creates a PhysicianVisitsViewModel through ViewModelLocator, sets it as
 * DataContext, then calls Init to start the view model's occupational disease search setup.
 */
using VELRINIX.PEIS.PEClient.ViewModel;
using VELRINIX.PEIS.PEClient.ViewModel.OccupationalDiseases.Team;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.OccupationalDiseases.Team
{
    /// <summary>
    /// PhysicianVisits.xaml 的交互逻辑
    /// </summary>
    public partial class PhysicianVisits : UserControl
    {
        public PhysicianVisits()
        {
            InitializeComponent();

            // Set before Init, because Init reads the view model back from DataContext.
            DataContext = ViewModelLocator.Create<PhysicianVisitsViewModel>();

            Init();
        }

        public async Task Init()
        {
            var VM = DataContext as PhysicianVisitsViewModel;
            await VM.InitOccupationalDiseaseSearch();
        }


    }
}
