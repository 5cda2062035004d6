/*
 * Window that resolves a ProgressBarViewModel from ViewModelLocator and passes itself to the view
 * model's Init right after InitializeComponent; no DataContext is assigned here.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using VELRINIX.PEIS.PEClient.ViewModel;

namespace VELRINIX.PEIS.PEClient.View
{
    /// <summary>
    /// Interaction logic for ProgressBarView.xaml
    /// </summary>
    public partial class ProgressBarView : System.Windows.Window
    {
        public ProgressBarView()
        {
            InitializeComponent();
            var model=ViewModelLocator.Resolve<ProgressBarViewModel>();
            model.Init(this);
        }
    }
}
