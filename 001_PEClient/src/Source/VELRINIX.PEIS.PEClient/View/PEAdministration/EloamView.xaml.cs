using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight.Messaging;
using VELRINIX.PEIS.Core.Entities.PE;
using NLog;
using NLog.Targets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
namespace VELRINIX.PEIS.PEClient.View.PEAdministration
{
    /// <summary>
    /// Interaction logic for EloamView.xaml
    /// </summary>
    public partial class EloamView : Window
    {

    }
}
