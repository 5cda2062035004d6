/*
 * Code-behind that creates an InformationListViewModel as its DataContext and, when the unit group
 * lookup changes, asks the view model to load that group's details by its GroupNumber.
 */
using VELRINIX.PEIS.Core;
using VELRINIX.PEIS.Core.Entities.TJ;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.PEClient.ViewModel;
using VELRINIX.PEIS.PEClient.ViewModel.PEAdministration;
using System.Windows.Controls;


namespace VELRINIX.PEIS.PEClient.View.PEAdministration
{
    /// <summary>
    /// InformationListView.xaml 的交互逻辑
    /// </summary>
    public partial class InformationListView : UserControl
    {
        public InformationListView()
        {
            InitializeComponent();
            //创建视点
            DataContext = ViewModelLocator.Create<InformationListViewModel>();
        }

        private void Group_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            InformationListViewModel viewmode = this.DataContext as InformationListViewModel;
            // SelectedItem may be null or not a UnitGroupDTO, for example when the lookup is
            // cleared; the as cast then yields null and no details are loaded.
            UnitGroupDTO unitGroupDTO = (sender as DevExpress.Xpf.Grid.LookUp.LookUpEdit).SelectedItem as UnitGroupDTO;
            if (unitGroupDTO != null)
            {
                viewmode.GetAllUnitGroupDetails(unitGroupDTO.GroupNumber);
            }
        }
    }
}
