using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight.Messaging;
using VELRINIX.Extranet.Dtos;
using VELRINIX.Extranet.Dtos.EForm;
using VELRINIX.Extranet.Requests.RequestExtensions;
using VELRINIX.PEIS.DTO.Pathologys;
using VELRINIX.PEIS.PEClient.Common.Helpers;
using VELRINIX.PEIS.PEClient.Controls;
using VELRINIX.PEIS.PEClient.Model;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.Model.Report;
using VELRINIX.PEIS.PEClient.Tools;
using VELRINIX.PEIS.PEClient.ViewModel.EForm;

namespace VELRINIX.PEIS.PEClient.View.EFrom
{
    /// <summary>
    /// 问卷批量结果界面
    /// </summary>
    public partial class EFromResultView
    {
        /// <summary>
        /// 问卷批量结果界面
        /// </summary>
        public EFromResultView()
        {
            InitializeComponent();
        }
    }
}
