/*
 * Handles a click on a department menu entry by rebuilding the combination item list. The clicked
 * name selects either every item or only the items of the matching department, and in both cases
 * only items whose Sign is "0". Items already chosen on the registration record are marked checked
 * in CombinationKeepList, and the list is re-sorted. A final pass then copies every checked mark
 * from CombinationKeepList onto the new list. ItemsMenuName keeps the last handled name so that a
 * repeated click does nothing.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class ODInformationListViewModel : ViewModelBase
    {
        #region 方法
        /// <summary>
        /// 获取科室列表点击事件
        /// </summary>
        public RelayCommand<string> DepartmentCmd
        {
            get
            {
                // The command is built on first access and cached in _departmentCmd, so every read
                // of the property returns the same instance.
                return _departmentCmd ?? (_departmentCmd = new RelayCommand<string>(async (str) =>
                {
                    // Clicking the entry that is already shown skips the whole reload.
                    if (ItemsMenuName == str)
                    {
                        return;
                    }
                    // "全部" means all, so no department filter is applied.
                    if (str == "全部")
                    {
                        this.CombinationList = new ObservableCollection<PEItemCodeDTO>(this._medicalPlanClientServices.GetAllCombinationListDto().ToList());
                        this.CombinationList = new ObservableCollection<PEItemCodeDTO>(this.CombinationList.Where(q => q.Sign == "0").ToList());
                        foreach (var selectedProjectCode in this.RegisterInfoRecordDto.SelectedProjectCodes)
                        {
                            // Item numbers are compared after trimming, so a selected "A01 "
                            // matches a stored "A01".
                            var combinationKeep = this.CombinationKeepList.FirstOrDefault(q => q.ItemNumber.Trim() == selectedProjectCode.ItemNumber.Trim());
                            if (combinationKeep != null) combinationKeep.IsChecked = true;
                            // Sorting the strings "True" and "False" in descending order puts
                            // checked items first.
                            this.CombinationList = new ObservableCollection<PEItemCodeDTO>(this.CombinationList.OrderByDescending(q => q.IsChecked.ToString()));
                        }
                    }
                    else
                    {

                        // The department is looked up by its display name; a name with no match
                        // falls through to an empty list.
                        var dept = this.DepartmentCodeList.FirstOrDefault(q => q.DeptName == str);
                        if (dept != null)
                        {
                            // Both department codes are trimmed before they are compared.
                            this.CombinationList = new ObservableCollection<PEItemCodeDTO>(this._medicalPlanClientServices.GetAllCombinationListDto()
                                .Where(q => q.DepartmentCode.Trim() == dept.DeptCode.Trim() && q.Sign == "0").ToList());
                            foreach (var selectedProjectCode in this.RegisterInfoRecordDto.SelectedProjectCodes)
                            {
                                if (this.CombinationList.FirstOrDefault(q => q.ItemNumber.Trim() == selectedProjectCode.ItemNumber.Trim()) != null)
                                {

                                    this.CombinationKeepList.FirstOrDefault(q => q.ItemNumber.Trim() == selectedProjectCode.ItemNumber.Trim()).IsChecked = true;
                                    this.CombinationList = new ObservableCollection<PEItemCodeDTO>(this.CombinationList.OrderByDescending(q => q.IsChecked.ToString()));
                                }
                            }
                        }
                        else
                        {
                            this.CombinationList = new ObservableCollection<PEItemCodeDTO>();
                        }
                    }
                    // The name is recorded only after the list has been rebuilt.
                    ItemsMenuName = str;
                    var tempList = new ObservableCollection<PEItemCodeDTO>(this.CombinationList);
                    foreach (var combinationKeep in this.CombinationKeepList.Where(q => q.IsChecked))
                    {
                        // Here item numbers are compared exactly, without the trimming used above.
                        var temp = tempList.FirstOrDefault(q => q.ItemNumber == combinationKeep.ItemNumber);
                        if (temp != null)
                        {
                            temp.IsChecked = true;
                        }

                    }
                    this.CombinationList = new ObservableCollection<PEItemCodeDTO>(tempList);
                }, false));
            }
        }

        #endregion

    }
}
