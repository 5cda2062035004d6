/*
 * Code-behind for the questionnaire batch result view; its constructor only loads the XAML-defined
 * layout and sets no data context here.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight.Messaging;
using VELRINIX.PEIS.PEClient.Model;
using VELRINIX.PEIS.PEClient.Model.Dict;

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
