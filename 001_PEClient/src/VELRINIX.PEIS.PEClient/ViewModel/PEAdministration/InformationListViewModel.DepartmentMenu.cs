/*
 * Builds the department menu command, which rebuilds the visible combination item list for a
 * chosen department and restores check marks from the registration's selected items. Choosing "全部"
 * lists every item whose Sign is "0", a known department name lists only that department's items,
 * and any other name gives an empty list. ItemsMenuName holds the last choice, so choosing the
 * same entry again does nothing.
 */
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class InformationListViewModel : ViewModelBase
    {
        #region 科室菜单
        public RelayCommand<string> DepartmentCmd
        {
            get
            {
                // The command is created on the first get and cached in _departmentCmd, so later
                // gets return the same instance.
                return _departmentCmd ?? (_departmentCmd = new RelayCommand<string>(async str =>
                {
                    if (ItemsMenuName == str) return;
                    if (str == "全部")//全部
                    {
                        CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto().Where(q => q.Sign == "0").ToList());
                        foreach (var selectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes)
                        {
                            CombinationKeepList.FirstOrDefault(q => q.ItemNumber.Trim() == selectedProjectCode.ItemNumber.Trim()).IsChecked =
                                true;
                            // Sorting by IsChecked.ToString() descending puts "True" ahead of
                            // "False", so checked items come first; the list is re-sorted after
                            // each selected code is marked.
                            CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList.OrderByDescending(q => q.IsChecked.ToString()));
                        }
                    }
                    else//具体科室
                    {
                        var dept = DepartmentCodeList.FirstOrDefault(q => q.DeptName == str);
                        if (dept != null)
                        {
                            CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto().Where(q => q.Sign == "0").Where(q => q.DepartmentCode.Trim() == dept.DeptCode.Trim()).ToList());
                            foreach (var selectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes)
                            {
                                // Only selected codes that appear in this department's list get
                                // marked in the keep list, so items from other departments are
                                // left unchanged.
                                if (CombinationList.FirstOrDefault(q => q.ItemNumber.Trim() == selectedProjectCode.ItemNumber.Trim()) != null)
                                {
                                    CombinationKeepList.FirstOrDefault(q => q.ItemNumber.Trim() == selectedProjectCode.ItemNumber.Trim()).IsChecked = true;
                                    CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList.OrderByDescending(q => q.IsChecked.ToString()));//重新排序
                                }
                            }
                        }
                        else
                        {
                            CombinationList = new ObservableCollection<PEItemCodeDTO>();
                        }

                    }
                    // The name is recorded only after the list has been rebuilt.
                    ItemsMenuName = str;
                    var tempCombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                    // Each checked keep-list entry whose ItemNumber exactly matches an item in the
                    // copy marks that item as checked. This comparison is untrimmed, unlike the
                    // earlier ones.
                    foreach (var combinationKeep in CombinationKeepList.Where(q => q.IsChecked))
                    {
                        var currDeptCombination = tempCombinationList.FirstOrDefault(q => q.ItemNumber == combinationKeep.ItemNumber);
                        if (currDeptCombination != null)
                        {
                            currDeptCombination.IsChecked = true;
                        }
                    }
                    CombinationList = new ObservableCollection<PEItemCodeDTO>(tempCombinationList);
                }, false));
            }
        }
        #endregion
    }
}
