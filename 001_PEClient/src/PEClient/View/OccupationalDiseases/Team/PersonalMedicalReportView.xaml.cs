/*
 * Code-behind for a user control that only loads its XAML layout; it adds no logic of its own.
 */
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.OccupationalDiseases.Team
{
    /// <summary>
    /// PersonalMedicalReportView.xaml 的交互逻辑
    /// </summary>
    public partial class PersonalMedicalReport : UserControl
    {
        public PersonalMedicalReport()
        {
            InitializeComponent();
        }
    }
}
