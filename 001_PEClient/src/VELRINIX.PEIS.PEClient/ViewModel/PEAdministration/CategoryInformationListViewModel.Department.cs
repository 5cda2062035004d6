/*
 * Filters the combination-item list by department and keeps selections across filter changes. The
 * command takes the chosen department name and rebuilds CombinationList from the medical-plan
 * client service. It then marks items listed in RegisterInfoRecordDto.SelectedProjectCodes as
 * checked in CombinationKeepList. Finally it copies every checked flag from CombinationKeepList
 * onto the new list by item number. ItemsMenuName holds the last filter applied, so choosing the
 * same one again does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.PEIS.DTO;
using System.Collections.ObjectModel;
using System.Windows;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.PEClient.Extensions;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class CategoryInformationListViewModel : ViewModelBase
    {
        /// <summary>
        /// 科室
        /// </summary>
        public RelayCommand<string> DepartmentCmd
        {
            get
            {
                // Created once and cached in _departmentCmd, so every binding gets the same
                // command instance.
                return _departmentCmd ?? (_departmentCmd = new RelayCommand<string>(async str =>
                {
                    // Used only as the text of the failure warning, and nothing in the shown code
                    // changes it from "0".
                    var Ownname = "0";
                    try
                    {
                        // Skips the reload when this filter is already applied. ItemsMenuName is
                        // set only after a load succeeds, so a failed load can be retried with the
                        // same name.
                        if (ItemsMenuName == str) return;

                        if (str == "全部")
                        {
                            CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto().ToList());
                            // When showing everything, keeps only items whose Sign is "0".
                            CombinationList = new ObservableCollection<PEItemCodeDTO>(
                                CombinationList.Where(q => q.Sign == "0").ToList());
                            //选中
                            foreach (var selectedProjectCode in RegisterInfoRecordDto?.SelectedProjectCodes ?? new List<PEItemCodeDTO>())
                            {
                                CombinationKeepList.FirstOrDefault(q => q.ItemNumber.Trim() == selectedProjectCode.ItemNumber.Trim()).IsChecked = true;
                                // Sorting descending on the string form puts "True" ahead of
                                // "False", so items that are checked in CombinationList come
                                // first.
                                CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList.OrderByDescending(q => q.IsChecked.ToString()));

                            }
                        }
                        else
                        {

                            var dept = DepartmentCodeList.FirstOrDefault(q => q.DeptName == str);
                            if (dept != null)
                            {
                                // Both codes are trimmed before comparing, so codes padded with
                                // spaces on either side still match.
                                CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto().Where(q => q.DepartmentCode.Trim() == dept.DeptCode.Trim()).ToList());
                                //选中
                                if (RegisterInfoRecordDto?.SelectedProjectCodes == null)
                                    RegisterInfoRecordDto.SelectedProjectCodes = new List<PEItemCodeDTO>();
                                foreach (var selectedProjectCode in RegisterInfoRecordDto?.SelectedProjectCodes)
                                {
                                    // Only selections that belong to the chosen department are
                                    // marked.
                                    if (CombinationList.FirstOrDefault(q => q.ItemNumber.Trim() == selectedProjectCode.ItemNumber.Trim()) != null)
                                    {
                                        CombinationKeepList.FirstOrDefault(q => q.ItemNumber.Trim() == selectedProjectCode.ItemNumber.Trim()).IsChecked = true;
                                        CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList.OrderByDescending(q => q.IsChecked.ToString()));
                                    }
                                }
                            }
                            else
                                CombinationList = new ObservableCollection<PEItemCodeDTO>();
                        }

                        ItemsMenuName = str;

                        // Applies the checked flags to a copy, then replaces CombinationList once
                        // with the result.
                        var arrPackageList = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                        foreach (var combinationKeep in CombinationKeepList.Where(q => q.IsChecked))
                        {
                            // Unlike the earlier lookups, this match compares ItemNumber without
                            // trimming.
                            var match = arrPackageList.FirstOrDefault(q => q.ItemNumber == (combinationKeep.ItemNumber));
                            if (match != null)
                            {
                                match.IsChecked = true;
                            }
                        }

                        CombinationList = new ObservableCollection<PEItemCodeDTO>(arrPackageList);
                    }
                    catch (Exception)
                    {
                        // Shows the warning through the application dispatcher, so the window is
                        // created on the UI thread.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            NotificationExtensions.WarningNotificationWindow(
                                "提示", $"{Ownname}");
                        });
                    }
                }));
            }
        }
    }
}
