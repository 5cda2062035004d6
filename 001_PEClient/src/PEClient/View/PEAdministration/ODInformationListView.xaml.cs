using VELRINIX.PEIS.CommonLibrary;
using VELRINIX.PEIS.Core;
using VELRINIX.PEIS.Core.Entities.TJ;
using VELRINIX.PEIS.Core.Entities.TJ.Index.Dto;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.Core.Entities.TJ.Visit.Dto;
using VELRINIX.PEIS.PEClient.Common.Control;
using VELRINIX.PEIS.PEClient.ViewModel;
using VELRINIX.PEIS.PEClient.ViewModel.PEAdministration;
using VELRINIX.PEIS.PEClient.WebApiShare;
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
