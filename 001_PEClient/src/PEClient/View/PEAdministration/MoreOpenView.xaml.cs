/*
 * Code-behind that, when the unit group lookup changes, passes the selected group's GroupNumber to
 * the MoreOpenViewModel; unlike InformationListView, its constructor does not set a DataContext.
 */
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.PEClient.ViewModel.PEAdministration;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.PEAdministration
{
    /// <summary>
    /// MoreOpenView.xaml 的交互逻辑
    /// </summary>
    public partial class MoreOpenView : UserControl
    {
        public MoreOpenView()
        {
            InitializeComponent();
        }
        private void Group_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            MoreOpenViewModel viewmode = this.DataContext as MoreOpenViewModel;
            // A cleared or non-UnitGroupDTO selection gives null, and the view model is then not
            // called.
            var group = (sender as DevExpress.Xpf.Grid.LookUp.LookUpEdit).SelectedItem as UnitGroupDTO;
            if (group != null)
            {
                viewmode.GetAllUnitGroupDetails(group.GroupNumber);
            }
        }
    }
}
