/*
 * Code-behind that loads its XAML and carries one public flag, isAdd, marking whether the control
 * is in add mode or query mode; it starts true, meaning add.
 */
using VELRINIX.PEIS.Core;
using VELRINIX.PEIS.Core.Entities.TJ;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.PEClient.ViewModel;
using VELRINIX.PEIS.PEClient.ViewModel.PEAdministration;
using System.Windows;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.PEAdministration
{
    /// <summary>
    /// ODInformationListView.xaml 的交互逻辑
    /// </summary>
    public partial class ODInformationListView : UserControl
    {
        /// <summary>
        /// 添加还是查询
        /// </summary>
        public bool isAdd = true;

        public ODInformationListView()
        {
            InitializeComponent();
        }
    }
}
