/*
 * Code-behind for a camera window that hands its own window handle and the picture box handle to
 * the view model once loaded.
 */
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight.Messaging;
using NLog;
using NLog.Targets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using VELRINIX.PEIS.PEClient.ViewModel.PEAdministration;
namespace VELRINIX.PEIS.PEClient.View.PEAdministration
{
    /// <summary>
    /// Interaction logic for EloamView.xaml
    /// </summary>
    public partial class EloamView : Window
    {
        public EloamView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 窗口句柄就绪后初始化相机：窗口句柄接收设备消息，图片框显示视频和快照
        /// </summary>
        private void EloamView_Loaded(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as EloamViewModel;
            if (viewModel != null)
            {
                // Both handles are read in Loaded, after the window has been shown. If DataContext
                // is not an EloamViewModel, init is never called.
                viewModel.init(new WindowInteropHelper(this).Handle, imgPicture.Handle);
            }
        }
    }
}
