/*
 * Code-behind for a view that loads examination results for one examinee code: pressing Enter in
 * the code editor passes its text to Init, which writes it into the view model's EPCode and starts
 * the view model's InitAsync.
 */
using VELRINIX.PEIS.PEClient.ViewModel.OccupationalDiseases;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;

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
            // DataContext must already be an ExaminationResultViewModel; this method does not
            // create one.
            var vm = DataContext as ExaminationResultViewModel;
            vm.EPCode = code;
            vm.InitAsync();
        }

        /// <summary>
        /// 输入体检号回车：加载该体检者的检查结果
        /// </summary>
        private void EPCode_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                Init(((TextEdit)sender).Text);
            }
        }
    }
}
