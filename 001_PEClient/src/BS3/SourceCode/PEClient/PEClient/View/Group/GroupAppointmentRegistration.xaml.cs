/*
 * Code-behind for group appointment registration that turns editor changes into queries on a
 * GroupAppointmentRegistrationModel made by ViewModelLocator and kept as DataContext, which each
 * handler casts back. initAsync awaits the model's InitAsync before loading the unfiltered group
 * list. Picking a unit reloads that unit's groups and departments. The sex combo and name box
 * choose between searching by name, by name and sex, by sex alone, or with no filter, passing sex
 * as "1" or "2".
 */
using System;
using System.Threading.Tasks;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.LookUp;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.PEClient.ViewModel.Group;
using System.Windows;

namespace VELRINIX.PEIS.PEClient.View.Group
{
    public partial class GroupAppointmentRegistration
    {
        public GroupAppointmentRegistration()
        {
            InitializeComponent();
            DataContext = PEClient.ViewModel.ViewModelLocator.Create<GroupAppointmentRegistrationModel>();
            cbSex.SelectedIndex = 0;
            // A constructor cannot await, so loading is started here and the window appears before
            // the data arrives.
            initAsync();
        }
        public async Task initAsync()
        {

            var data = DataContext as GroupAppointmentRegistrationModel;
            await data.InitAsync();
            data.GetCondtionGroup();

        }
        /// <summary>
        /// 选择单位
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tTJDW_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            var vm = DataContext as GroupAppointmentRegistrationModel;
     
            // Both as-casts give null for another sender or item, so nothing reloads until a unit
            // is actually selected.
            var unit = (sender as LookUpEdit)?.SelectedItem as UnitCodeDTO;
            if (unit!= null)
            {
                vm.GetAllUnitGroup(unit.UnitNumber);
                vm.GetAllDepartment(unit.UnitNumber);
            }
        }
        private void cbSex_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            var vm = DataContext as GroupAppointmentRegistrationModel;
            var str = (sender as ComboBoxEdit).EditValue.ToString();
            // With a name typed, changing sex reruns the name search; otherwise it re-filters the
            // whole group list by sex.
            if (txtName.Text.Length > 0)
            {
                if (str == "全部")
                {
                    vm.GetSearchName(txtName.Text);
                }
                else
                {
                    string sex;
                    // Only 男 maps to "1"; any other value besides 全部 maps to "2".
                    if (str == "男") { sex = "1"; } else { sex = "2"; }
                    vm.GetSearchNameSex(txtName.Text, sex);
                }              
            }
            else
            {
                if (str == "全部")
                    vm.GetCondtionGroup();
                else 
                {
                    string sex;
                    if (str == "男") { sex = "1"; } else { sex = "2"; }
                    vm.GetCondtionGroupSex(sex);
                }              
            }
        }
        /// <summary>
        /// 搜索姓名
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtName_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            var vm = DataContext as GroupAppointmentRegistrationModel;
            if (txtName.Text.Length > 0)
            {
                if (cbSex.Text == "全部")
                {
                    vm.GetSearchName(txtName.Text);
                }
                else 
                {
                    string sex;
                    if (cbSex.Text == "男") { sex = "1"; } else { sex = "2"; }
                    vm.GetSearchNameSex(txtName.Text,sex);
                }              
            }
            else
            {
                // An empty name returns to the unfiltered list regardless of the selected sex.
                vm.GetCondtionGroup();
            }
        }
    }
}
