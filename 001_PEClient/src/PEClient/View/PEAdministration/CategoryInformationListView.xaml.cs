/*
 * User control code-behind that attaches its view model only when Init is called, not at
 * construction. A lookup selection then makes that view model load the chosen group's details by
 * group number.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.LookUp;
using VELRINIX.PEIS.Core;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.PEClient.ViewModel;
using VELRINIX.PEIS.PEClient.ViewModel.PEAdministration;
using System.Windows;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.PEAdministration
{
    /// <summary>
    /// CategoryInformationListView.xaml 的交互逻辑
    /// </summary>
    public partial class CategoryInformationListView : UserControl
    {
        public CategoryInformationListView()
        {
            InitializeComponent();
        }
        public void Init()
        {
            this.DataContext = ViewModelLocator.Create<CategoryInformationListViewModel>();
        }
        /// <summary>
        /// Does nothing when the selection is empty or is not a UnitGroupDTO. Otherwise it relies
        /// on Init having run, because it uses DataContext as the view model.
        /// </summary>
        private void Group_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            var g = DataContext as CategoryInformationListViewModel;
            LookUpEdit Edt = sender as LookUpEdit;
            VELRINIX.PEIS.Core.Entities.TJ.Unit.UnitGroupDTO pd = Edt.SelectedItem as VELRINIX.PEIS.Core.Entities.TJ.Unit.UnitGroupDTO;
            if (pd != null)
            {
                g.GetAllUnitGroupDetails(pd.GroupNumber);
            }
        }
    }
}
