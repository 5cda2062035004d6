/*
 * Reacts to ticking or unticking one combination item and keeps every list that depends on the
 * current selection in step. A tick adds the item to the plan, selected-code and display lists. It
 * then builds a summary row, a charge row, a parent record-detail row and one record-detail row
 * per member project found through CombinationDetails and ProjectCodeDtos, skipping project
 * numbers that already have a row. A tick on an item already in SelectedItems instead warns and
 * clears the tick again. An untick removes the item from the selection lists and then rebuilds:
 * through GetAllUnitGroupDetails when PEType is false, or by reapplying the medical plan or
 * regenerating every row from SelectedProjectCodes when it is true.
 */
using AutoMapper;
using DevExpress.Xpf.Core;
using DevExpress.XtraPrinting;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.ViewModel.PEAdministration;
using VELRINIX.PEIS.WebFramework.Enums;
using NLog;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class InformationListViewModel : ViewModelBase
    {
        /// <summary>
        /// 选择项目代码
        /// </summary>
        public void ChoiceProjectCode(PEItemCodeDTO peProjectCodeDto)
        {
            // The two PEType branches share most steps. They differ in how CombinationKeepList is
            // updated and in how the remaining rows are rebuilt after an untick, so a change to
            // the add path usually has to be made in both.
            if (!PEType)
            {
                // Both plan and selected-code lists may arrive null on a fresh registration; they
                // are created here so the Add and FirstOrDefault calls below never run on null.
                if (RegisterInfoRecordDto.MedicalPlanProjectCodeDtos == null)
                {
                    RegisterInfoRecordDto.MedicalPlanProjectCodeDtos = new List<PEItemCodeDTO>();
                }
                if (RegisterInfoRecordDto.SelectedProjectCodes == null)
                {
                    RegisterInfoRecordDto.SelectedProjectCodes = new List<PEItemCodeDTO>();
                }

                // CombinationKeepList is turned into a list, the matching entry gets the new tick
                // state, and a new ObservableCollection is assigned so the property setter runs.
                // The item number must exist in CombinationKeepList: FirstOrDefault returns null
                // otherwise and the assignment throws.
                List<PEItemCodeDTO> peItemCodeDtos = CombinationKeepList.MapToList<PEItemCodeDTO>();
                peItemCodeDtos.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber).IsChecked = peProjectCodeDto.IsChecked;
                CombinationKeepList = new ObservableCollection<PEItemCodeDTO>(peItemCodeDtos);

                // IsChecked on the argument carries the new state: true means the user ticked the
                // item, false means it was unticked.
                if (peProjectCodeDto.IsChecked)
                {
                    // Duplicates are detected by ItemNumber only, so the same combination cannot
                    // appear twice in SelectedItems even if it comes in as a different object.
                    if (SelectedItems.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber) != null)
                    {
                        // Dispatcher.Invoke runs the warning synchronously on the UI thread, so
                        // the notification window can be shown even when this method is reached
                        // from another thread.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            NotificationExtensions.WarningNotificationWindow("提示", "该项目已经添加过了,不能重复添加");
                        });
                        // The rejected tick is undone in both CombinationList and
                        // CombinationKeepList, each by copying into a new collection and
                        // reassigning it, so the check box goes back to unticked in the bound
                        // views.
                        ObservableCollection<PEItemCodeDTO> peItemCodeDtos1 = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                        peItemCodeDtos1.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber).IsChecked = false;
                        CombinationList = peItemCodeDtos1;

                        List<PEItemCodeDTO> peItemCodeDtos2 = CombinationKeepList.MapToList<PEItemCodeDTO>();
                        peItemCodeDtos2.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber).IsChecked = false;
                        CombinationKeepList = new ObservableCollection<PEItemCodeDTO>(peItemCodeDtos2);
                    }
                    else
                    {
                        // Items added one by one are tagged with ProjectType "自选", which marks
                        // them apart from items that come from a medical plan.
                        peProjectCodeDto.ProjectType = "自选";
                        // The same DTO instance goes into all four lists, so a later change to one
                        // of its properties is seen through every list.
                        RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.Add(peProjectCodeDto);
                        RegisterInfoRecordDto.SelectedProjectCodes.Add(peProjectCodeDto);
                        SelectedItems.Add(peProjectCodeDto);
                        SelectedItemsKeep.Add(peProjectCodeDto);

                        //客户端查看的肯定是报告,加到汇总信息里
                        MedicalSummaryDTO medicalSummaryDto = new MedicalSummaryDTO()
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                            SettlementMark = "0",
                            PictureStatus = PictureStatusEnum.未审核.EnumValueToString(),
                            CombinationNumber = peProjectCodeDto.ItemNumber,
                            DepartmentCode = peProjectCodeDto.DepartmentCode,
                        };
                        // One summary row per combination, keyed by PECode and CombinationNumber,
                        // with SettlementMark "0" and the not-yet-reviewed picture status.
                        RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummaryDto);

                        // The parent row describes the combination itself: ProjectNumber and
                        // CombinationCode are both the item number and IsCombination is "1". The
                        // member project rows built below point back to it through
                        // CombinationCode.
                        MedicalRecordDetailDTO medicalRecordDetailParentDto = new MedicalRecordDetailDTO()
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                            ProjectNumber = peProjectCodeDto.ItemNumber,
                            CombinationCode = peProjectCodeDto.ItemNumber,
                            EntryName = peProjectCodeDto.EntryName,
                            DepartmentCode = peProjectCodeDto.DepartmentCode,
                            Result = peProjectCodeDto.DefaultResults,
                            IsCombination = "1"
                        };

                        //添加计费信息
                        ChargeDetailedDTO chargeDetailedDto = new ChargeDetailedDTO()
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                            ItemCode = peProjectCodeDto.ItemNumber,
                            ItemName = peProjectCodeDto.EntryName,
                            ItemType = "2",
                            DeptCode = peProjectCodeDto.DepartmentCode
                        };
                        // The charge row is added with no duplicate check, unlike the
                        // record-detail rows, so each successful tick adds exactly one charge line
                        // with ItemType "2".
                        ChargeDetailedDtos.Add(chargeDetailedDto);
                        // The parent row is only added when no record detail with the same
                        // ProjectNumber exists yet, so a combination already brought in by a plan
                        // keeps its existing row.
                        if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailParentDto.ProjectNumber) == null)
                        {
                            RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailParentDto);
                        }

                        // CombinationDetails maps combination numbers to their member project
                        // numbers; this Where is lazy and is evaluated by the foreach below.
                        IEnumerable<PEItemGroupRelaDTO> combinationDetails = CombinationDetails.Where(q => q.CombinationNumber == peProjectCodeDto.ItemNumber);

                        foreach (PEItemGroupRelaDTO combinationDetail in combinationDetails)
                        {
                            // Member projects that have no entry in ProjectCodeDtos are skipped
                            // silently, so they get no record-detail row.
                            PEItemCodeDTO itemCode = ProjectCodeDtos.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                            if (itemCode != null)
                            {
                                // A project shared by two combinations gets only one detail row,
                                // belonging to whichever combination added it first.
                                if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == combinationDetail.ProjectNumber) == null)
                                {
                                    // Unit, order, default result and department come from the
                                    // project definition in ProjectCodeDtos, not from the group
                                    // relation; DisplayOrder is used for both DisplayOrder and
                                    // CombinationOrder.
                                    MedicalRecordDetailDTO medicalRecordDetailDto = new MedicalRecordDetailDTO()
                                    {
                                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                        ProjectNumber = combinationDetail.ProjectNumber,
                                        CombinationCode = combinationDetail.CombinationNumber.ToString(),
                                        EntryName = itemCode.EntryName,
                                        ProjectUnit = itemCode.ProjectUnit,
                                        IsCombination = itemCode.Combination,
                                        DisplayOrder = itemCode.DisplayOrder,
                                        Result = itemCode.DefaultResults,
                                        DepartmentCode = itemCode.DepartmentCode,
                                        CombinationOrder = itemCode.DisplayOrder
                                        
                                    };
                                    // The reference range is filled only when at least one limit
                                    // is above zero. Example: lower 3.9 and upper 6.1 give
                                    // "3.9-6.1"; lower 0 and upper 10 give "0.0-10.0"; both zero
                                    // leave ReferenceRange unset.
                                    if (medicalRecordDetailDto.ReferenceRange == null)
                                    {
                                        if (itemCode.ReferenceUpperLimit > 0 || itemCode.ReferenceLowerLimit > 0)
                                        {
                                            medicalRecordDetailDto.ReferenceRange = itemCode.ReferenceLowerLimit.ToString("0.0") + "-" + itemCode.ReferenceUpperLimit.ToString("0.0");
                                        }
                                    }

                                    // Repeats the existence check made just above before adding,
                                    // so the list never holds two rows with the same
                                    // ProjectNumber.
                                    if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailDto.ProjectNumber) == null)
                                    {
                                        RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailDto);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Untick path. The removal is by the item number's first match; when nothing
                    // matches, Remove receives null and the list is left unchanged.
                    PEItemCodeDTO selectedProjectCode = RegisterInfoRecordDto.SelectedProjectCodes.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber);
                    RegisterInfoRecordDto.SelectedProjectCodes.Remove(selectedProjectCode);

                    // The item number is kept before the parameter is reused, because the lookups
                    // below reassign peProjectCodeDto.
                    var itemNumber = peProjectCodeDto.ItemNumber;
                    // Remove matches by Equals, so the instance actually held in SelectedItems is
                    // found by item number first rather than removing the argument, which may be a
                    // different object with the same number.
                    peProjectCodeDto = SelectedItems.FirstOrDefault(q => q.ItemNumber == itemNumber);
                    SelectedItems.Remove(peProjectCodeDto);

                    // SelectedItemsKeep is searched on its own because it may hold a different
                    // instance than SelectedItems for the same item number.
                    peProjectCodeDto = SelectedItemsKeep.FirstOrDefault(q => q.ItemNumber == itemNumber);
                    SelectedItemsKeep.Remove(peProjectCodeDto);

                    // The untick here only touches the selection lists; summary, charge and
                    // record-detail rows are not removed directly and are left to
                    // GetAllUnitGroupDetails, called with the registration's group number.
                    GetAllUnitGroupDetails(RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber);
                }
            }
            else
            {
                if (RegisterInfoRecordDto.MedicalPlanProjectCodeDtos == null)
                {
                    RegisterInfoRecordDto.MedicalPlanProjectCodeDtos = new List<PEItemCodeDTO>();
                }
                if (RegisterInfoRecordDto.SelectedProjectCodes == null)
                {
                    RegisterInfoRecordDto.SelectedProjectCodes = new List<PEItemCodeDTO>();
                }

                // Unlike the other branch, the tick state is written straight into the existing
                // CombinationKeepList entry, with no new collection assigned. The item number must
                // be present, or the null result throws.
                CombinationKeepList.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber).IsChecked = peProjectCodeDto.IsChecked;

                if (peProjectCodeDto.IsChecked)
                {
                    // Same duplicate rule as the other branch: a second tick on an item number
                    // already in SelectedItems is refused and un-ticked in both combination lists.
                    if (SelectedItems.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber) != null)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            NotificationExtensions.WarningNotificationWindow("提示", "该项目已经添加过了,不能重复添加");
                        });
                        ObservableCollection<PEItemCodeDTO> peItemCodeDtos1 = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                        peItemCodeDtos1.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber).IsChecked = false;
                        CombinationList = peItemCodeDtos1;

                        List<PEItemCodeDTO> peItemCodeDtos2 = CombinationKeepList.MapToList<PEItemCodeDTO>();
                        peItemCodeDtos2.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber).IsChecked = false;
                        CombinationKeepList = new ObservableCollection<PEItemCodeDTO>(peItemCodeDtos2);
                    }
                    else
                    {
                        // Adding follows the same steps as the other branch; only the order
                        // differs, with the charge row built before the parent record-detail row.
                        peProjectCodeDto.ProjectType = "自选";
                        RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.Add(peProjectCodeDto);
                        RegisterInfoRecordDto.SelectedProjectCodes.Add(peProjectCodeDto);
                        SelectedItems.Add(peProjectCodeDto);
                        SelectedItemsKeep.Add(peProjectCodeDto);

                        //客户端查看的肯定是报告,加到汇总信息里
                        MedicalSummaryDTO medicalSummaryDto = new MedicalSummaryDTO()
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                            SettlementMark = "0",
                            PictureStatus = PictureStatusEnum.未审核.EnumValueToString(),
                            CombinationNumber = peProjectCodeDto.ItemNumber,
                            DepartmentCode = peProjectCodeDto.DepartmentCode,
                        };
                        // One summary row per added combination; no duplicate check is made here,
                        // and rows are not removed on untick until the rebuild below discards
                        // them.
                        RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummaryDto);

                        //添加计费信息
                        ChargeDetailedDTO chargeDetailedDto = new ChargeDetailedDTO()
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                            ItemCode = peProjectCodeDto.ItemNumber,
                            ItemName = peProjectCodeDto.EntryName,
                            ItemType = "2",
                            DeptCode = peProjectCodeDto.DepartmentCode
                        };
                        // Charge rows are appended without a duplicate check; the untick rebuild
                        // below starts a new charge list and re-adds them.
                        ChargeDetailedDtos.Add(chargeDetailedDto);

                        MedicalRecordDetailDTO medicalRecordDetailParentDto = new MedicalRecordDetailDTO()
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                            ProjectNumber = peProjectCodeDto.ItemNumber,
                            CombinationCode = peProjectCodeDto.ItemNumber,
                            EntryName = peProjectCodeDto.EntryName,
                            DepartmentCode = peProjectCodeDto.DepartmentCode,
                            Result = peProjectCodeDto.DefaultResults,
                            IsCombination = "1"
                        };
                        // The parent row is added only when its project number has no row yet.
                        if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailParentDto.ProjectNumber) == null)
                        {
                            RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailParentDto);
                        }

                        // Member projects of the combination are expanded into detail rows with
                        // the same skipping rules as the other branch.
                        IEnumerable<PEItemGroupRelaDTO> combinationDetails = CombinationDetails.Where(q => q.CombinationNumber == peProjectCodeDto.ItemNumber);

                        foreach (PEItemGroupRelaDTO combinationDetail in combinationDetails)
                        {
                            // Projects missing from ProjectCodeDtos get no row.
                            PEItemCodeDTO itemCode = ProjectCodeDtos.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                            if (itemCode != null)
                            {
                                if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == combinationDetail.ProjectNumber) == null)
                                {
                                    MedicalRecordDetailDTO medicalRecordDetailDto = new MedicalRecordDetailDTO()
                                    {
                                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                        ProjectNumber = combinationDetail.ProjectNumber,
                                        CombinationCode = combinationDetail.CombinationNumber.ToString(),
                                        EntryName = itemCode.EntryName,
                                        ProjectUnit = itemCode.ProjectUnit,
                                        IsCombination = itemCode.Combination,
                                        DisplayOrder = itemCode.DisplayOrder,
                                        Result = itemCode.DefaultResults,
                                        DepartmentCode = itemCode.DepartmentCode,
                                        CombinationOrder = itemCode.DisplayOrder
                                    };
                                    // Example: limits 0.5 and 1.25 give a range starting "0.5-";
                                    // both limits zero or below give no range.
                                    if (medicalRecordDetailDto.ReferenceRange == null)
                                    {
                                        if (itemCode.ReferenceUpperLimit > 0 || itemCode.ReferenceLowerLimit > 0)
                                        {
                                            medicalRecordDetailDto.ReferenceRange = itemCode.ReferenceLowerLimit.ToString("0.0") + "-" + itemCode.ReferenceUpperLimit.ToString("0.0");
                                        }
                                    }

                                    // Checked again before adding, so ProjectNumber stays unique
                                    // in the detail list.
                                    if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailDto.ProjectNumber) == null)
                                    {
                                        RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailDto);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The untick removes the item from SelectedProjectCodes first, because the
                    // rebuild below works only from what is left there.
                    PEItemCodeDTO selectedProjectCode = RegisterInfoRecordDto.SelectedProjectCodes.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber);
                    RegisterInfoRecordDto.SelectedProjectCodes.Remove(selectedProjectCode);

                    var itemNumber = peProjectCodeDto.ItemNumber;
                    // Looked up by item number so that the exact instance in each display list is
                    // removed.
                    peProjectCodeDto = SelectedItems.FirstOrDefault(q => q.ItemNumber == itemNumber);
                    SelectedItems.Remove(peProjectCodeDto);

                    peProjectCodeDto = SelectedItemsKeep.FirstOrDefault(q => q.ItemNumber == itemNumber);
                    SelectedItemsKeep.Remove(peProjectCodeDto);



                    //只剩下体检套餐项目了就选中默认的体检方案并把体检方案的项目列表化到右侧
                    if (RegisterInfoRecordDto.MedicalPlanTypeDto != null)
                    {
                        // With a plan on the registration, the plan is marked ticked and
                        // ChoiceMedicalPlan is handed the rebuild of the lists from the plan.
                        RegisterInfoRecordDto.MedicalPlanTypeDto.IsChecked = true;
                        ChoiceMedicalPlan(RegisterInfoRecordDto.MedicalPlanTypeDto);
                    }
                    else
                    {
                        // Without a plan, every derived list is replaced with a new empty one, and
                        // the rows are then regenerated from the remaining SelectedProjectCodes.
                        // New collection instances are assigned here rather than cleared, so bound
                        // views pick up the new objects through the setters.
                        SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                        SelectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();
                        RegisterInfoRecordDto.MedicalPlanProjectCodeDtos = new List<PEItemCodeDTO>();

                        //要么有选中方案，要么有自选的项目
                        RegisterInfoRecordDto.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
                        // Charges are dropped and rebuilt too, so the charge lines afterwards
                        // match exactly the remaining selected items, one per item.
                        ChargeDetailedDtos = new List<ChargeDetailedDTO>();
                        RegisterInfoRecordDto.MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>();

                        // SelectedProjectCodes was created at the top of this branch if null, so
                        // this loop runs unless something set it back to null; with an empty list
                        // every derived list stays empty.
                        if (RegisterInfoRecordDto.SelectedProjectCodes != null)
                        {
                            foreach (var SelectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes)
                            {
                                // Each remaining item is tagged "自选" again and put into the
                                // display and plan lists, in the order of SelectedProjectCodes.
                                SelectedProjectCode.ProjectType = "自选";
                                SelectedItems.Add(SelectedProjectCode);
                                SelectedItemsKeep.Add(SelectedProjectCode);
                                RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.Add(SelectedProjectCode);

                                //客户端查看的肯定是报告,加到汇总信息里
                                MedicalSummaryDTO medicalSummaryDto = new MedicalSummaryDTO()
                                {
                                    PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                    SettlementMark = "0",
                                    PictureStatus = PictureStatusEnum.未审核.EnumValueToString(),
                                    CombinationNumber = SelectedProjectCode.ItemNumber,
                                    DepartmentCode = SelectedProjectCode.DepartmentCode,
                                };
                                // Summary rows are regenerated one per remaining item, with the
                                // same settlement mark and unreviewed picture status as on the add
                                // path.
                                RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummaryDto);

                                //添加计费信息
                                ChargeDetailedDTO chargeDetailedDto = new ChargeDetailedDTO()
                                {
                                    PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                    ItemCode = SelectedProjectCode.ItemNumber,
                                    ItemName = SelectedProjectCode.EntryName,
                                    ItemType = "2",
                                    DeptCode = SelectedProjectCode.DepartmentCode
                                };
                                // One charge row per remaining item, ItemType "2".
                                ChargeDetailedDtos.Add(chargeDetailedDto);

                                // The parent row is rebuilt for each item; the check below keeps
                                // it unique by project number across all items.
                                MedicalRecordDetailDTO medicalRecordDetailParentDto = new MedicalRecordDetailDTO()
                                {
                                    PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                    ProjectNumber = SelectedProjectCode.ItemNumber,
                                    CombinationCode = SelectedProjectCode.ItemNumber,
                                    EntryName = SelectedProjectCode.EntryName,
                                    DepartmentCode = SelectedProjectCode.DepartmentCode,
                                    Result = SelectedProjectCode.DefaultResults,
                                    IsCombination = "1"
                                };
                                if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailParentDto.ProjectNumber) == null)
                                {
                                    RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailParentDto);
                                }

                                // The member projects of each remaining combination are expanded
                                // again from CombinationDetails.
                                IEnumerable<PEItemGroupRelaDTO> combinationDetails = CombinationDetails.Where(q => q.CombinationNumber == SelectedProjectCode.ItemNumber);

                                foreach (PEItemGroupRelaDTO combinationDetail in combinationDetails)
                                {
                                    // Members without an entry in ProjectCodeDtos are skipped.
                                    PEItemCodeDTO itemCode = ProjectCodeDtos.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                                    if (itemCode != null)
                                    {
                                        // A project shared by several remaining combinations ends
                                        // up with only one row, owned by the first combination in
                                        // SelectedProjectCodes that lists it.
                                        if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == combinationDetail.ProjectNumber) == null)
                                        {
                                            MedicalRecordDetailDTO medicalRecordDetailDto = new MedicalRecordDetailDTO()
                                            {
                                                PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                                ProjectNumber = combinationDetail.ProjectNumber,
                                                CombinationCode = combinationDetail.CombinationNumber.ToString(),
                                                EntryName = itemCode.EntryName,
                                                ProjectUnit = itemCode.ProjectUnit,
                                                IsCombination = itemCode.Combination,
                                                Result = itemCode.DefaultResults,
                                                DisplayOrder = itemCode.DisplayOrder,
                                                DepartmentCode = itemCode.DepartmentCode,
                                                CombinationOrder = itemCode.DisplayOrder
                                            };
                                            // Same range rule as on the add path: filled only when
                                            // a limit is above zero, each limit written with one
                                            // decimal.
                                            if (medicalRecordDetailDto.ReferenceRange == null)
                                            {
                                                if (itemCode.ReferenceUpperLimit > 0 || itemCode.ReferenceLowerLimit > 0)
                                                {
                                                    medicalRecordDetailDto.ReferenceRange = itemCode.ReferenceLowerLimit.ToString("0.0") + "-" + itemCode.ReferenceUpperLimit.ToString("0.0");
                                                }
                                            }

                                            // The final check before adding keeps project numbers
                                            // unique in the rebuilt detail list.
                                            if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailDto.ProjectNumber) == null)
                                            {
                                                RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailDto);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }


}
