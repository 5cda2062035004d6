/*
 * Rebuilds the examinee's selected-item state each time a medical plan is checked or unchecked.
 * ChoiceMedicalPlan first empties the selected-item collections and the summary, charge and
 * record-detail lists on RegisterInfoRecordDto, then rebuilds them. When the plan is checked, it
 * unchecks another checked plan, loads the plan's items through _medicalPlanClientServices, and
 * adds per item a summary row, a charge row and a parent record-detail row, plus child rows for
 * the item's combination sub-items. The user's own picks in
 * RegisterInfoRecordDto.SelectedProjectCodes are then replayed: those the plan already covers are
 * dropped, and the rest get the same rows labelled "自选". When the plan is unchecked, only those
 * picks are replayed. ProjectCodeKeepList, ProjectCodeDtos, CombinationDetails and
 * CombinationKeepList are only read for lookups and must be non-null before the call.
 */
using GalaSoft.MvvmLight;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using VELRINIX.PEIS.WebFramework.Enums;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    /// <summary>
    /// 体检资料维护
    /// </summary>
    public partial class InformationListViewModel : ViewModelBase
    {
        /// <summary>
        /// 选择套餐
        /// </summary>
        /// <param name="medicalPlanTypeDto"></param>
        public void ChoiceMedicalPlan(MedicalPlanTypeDTO medicalPlanTypeDto)
        {
            // Set before any branching, so the plan passed in becomes SelectedMedicalPlan whether
            // it is being checked or unchecked.
            SelectedMedicalPlan = medicalPlanTypeDto;
            #region 构造已选项目
            // The method decides only on IsChecked of the plan passed in: a checked plan is
            // attached to the registration record, and an unchecked one clears it, leaving the
            // record with no plan.
            if (medicalPlanTypeDto.IsChecked == true)
            {
                RegisterInfoRecordDto.MedicalPlanTypeDto = medicalPlanTypeDto;
            }
            else
            {
                RegisterInfoRecordDto.MedicalPlanTypeDto = null;
            }
            // Everything derived from the previous choice is thrown away and rebuilt from scratch
            // below, so calling the method twice with the same plan gives the same rows rather
            // than doubled ones. SelectedProjectCodes is not reset here, because it is replayed
            // further down.
            SelectedItems = new ObservableCollection<PEItemCodeDTO>();
            SelectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();
            RegisterInfoRecordDto.MedicalPlanProjectCodeDtos = new List<PEItemCodeDTO>();
            RegisterInfoRecordDto.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
            ChargeDetailedDtos = new List<ChargeDetailedDTO>();
            RegisterInfoRecordDto.MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>();
            // Second test of the same flag. The checked branch builds plan items first and merges
            // the user's own items afterwards, so a plan item always wins over a self-chosen item
            // with the same number. The else branch at the bottom only replays the self-chosen
            // items.
            if (medicalPlanTypeDto.IsChecked == true)
            {
                if (RegisterInfoRecordDto.MedicalPlanProjectCodeDtos == null)
                    RegisterInfoRecordDto.MedicalPlanProjectCodeDtos = new List<PEItemCodeDTO>();
                if (RegisterInfoRecordDto.MedicalSummaryDtos == null)
                    RegisterInfoRecordDto.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
                if (ChargeDetailedDtos == null)
                    ChargeDetailedDtos = new List<ChargeDetailedDTO>();
                // Working copy of the plan list; after the uncheck below it becomes the new
                // MedicalPlanDtos, sorted.
                var medicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtos);
                // Only the first checked plan with a different MedicalPlanCode is found and
                // unchecked; the plan passed in keeps its own checked state.
                var mt = medicalPlanDtos.FirstOrDefault(q => q.IsChecked && q.MedicalPlanCode != medicalPlanTypeDto.MedicalPlanCode);
                if (mt != null)
                    mt.IsChecked = false;

                // Fetches the plan's items by MedicalPlanCode. Each returned entry's ItemCode is
                // matched against ItemNumber values in the local project lists below.
                var medicalPlans = _medicalPlanClientServices.GetProductByMedicalPlanCode(medicalPlanTypeDto.MedicalPlanCode);
                // Replaces MedicalPlanDtos with a new collection ordered by DisplayOrder: plans
                // with DisplayOrder 3, 1, 2 come back as 1, 2, 3. The uncheck above is kept
                // because the same plan objects are reused in the new collection.
                MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(medicalPlanDtos.OrderBy(q => q.DisplayOrder));
                #region 添加套餐项目
                // Each plan item is placed only once. The check against SelectedItemsKeep skips an
                // ItemCode already added by an earlier iteration, so a plan listing item A twice
                // produces one set of rows for A.
                foreach (var medicalPlan in medicalPlans)
                {
                    if (SelectedItemsKeep.Where(q => q.ItemNumber == medicalPlan?.ItemCode).Count() == 0)
                    {
                        // Plan items are resolved against ProjectCodeKeepList, not
                        // ProjectCodeDtos.
                        var ProjectCode = ProjectCodeKeepList.FirstOrDefault(q => q.ItemNumber == medicalPlan.ItemCode);
                        if (ProjectCode == null)
                        {
                            // An ItemCode with no match in ProjectCodeKeepList is skipped without
                            // notice, so it gets no selected entry, summary, charge or
                            // record-detail row.
                            continue;
                        }
                        // The entry from ProjectCodeKeepList is added as is. The "套餐" label is
                        // therefore set on that list's own object, and the same object is shared
                        // by SelectedItems, SelectedItemsKeep and MedicalPlanProjectCodeDtos.
                        ProjectCode.ProjectType = "套餐";
                        SelectedItems.Add(ProjectCode);
                        SelectedItemsKeep.Add(ProjectCode);
                        RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.Add(ProjectCode);
                        // One summary row per selected item, keyed by the registration's PECode,
                        // with the item number as combination number. It starts with settlement
                        // mark "0" and the NoFinalDiagnosis picture status.
                        var medicalSummaryDto = new MedicalSummaryDTO
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode, // 体检号
                            SettlementMark = "0", //结算标识
                            PictureStatus = PictureStatusEnum.NoFinalDiagnosis.EnumValueToString(),//影像状态
                            CombinationNumber = ProjectCode.ItemNumber,//组合号
                            DepartmentCode = ProjectCode.DepartmentCode,
                        };
                        RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummaryDto);
                        // Plan items carry the plan code in PackageNumber. The charge rows built
                        // later for self-chosen items set the same fields but leave PackageNumber
                        // unset, and that is the only difference between the two kinds of charge
                        // row built here.
                        var chargeDetailedDto = new ChargeDetailedDTO
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode, // 体检号
                            ItemCode = ProjectCode.ItemNumber,
                            ItemName = ProjectCode.EntryName,
                            ItemType = "2",
                            DeptCode = ProjectCode.DepartmentCode,
                            PackageNumber = medicalPlanTypeDto.MedicalPlanCode,
                        };
                        ChargeDetailedDtos.Add(chargeDetailedDto);
                        // The selected item itself becomes the parent record-detail row. Its own
                        // number goes into both ProjectNumber and CombinationCode, it is marked
                        // with IsCombination "1", and its DefaultResults prefill Result.
                        MedicalRecordDetailDTO medicalRecordDetailParentDto = new MedicalRecordDetailDTO
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode, // 体检号
                            ProjectNumber = ProjectCode.ItemNumber,
                            CombinationCode = ProjectCode.ItemNumber,
                            EntryName = ProjectCode.EntryName,
                            DepartmentCode = ProjectCode.DepartmentCode,
                            Result = ProjectCode.DefaultResults,
                            IsCombination = "1"
                        };
                        // Record-detail rows stay unique by ProjectNumber across the whole list.
                        // If an earlier combination already added a child with this number, the
                        // parent row is not added again.
                        if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailParentDto.ProjectNumber) == null)
                        {
                            RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailParentDto);
                        }

                        // Child rows come from the CombinationDetails entries whose
                        // CombinationNumber equals this item's number. Each child's details are
                        // looked up in ProjectCodeDtos.
                        var bb = CombinationDetails.Where(q => q.CombinationNumber == ProjectCode.ItemNumber);
                        foreach (var combinationDetail in bb)
                        {
                            // A child missing from ProjectCodeDtos is skipped. The first
                            // combination to add a sub-item owns it: if combinations A and B both
                            // contain sub-item X, X is added with CombinationCode A, and B's entry
                            // for X is skipped.
                            var combinationDetailDto = ProjectCodeDtos.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                            if (combinationDetailDto != null && RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == combinationDetail.ProjectNumber) == null)
                            {
                                MedicalRecordDetailDTO medicalRecordDetailDto = new MedicalRecordDetailDTO
                                {
                                    PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode, // 体检号
                                    ProjectNumber = combinationDetail.ProjectNumber,
                                    CombinationCode = combinationDetail.CombinationNumber.ToString(),
                                    EntryName = combinationDetailDto.EntryName,
                                    ProjectUnit = combinationDetailDto.ProjectUnit,
                                    IsCombination = combinationDetailDto.Combination,
                                    DisplayOrder = combinationDetailDto.DisplayOrder,
                                    DepartmentCode = combinationDetailDto.DepartmentCode,
                                    Result = combinationDetailDto.DefaultResults,
                                    CombinationOrder = combinationDetailDto.DisplayOrder,
                                };
                                // The range is filled only when at least one limit is positive,
                                // each formatted with one decimal. Lower 3.5 and upper 5.5 give
                                // "3.5-5.5", lower 0 and upper 10 give "0.0-10.0", and both at 0
                                // leave ReferenceRange unset.
                                if (medicalRecordDetailDto.ReferenceRange == null)
                                {
                                    if ((combinationDetailDto.ReferenceUpperLimit > 0) ||
                                        (combinationDetailDto.ReferenceLowerLimit > 0))
                                        medicalRecordDetailDto.ReferenceRange =
                                            combinationDetailDto.ReferenceLowerLimit.ToString("0.0") + @"-" +
                                            combinationDetailDto.ReferenceUpperLimit.ToString("0.0");
                                }
                                if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailDto.ProjectNumber) == null)
                                {
                                    RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailDto);
                                }
                            }
                        }
                    }
                }
                #endregion 添加套餐项目

                //已选项目二次处理，删除和套餐重复项
                if (RegisterInfoRecordDto.SelectedProjectCodes != null)
                {
                    // The loop runs over a copy, so entries can be removed from
                    // SelectedProjectCodes inside it without changing the sequence being
                    // enumerated.
                    var selectedProjectCodes = new List<PEItemCodeDTO>(RegisterInfoRecordDto.SelectedProjectCodes);
                    foreach (var SelectedProjectCode in selectedProjectCodes)
                    {
                        // The match is checked against MedicalPlanProjectCodeDtos, which also
                        // receives each self-chosen item added in the else part of this loop. If
                        // SelectedProjectCodes holds the same ItemNumber twice, the second entry
                        // matches the first and is removed as if the plan covered it.
                        if (RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.FirstOrDefault(q=>q.ItemNumber== SelectedProjectCode.ItemNumber) != null )
                        {
                            SelectedProjectCode.ProjectType = "套餐";
                            // Copy of CombinationList that will replace the property if the item
                            // is found in it.
                            var combinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                            if (CombinationKeepList.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber) != null)
                            {
                                // A self-chosen item that the plan now covers is unticked in
                                // CombinationKeepList. It is unticked in CombinationList only when
                                // it also appears there.
                                CombinationKeepList.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber).IsChecked = false;
                                if (combinationList.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber) != null)
                                {
                                    combinationList.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber).IsChecked =
                                        false;
                                    // CombinationList is reassigned only in this inner case; when
                                    // the item is missing from it, the property keeps its current
                                    // collection.
                                    CombinationList = combinationList;
                                }
                            }
                            // Removes the item from the user's own picks. It stays selected only
                            // through the plan, so if the plan is later unchecked, this item is
                            // not restored as a self-chosen one.
                            RegisterInfoRecordDto.SelectedProjectCodes.Remove(SelectedProjectCode);
                        }
                        else
                        {
                            // Items not in the plan keep their selection and get the same rows as
                            // plan items, labelled "自选". They are also appended to
                            // MedicalPlanProjectCodeDtos, so that list holds plan and self-chosen
                            // items together.
                            SelectedProjectCode.ProjectType = "自选";
                            SelectedItems.Add(SelectedProjectCode);
                            SelectedItemsKeep.Add(SelectedProjectCode);
                            RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.Add(SelectedProjectCode);
                            #region 添加自选
                            var medicalSummaryDto = new MedicalSummaryDTO
                            {
                                PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode, // 体检号    
                                SettlementMark = "0", //结算标识
                                PictureStatus = PictureStatusEnum.NoFinalDiagnosis.EnumValueToString(),//影像状态
                                CombinationNumber = SelectedProjectCode.ItemNumber,//组合号
                                DepartmentCode = SelectedProjectCode.DepartmentCode,
                            };
                            RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummaryDto);
                            // No PackageNumber here, unlike the plan's charge rows.
                            var chargeDetailedDto = new ChargeDetailedDTO
                            {
                                PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode, // 体检号
                                ItemCode = SelectedProjectCode.ItemNumber,
                                ItemName = SelectedProjectCode.EntryName,
                                ItemType = "2",
                                DeptCode = SelectedProjectCode.DepartmentCode,
                            };
                            ChargeDetailedDtos.Add(chargeDetailedDto);
                            // The parent row is skipped if a plan combination already added a
                            // child with this number.
                            MedicalRecordDetailDTO medicalRecordDetailParentDto = new MedicalRecordDetailDTO
                            {
                                PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode, // 体检号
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
                            // Same child expansion as for plan items. Sub-items already added by a
                            // plan combination are not added again, so they keep the plan
                            // combination's CombinationCode.
                            var bb = CombinationDetails.Where(q => q.CombinationNumber == SelectedProjectCode.ItemNumber);
                            foreach (var combinationDetail in bb)
                            {
                                var combinationDetailDto = ProjectCodeDtos.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                                if (combinationDetailDto != null && RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == combinationDetail.ProjectNumber) == null)
                                {
                                    MedicalRecordDetailDTO medicalRecordDetailDto = new MedicalRecordDetailDTO
                                    {
                                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode, // 体检号
                                        ProjectNumber = combinationDetail.ProjectNumber,
                                        CombinationCode = combinationDetail.CombinationNumber.ToString(),
                                        EntryName = combinationDetailDto.EntryName,
                                        ProjectUnit = combinationDetailDto.ProjectUnit,
                                        IsCombination = combinationDetailDto.Combination,
                                        DisplayOrder = combinationDetailDto.DisplayOrder,
                                        Result = combinationDetailDto.DefaultResults,
                                        DepartmentCode = combinationDetailDto.DepartmentCode,
                                        CombinationOrder = combinationDetailDto.DisplayOrder
                                    };
                                    // Same range rule as for plan children: filled only when a
                                    // limit is positive, formatted as lower-upper with one
                                    // decimal.
                                    if (medicalRecordDetailDto.ReferenceRange == null)
                                    {
                                        if ((combinationDetailDto.ReferenceUpperLimit > 0) ||
                                            (combinationDetailDto.ReferenceLowerLimit > 0))
                                            medicalRecordDetailDto.ReferenceRange =
                                                combinationDetailDto.ReferenceLowerLimit.ToString("0.0") + @"-" +
                                                combinationDetailDto.ReferenceUpperLimit.ToString("0.0");
                                    }
                                    if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailDto.ProjectNumber) == null)
                                    {
                                        RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailDto);
                                    }
                                }
                            }
                            #endregion 添加自选
                        }
                    }
                }
            }
            else
            {
                // With no plan checked, every entry in SelectedProjectCodes is rebuilt as
                // self-chosen. Nothing is removed, so the list is enumerated directly.
                if (RegisterInfoRecordDto.SelectedProjectCodes != null)
                {
                    foreach (var SelectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes)
                    {
                        {
                            // The rows built here match the self-chosen path of the checked
                            // branch. Unchecking a plan therefore leaves only the user's own items
                            // and their rows, since the plan rows were cleared by the reset above.
                            SelectedProjectCode.ProjectType = "自选";
                            SelectedItems.Add(SelectedProjectCode);
                            SelectedItemsKeep.Add(SelectedProjectCode);
                            RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.Add(SelectedProjectCode);
                            #region 添加自选
                            var medicalSummaryDto = new MedicalSummaryDTO
                            {
                                PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode, // 体检号    
                                SettlementMark = "0", //结算标识
                                PictureStatus = PictureStatusEnum.NoFinalDiagnosis.EnumValueToString(),//影像状态
                                CombinationNumber = SelectedProjectCode.ItemNumber,//组合号
                                DepartmentCode = SelectedProjectCode.DepartmentCode,
                            };
                            RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummaryDto);
                            // Charge rows for self-chosen items have no PackageNumber.
                            var chargeDetailedDto = new ChargeDetailedDTO
                            {
                                PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode, // 体检号    
                                ItemCode = SelectedProjectCode.ItemNumber,
                                ItemName = SelectedProjectCode.EntryName,
                                ItemType = "2",
                                DeptCode = SelectedProjectCode.DepartmentCode,
                            };
                            ChargeDetailedDtos.Add(chargeDetailedDto);
                            MedicalRecordDetailDTO medicalRecordDetailParentDto = new MedicalRecordDetailDTO
                            {
                                PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode, // 体检号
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
                            // Child rows are unique by ProjectNumber. A sub-item shared by two
                            // self-chosen combinations is added once, under whichever combination
                            // comes first in SelectedProjectCodes.
                            var bb = CombinationDetails.Where(q => q.CombinationNumber == SelectedProjectCode.ItemNumber);
                            foreach (var combinationDetail in bb)
                            {
                                var combinationDetailDto = ProjectCodeDtos.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                                if (combinationDetailDto != null && RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == combinationDetail.ProjectNumber) == null)
                                {
                                    MedicalRecordDetailDTO medicalRecordDetailDto = new MedicalRecordDetailDTO
                                    {
                                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode, // 体检号
                                        ProjectNumber = combinationDetail.ProjectNumber,
                                        CombinationCode = combinationDetail.CombinationNumber.ToString(),
                                        EntryName = combinationDetailDto.EntryName,
                                        ProjectUnit = combinationDetailDto.ProjectUnit,
                                        IsCombination = combinationDetailDto.Combination,
                                        Result = combinationDetailDto.DefaultResults,
                                        DisplayOrder = combinationDetailDto.DisplayOrder,
                                        DepartmentCode = combinationDetailDto.DepartmentCode,
                                        CombinationOrder = combinationDetailDto.DisplayOrder
                                    };
                                    // Reference range is set only when a limit is positive, for
                                    // example lower 1.2 and upper 0 gives "1.2-0.0".
                                    if (medicalRecordDetailDto.ReferenceRange == null)
                                    {
                                        if ((combinationDetailDto.ReferenceUpperLimit > 0) ||
                                            (combinationDetailDto.ReferenceLowerLimit > 0))
                                            medicalRecordDetailDto.ReferenceRange =
                                                combinationDetailDto.ReferenceLowerLimit.ToString("0.0") + @"-" +
                                                combinationDetailDto.ReferenceUpperLimit.ToString("0.0");
                                    }
                                    if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailDto.ProjectNumber) == null)
                                    {
                                        RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailDto);
                                    }
                                }
                            }
                            #endregion 添加自选
                        }
                    }
                }
            }
            #endregion 构造已选项目
        }
    }
}
