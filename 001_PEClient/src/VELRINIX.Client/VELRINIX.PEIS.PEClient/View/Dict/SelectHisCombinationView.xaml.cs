/*
 * Gives the HIS combination picker window to its view model, and forwards key presses in the
 * search box to the view model's command.
 */
using System.Windows;
using System.Windows.Input;
using VELRINIX.PEIS.PEClient.ViewModel.Dict;

namespace VELRINIX.PEIS.PEClient.View.Dict
{
    /// <summary>
    /// SelectHisCombinationView.xaml 的交互逻辑
    /// </summary>
    public partial class SelectHisCombinationView : Window
    {
        public SelectHisCombinationView()
        {
            InitializeComponent();
            // Read after InitializeComponent; if DataContext is not a
            // SelectHisCombinationViewModel, Init is skipped.
            var vm = DataContext as SelectHisCombinationViewModel;
            vm?.Init(this);
        }

        /// <summary>
        /// his检查组合输入框回车查询
        /// </summary>
        private void txtSelectHisCombination_KeyDown(object sender, KeyEventArgs e)
        {
            var vm = DataContext as SelectHisCombinationViewModel;
            // Every key, not only Enter, is forwarded, with its KeyEventArgs as the command
            // parameter.
            vm?.EnterSelectCommand.Execute(e);
        }
    }
}
