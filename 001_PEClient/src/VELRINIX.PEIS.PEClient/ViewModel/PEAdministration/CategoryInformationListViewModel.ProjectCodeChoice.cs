/*
 * Handles the checking or unchecking of one exam item in the category list and keeps every
 * collection that mirrors the selection in step. These are CombinationKeepList, CombinationList,
 * SelectedItems, SelectedItemsKeep, ChargeDetailedDtos and the lists held on
 * RegisterInfoRecordDto. Checking a new item adds it to the selection lists and creates a summary
 * row, a charge row, a parent detail record, and one detail record for each child item found
 * through CombinationDetails and ProjectCodeDtos. Checking an item that is already selected shows
 * a warning and reverts the checkbox. Unchecking removes the item from the three selection lists
 * and then rebuilds by a path that depends on PEType.
 */
using AutoMapper;
using DevExpress.Data;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Helpers;
using VELRINIX.Infrastructure.Common;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.Core;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.WebFramework.Enums;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    /// <summary>
    /// 类别情况列表
    /// </summary>
    public partial class CategoryInformationListViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// 体检项目 选中 取消选中
        /// </summary>
        /// <param name="peProjectCodeDto"></param>
        public void ChoiceProjectCode(PEItemCodeDTO peProjectCodeDto)
        {
            // Copies the new checked state onto the matching CombinationKeepList entry before
            // either branch runs. The match is used without a null check, so the item number
            // passed in must be present in CombinationKeepList.
            CombinationKeepList.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber).IsChecked = peProjectCodeDto.IsChecked;
            // Both branches create the same records when an item is checked. They differ only in
            // how an uncheck rebuilds the remaining state: this one calls GetAllUnitGroupDetails,
            // while the PEType branch reapplies the plan or rebuilds everything from
            // SelectedProjectCodes.
            if (!PEType)
            {
                // Creates the two registration lists on demand so the Add calls further down
                // always have a list to add to.
                if (RegisterInfoRecordDto.MedicalPlanProjectCodeDtos == null)
                {
                    RegisterInfoRecordDto.MedicalPlanProjectCodeDtos = new List<PEItemCodeDTO>();
                }

                if (RegisterInfoRecordDto.SelectedProjectCodes == null)
                {
                    RegisterInfoRecordDto.SelectedProjectCodes = new List<PEItemCodeDTO>();
                }

                // Maps CombinationKeepList to a list and sets the toggled flag on the mapped
                // entry. It then stores a new ObservableCollection built from that list, so the
                // property ends up holding a fresh collection instance rather than the one that
                // was edited in place.
                List<PEItemCodeDTO> projectCodeDtos = CombinationKeepList.MapToList<PEItemCodeDTO>();

                projectCodeDtos.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber).IsChecked = peProjectCodeDto.IsChecked;
                CombinationKeepList = new ObservableCollection<PEItemCodeDTO>(projectCodeDtos);

                // Checked path. The new item is accepted only if SelectedItems does not already
                // hold an entry with the same ItemNumber.
                if (peProjectCodeDto.IsChecked)
                {
                    // Duplicate guard. It is keyed only on ItemNumber, so a different instance
                    // carrying the same number counts as already added.
                    if (SelectedItems.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber) != null)
                    {
                        // Dispatcher.Invoke runs the warning on the WPF UI thread and waits for
                        // it, so the notification window is created on the thread that owns the
                        // UI. The first string is the window title and the argument is the
                        // message, which says the item was already added.
                        Application.Current.Dispatcher.Invoke(() => 
                        {
                            "提示".WarningNotificationWindow("该项目已经添加过了,不能重复添加");
                        });

                        // Reverts the checkbox the user just ticked. The code copies
                        // CombinationList into a new collection, clears the matching entry's flag,
                        // and assigns the copy back. The match is dereferenced directly, so the
                        // item must be present in CombinationList.
                        ObservableCollection<PEItemCodeDTO> peItemCodeDtos = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                        peItemCodeDtos.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber).IsChecked = false;
                        CombinationList = peItemCodeDtos;

                        // CombinationKeepList was replaced above with the item marked checked. It
                        // is mapped again here and the flag is forced back to false, so both lists
                        // end with the item unchecked.
                        projectCodeDtos = CombinationKeepList.MapToList<PEItemCodeDTO>();

                        projectCodeDtos.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber).IsChecked = false;
                        CombinationKeepList = new ObservableCollection<PEItemCodeDTO>(projectCodeDtos);
                    }
                    else
                    {
                        // Tags the item as "自选" and adds the same instance to four lists.
                        // PEItemCodeDTO must be a class, because the code assigns IsChecked on the
                        // result of FirstOrDefault. So later changes to this object show through
                        // every list that holds it.
                        peProjectCodeDto.ProjectType = "自选";
                        RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.Add(peProjectCodeDto);
                        RegisterInfoRecordDto.SelectedProjectCodes.Add(peProjectCodeDto);
                        SelectedItems.Add(peProjectCodeDto);
                        SelectedItemsKeep.Add(peProjectCodeDto);

                        // Summary row for the combination: not settled ("0"), pictures not
                        // uploaded, shown on the report (1), and keyed by CombinationNumber equal
                        // to the item number.
                        MedicalSummaryDTO medicalSummary = new MedicalSummaryDTO()
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                            SettlementMark = "0",
                            PictureStatus = PictureStatusEnum.Unupload.EnumValueToString(),
                            CombinationNumber = peProjectCodeDto.ItemNumber,
                            DepartmentCode = peProjectCodeDto.DepartmentCode,
                            IsReportShow = 1
                        };
                        // The summary is added only if none with this CombinationNumber exists
                        // yet. An unchecked item keeps its summary on this path, so re-checking it
                        // does not add a second one.
                        if (RegisterInfoRecordDto.MedicalSummaryDtos.FirstOrDefault(q => q.CombinationNumber == medicalSummary.CombinationNumber) == null)
                        {
                            RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummary);
                        }

                        // Parent detail record for the combination itself. ProjectNumber and
                        // CombinationCode are both the item number, IsCombination is "1", and the
                        // default result is pre-filled.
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
                        // Charge row of ItemType "2". YSJE holds the unit price as text, and
                        // AmountActuallyReceived starts at that same price, so no discount is
                        // applied when the row is created.
                        var chargeDetailedDto = new ChargeDetailedDTO()
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                            ItemCode = peProjectCodeDto.ItemNumber,
                            ItemName = peProjectCodeDto.EntryName,
                            ItemType = "2",
                            DeptCode = peProjectCodeDto.DepartmentCode,
                            YSJE = peProjectCodeDto.UnitPrice.ToString(),
                            AmountActuallyReceived = peProjectCodeDto.UnitPrice
                        };

                        // The charge is added without its own duplicate check. While the item
                        // stays selected, the SelectedItems guard above is what keeps a second
                        // charge for it out.
                        ChargeDetailedDtos.Add(chargeDetailedDto);
                        // The parent detail is de-duplicated by ProjectNumber, the same key used
                        // for the child details below.
                        if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailParentDto.ProjectNumber) == null)
                        {
                            RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailParentDto);
                        }

                        // Expands the combination into its child items. Each CombinationDetails
                        // row whose CombinationNumber equals this item number names a
                        // ProjectNumber, which is then looked up in ProjectCodeDtos. Children
                        // missing from ProjectCodeDtos are skipped without notice.
                        foreach (PEItemGroupRelaDTO combinationDetail in CombinationDetails.Where(q => q.CombinationNumber == peProjectCodeDto.ItemNumber))
                        {
                            PEItemCodeDTO projectCode = ProjectCodeDtos.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                            if (projectCode != null)
                            {
                                // A child that already has a detail record, for example one shared
                                // with another selected combination, is left as it is. Its
                                // existing CombinationCode keeps pointing to the combination that
                                // added it first.
                                if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == combinationDetail.ProjectNumber) == null)
                                {
                                    // Child detail record. Its CombinationCode is the owning
                                    // combination's number as text, and its DisplayOrder also
                                    // serves as its CombinationOrder.
                                    MedicalRecordDetailDTO medicalRecordDetailDto = new MedicalRecordDetailDTO()
                                    {
                                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                        ProjectNumber = combinationDetail.ProjectNumber,
                                        CombinationCode = combinationDetail.CombinationNumber.ToString(),
                                        EntryName = projectCode.EntryName,
                                        ProjectUnit = projectCode.ProjectUnit,
                                        IsCombination = projectCode.Combination,
                                        DisplayOrder = projectCode.DisplayOrder,
                                        Result = projectCode.DefaultResults,
                                        DepartmentCode = projectCode.DepartmentCode,
                                        CombinationOrder = projectCode.DisplayOrder
                                    };

                                    // A reference range is written only when ReferenceCategory is
                                    // set and at least one limit is above zero. Both limits use
                                    // the "0.0" format with the current culture's separator: lower
                                    // 3.5 and upper 5.5 give "3.5-5.5", while lower 0 and upper 10
                                    // give "0.0-10.0". If both limits are zero, ReferenceRange
                                    // stays unset.
                                    if (projectCode.ReferenceCategory != null)
                                    {
                                        if (projectCode.ReferenceUpperLimit > 0M || projectCode.ReferenceLowerLimit > 0M)
                                        {
                                            medicalRecordDetailDto.ReferenceRange = projectCode.ReferenceLowerLimit.ToString("0.0") + "-" + projectCode.ReferenceUpperLimit.ToString("0.0");
                                        }
                                    }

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
                    // Uncheck path. The item number is captured first because the parameter is
                    // then reused to hold the instance found in each list. Remove returns false
                    // instead of failing when FirstOrDefault found nothing.
                    var itemNumber = peProjectCodeDto.ItemNumber;
                    peProjectCodeDto = RegisterInfoRecordDto.SelectedProjectCodes.FirstOrDefault(q => q.ItemNumber == itemNumber);
                    RegisterInfoRecordDto.SelectedProjectCodes.Remove(peProjectCodeDto);
                    peProjectCodeDto = SelectedItems.FirstOrDefault(q => q.ItemNumber == itemNumber);
                    SelectedItems.Remove(peProjectCodeDto);
                    peProjectCodeDto = SelectedItemsKeep.FirstOrDefault(q => q.ItemNumber == itemNumber);
                    SelectedItemsKeep.Remove(peProjectCodeDto);

                    // The plan list, summaries, charges and details added on check are not removed
                    // here. This branch leaves the follow-up to GetAllUnitGroupDetails, which it
                    // calls with the registration's group number.
                    GetAllUnitGroupDetails(RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber);
                }
            }
            else
            {
                // Same on-demand creation of the two registration lists as in the other branch.
                if (RegisterInfoRecordDto.MedicalPlanProjectCodeDtos == null)
                {
                    RegisterInfoRecordDto.MedicalPlanProjectCodeDtos = new List<PEItemCodeDTO>();
                }
                if (RegisterInfoRecordDto.SelectedProjectCodes == null)
                {
                    RegisterInfoRecordDto.SelectedProjectCodes = new List<PEItemCodeDTO>();
                }

                // Here the flag is set directly on the CombinationKeepList entry, without the
                // map-and-replace step that the other branch performs.
                CombinationKeepList.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber).IsChecked = peProjectCodeDto.IsChecked;

                //选中
                if (peProjectCodeDto.IsChecked)
                {
                    // Same duplicate guard on ItemNumber against SelectedItems, with the same
                    // warning shown on the UI thread.
                    if (SelectedItems.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber) != null)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            "提示".WarningNotificationWindow("该项目已经添加过了,不能重复添加");
                        });

                        // Reverts the tick in a copy of CombinationList. Unlike the other branch,
                        // this one checks first, so an item that is absent from CombinationList is
                        // tolerated and the copy is still assigned back.
                        ObservableCollection<PEItemCodeDTO> peItemCodeDtos = new ObservableCollection<PEItemCodeDTO>(CombinationList);

                        if (peItemCodeDtos.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber) != null)
                        {
                            peItemCodeDtos.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber).IsChecked = false;
                        }

                        CombinationList = peItemCodeDtos;

                        // Re-maps CombinationKeepList and forces the item's flag to false. The
                        // match here is still dereferenced directly, so the item must exist in
                        // that list.
                        var projectCodeDtos = CombinationKeepList.MapToList<PEItemCodeDTO>();

                        projectCodeDtos.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber).IsChecked = false;
                        CombinationKeepList = new ObservableCollection<PEItemCodeDTO>(projectCodeDtos);
                    }
                    else
                    {
                        // Creates the same records in the same way as the non-PEType checked path.
                        // The only difference is that the charge row is added before the parent
                        // detail record.
                        peProjectCodeDto.ProjectType = "自选";
                        RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.Add(peProjectCodeDto);
                        RegisterInfoRecordDto.SelectedProjectCodes.Add(peProjectCodeDto);
                        SelectedItems.Add(peProjectCodeDto);
                        SelectedItemsKeep.Add(peProjectCodeDto);

                        // Summary row: unsettled, pictures not uploaded, shown on the report,
                        // keyed by the item number.
                        MedicalSummaryDTO medicalSummary = new MedicalSummaryDTO()
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                            SettlementMark = "0",
                            PictureStatus = PictureStatusEnum.Unupload.EnumValueToString(),
                            CombinationNumber = peProjectCodeDto.ItemNumber,
                            DepartmentCode = peProjectCodeDto.DepartmentCode,
                            IsReportShow = 1
                        };
                        // The summary is skipped if one with this CombinationNumber is already
                        // present.
                        if (RegisterInfoRecordDto.MedicalSummaryDtos.FirstOrDefault(q => q.CombinationNumber == medicalSummary.CombinationNumber) == null)
                        {
                            RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummary);
                        }

                        // Charge row of ItemType "2", with both the receivable text and the
                        // received amount taken from UnitPrice.
                        var chargeDetailedDto = new ChargeDetailedDTO()
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                            ItemCode = peProjectCodeDto.ItemNumber,
                            ItemName = peProjectCodeDto.EntryName,
                            ItemType = "2",
                            DeptCode = peProjectCodeDto.DepartmentCode,
                            YSJE = peProjectCodeDto.UnitPrice.ToString(),
                            AmountActuallyReceived = peProjectCodeDto.UnitPrice
                        };

                        ChargeDetailedDtos.Add(chargeDetailedDto);

                        // Parent detail record for the combination, marked IsCombination "1", with
                        // ProjectNumber and CombinationCode both set to the item number.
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
                        if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailParentDto.ProjectNumber) == null)
                        {
                            RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailParentDto);
                        }

                        // Adds a detail record for each child of the combination that is found in
                        // ProjectCodeDtos and does not yet have a detail record.
                        foreach (PEItemGroupRelaDTO combinationDetail in CombinationDetails.Where(q => q.CombinationNumber == peProjectCodeDto.ItemNumber))
                        {
                            PEItemCodeDTO projectCode = ProjectCodeDtos.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                            if (projectCode != null)
                            {
                                if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == combinationDetail.ProjectNumber) == null)
                                {
                                    MedicalRecordDetailDTO medicalRecordDetailDto = new MedicalRecordDetailDTO()
                                    {
                                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                        ProjectNumber = combinationDetail.ProjectNumber,
                                        CombinationCode = combinationDetail.CombinationNumber.ToString(),
                                        EntryName = projectCode.EntryName,
                                        ProjectUnit = projectCode.ProjectUnit,
                                        IsCombination = projectCode.Combination,
                                        Result = projectCode.DefaultResults,
                                        DisplayOrder = projectCode.DisplayOrder,
                                        DepartmentCode = projectCode.DepartmentCode,
                                        CombinationOrder = projectCode.DisplayOrder
                                    };

                                    // The reference range is set only when the category exists and
                                    // either limit is positive, formatted as "lower-upper" with
                                    // one decimal place.
                                    if (projectCode.ReferenceCategory != null)
                                    {
                                        if (projectCode.ReferenceUpperLimit > 0M || projectCode.ReferenceLowerLimit > 0M)
                                        {
                                            medicalRecordDetailDto.ReferenceRange = projectCode.ReferenceLowerLimit.ToString("0.0") + "-" + projectCode.ReferenceUpperLimit.ToString("0.0");
                                        }
                                    }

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
                    //取消选中
                    var itemNumber = peProjectCodeDto.ItemNumber;
                    // Removes the unchecked item from SelectedProjectCodes, SelectedItems and
                    // SelectedItemsKeep by matching on the captured item number.
                    peProjectCodeDto = RegisterInfoRecordDto.SelectedProjectCodes.FirstOrDefault(q => q.ItemNumber == itemNumber);
                    RegisterInfoRecordDto.SelectedProjectCodes.Remove(peProjectCodeDto);
                    peProjectCodeDto = SelectedItems.FirstOrDefault(q => q.ItemNumber == itemNumber);
                    SelectedItems.Remove(peProjectCodeDto);
                    peProjectCodeDto = SelectedItemsKeep.FirstOrDefault(q => q.ItemNumber == itemNumber);
                    SelectedItemsKeep.Remove(peProjectCodeDto);

                    // When the registration has a plan type, it is marked checked again and passed
                    // to ChoiceMedicalPlan, which takes over rebuilding the state for the
                    // remaining selection.
                    if (RegisterInfoRecordDto.MedicalPlanTypeDto != null)
                    {
                        RegisterInfoRecordDto.MedicalPlanTypeDto.IsChecked = true;

                        ChoiceMedicalPlan(RegisterInfoRecordDto.MedicalPlanTypeDto);
                    }
                    else
                    {
                        // With no plan type, every derived collection is replaced with an empty
                        // one and rebuilt from SelectedProjectCodes, which now holds only the
                        // remaining items. For example, if A, B and C were selected and B is
                        // unchecked, the rebuild walks A and C only, so B's summary, charge and
                        // detail records disappear. CombinationList is not touched.
                        SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                        SelectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();
                        RegisterInfoRecordDto.MedicalPlanProjectCodeDtos = new List<PEItemCodeDTO>();
                        RegisterInfoRecordDto.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
                        ChargeDetailedDtos = new List<ChargeDetailedDTO>();
                        RegisterInfoRecordDto.MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>();

                        // SelectedProjectCodes was already created above if it was null, so this
                        // test passes whenever that earlier step ran.
                        if (RegisterInfoRecordDto.SelectedProjectCodes != null)
                        {

                            foreach (var SelectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes)
                            {
                                SelectedProjectCode.ProjectType = SelectedProjectCode.ProjectType;

                                // Re-adds each remaining item to the display, keep and plan lists.
                                // It is not added back to SelectedProjectCodes, because that list
                                // is being enumerated and adding to it would break the foreach.
                                SelectedItems.Add(SelectedProjectCode);
                                SelectedItemsKeep.Add(SelectedProjectCode);
                                RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.Add(SelectedProjectCode);

                                // Recreates the summary row of each remaining item with the same
                                // fixed values used on the checked path.
                                MedicalSummaryDTO medicalSummary = new MedicalSummaryDTO()
                                {
                                    PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                    SettlementMark = "0",
                                    PictureStatus = PictureStatusEnum.Unupload.EnumValueToString(),
                                    CombinationNumber = SelectedProjectCode.ItemNumber,
                                    DepartmentCode = SelectedProjectCode.DepartmentCode,
                                    IsReportShow = 1
                                };
                                // Guards against two remaining items sharing a CombinationNumber,
                                // since the summary list starts empty for this rebuild.
                                if (RegisterInfoRecordDto.MedicalSummaryDtos.FirstOrDefault(q => q.CombinationNumber == medicalSummary.CombinationNumber) == null)
                                {
                                    RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummary);
                                }

                                // Recreates the charge row at full unit price. Any discount
                                // previously set on the discarded ChargeDetailedDtos entries is
                                // not carried over.
                                var chargeDetailedDto = new ChargeDetailedDTO()
                                {
                                    PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                    ItemCode = SelectedProjectCode.ItemNumber,
                                    ItemName = SelectedProjectCode.EntryName,
                                    ItemType = "2",
                                    DeptCode = SelectedProjectCode.DepartmentCode,
                                    YSJE = SelectedProjectCode.UnitPrice.ToString(),
                                    AmountActuallyReceived = SelectedProjectCode.UnitPrice
                                };

                                ChargeDetailedDtos.Add(chargeDetailedDto);

                                // Recreates the parent detail record for the remaining
                                // combination.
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

                                // Re-expands each remaining combination into child detail records.
                                // When two combinations share a child, the first one in
                                // SelectedProjectCodes order claims it.
                                foreach (PEItemGroupRelaDTO combinationDetail in CombinationDetails.Where(q => q.CombinationNumber == SelectedProjectCode.ItemNumber))
                                {
                                    PEItemCodeDTO projectCode = ProjectCodeDtos.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                                    if (projectCode != null)
                                    {
                                        if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == combinationDetail.ProjectNumber) == null)
                                        {
                                            MedicalRecordDetailDTO medicalRecordDetailDto = new MedicalRecordDetailDTO()
                                            {
                                                PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                                ProjectNumber = combinationDetail.ProjectNumber,
                                                CombinationCode = combinationDetail.CombinationNumber.ToString(),
                                                EntryName = projectCode.EntryName,
                                                ProjectUnit = projectCode.ProjectUnit,
                                                IsCombination = projectCode.Combination,
                                                Result = projectCode.DefaultResults,
                                                DisplayOrder = projectCode.DisplayOrder,
                                                DepartmentCode = projectCode.DepartmentCode,
                                                CombinationOrder = projectCode.DisplayOrder
                                            };


                                            // Restores the reference range under the same rule:
                                            // the category must be set and at least one limit must
                                            // be positive.
                                            if (projectCode.ReferenceCategory != null)
                                            {
                                                if (projectCode.ReferenceUpperLimit > 0M || projectCode.ReferenceLowerLimit > 0M)
                                                {
                                                    medicalRecordDetailDto.ReferenceRange = projectCode.ReferenceLowerLimit.ToString("0.0") + "-" + projectCode.ReferenceUpperLimit.ToString("0.0");
                                                }
                                            }

                                            // Adds the child detail only if no record with its
                                            // ProjectNumber exists yet.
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
