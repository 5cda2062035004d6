/*
 * Wait indicator window: after loading its XAML it resolves a WaitIndicatorViewModel and calls
 * Init with itself, leaving DataContext untouched here.
 */
using VELRINIX.PEIS.PEClient.ViewModel;
using System.Windows;

namespace VELRINIX.PEIS.PEClient.View
{
    /// <summary>
    /// Interaction logic for WaitIndicatorView.xaml
    /// </summary>
    public partial class WaitIndicatorView : Window
    {
        public WaitIndicatorView()
        {
            InitializeComponent();
            var model = ViewModelLocator.Resolve<WaitIndicatorViewModel>();
            model.Init(this);
        }
    }
}
