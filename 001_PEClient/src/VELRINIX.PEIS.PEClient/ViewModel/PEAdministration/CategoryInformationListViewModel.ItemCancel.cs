/*
 * Cancels one item from the current registration record through a cached command, and separately
 * fills the unit group list used by the search filter. The command branches on the item's
 * ProjectType. It removes the item from the parallel selections
 * (RegisterInfoRecordDto.SelectedProjectCodes, SelectedItems, SelectedItemsKeep) and clears its
 * check flags. It then rebuilds state through GetAllUnitGroupDetails, ChoiceMedicalPlan or an
 * inline rebuild. Every path ends by re-deriving CombinationList's check flags from
 * CombinationKeepList, so both lists agree on what is checked. SelectUnit asks the unit services
 * for a unit's record number and its groups, then keeps only the groups that match.
 */
using VELRINIX.Infrastructure.Common.AutoMapper;
using AutoMapper;
using DevExpress.Mvvm;
using GalaSoft.MvvmLight.Command;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using VELRINIX.PEIS.WebFramework.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class CategoryInformationListViewModel
    {
        #region Commands

        /// <summary>
        /// The command is built on first access and stored in _cancelItemCmd, so each later read
        /// returns the same instance and its bindings.
        /// </summary>
        public RelayCommand<PEItemCodeDTO> CancelItemCmd =>
            _cancelItemCmd ?? (_cancelItemCmd = new RelayCommand<PEItemCodeDTO>(async (peProjectCodeDto) =>
            {

                // A null argument does nothing, not even the final CombinationList resync.
                if (peProjectCodeDto == null)
                    return;
                // Both lists are made non-null here so the Add and Remove calls in every branch
                // below can run without their own checks.
                if(RegisterInfoRecordDto.MedicalPlanProjectCodeDtos==null)
                {
                    RegisterInfoRecordDto.MedicalPlanProjectCodeDtos = new List<PEItemCodeDTO>();
                }
                if (RegisterInfoRecordDto.SelectedProjectCodes == null)
                {
                    RegisterInfoRecordDto.SelectedProjectCodes = new List<PEItemCodeDTO>();
                }
                // "自选" items were picked one by one. "套餐" items came in with a plan and "分组" items
                // with a group. Each kind is undone differently.
                if (peProjectCodeDto.ProjectType == "自选")
                {
                    // When PEType is false, only the combination check box is cleared before the
                    // selection is rebuilt from the group number.
                    if (!PEType)
                    {
                        // This lookup trims both ItemNumbers, so " A01" and "A01" match.
                        CombinationKeepList.FirstOrDefault(q => q.ItemNumber.Trim() == peProjectCodeDto.ItemNumber.Trim()).IsChecked = false;
                        var itemNumber = peProjectCodeDto.ItemNumber;
                        // peProjectCodeDto is re-pointed at the instance held in each list before
                        // each Remove, because the command argument may be a different object with
                        // the same ItemNumber. These lookups match ItemNumber exactly. When no
                        // match exists, Remove receives null and leaves the list unchanged.
                        peProjectCodeDto =
                            RegisterInfoRecordDto.SelectedProjectCodes.FirstOrDefault(q =>
                                q.ItemNumber == itemNumber);

                        RegisterInfoRecordDto.SelectedProjectCodes.Remove(peProjectCodeDto);
                        peProjectCodeDto = SelectedItems.FirstOrDefault(q => q.ItemNumber == itemNumber);
                        SelectedItems.Remove(peProjectCodeDto);
                        peProjectCodeDto = SelectedItemsKeep.FirstOrDefault(q => q.ItemNumber == itemNumber);
                        SelectedItemsKeep.Remove(peProjectCodeDto);
                        // The selection is rebuilt from the registration's group number once the
                        // item is gone from all three lists.
                        GetAllUnitGroupDetails(RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber);
                    }
                    else
                    {
                        if (RegisterInfoRecordDto.MedicalPlanProjectCodeDtos == null)
                        {
                            RegisterInfoRecordDto.MedicalPlanProjectCodeDtos =
                                new List<PEItemCodeDTO>();
                        }
                        if (RegisterInfoRecordDto.SelectedProjectCodes == null)
                        {
                            RegisterInfoRecordDto.SelectedProjectCodes =
                                new List<PEItemCodeDTO>();
                        }

                        // The combination check is cleared only if such an entry exists. The
                        // project check box on the next line is looked up without that guard.
                        if (CombinationKeepList.FirstOrDefault(q => q.ItemNumber.Trim() == peProjectCodeDto.ItemNumber.Trim()) != null)
                        {
                            CombinationKeepList.FirstOrDefault(q => q.ItemNumber.Trim() == peProjectCodeDto.ItemNumber.Trim()).IsChecked = false;
                        }
                        ProjectCodeKeepList.FirstOrDefault(q => q.ItemNumber.Trim() == peProjectCodeDto.ItemNumber.Trim()).IsChecked =
                            false;
                        // The item number is captured first because peProjectCodeDto is reassigned
                        // by each lookup below.
                        var itemNumber = peProjectCodeDto.ItemNumber;
                        peProjectCodeDto =
                            RegisterInfoRecordDto.SelectedProjectCodes.FirstOrDefault(q =>
                                q.ItemNumber == itemNumber);

                        RegisterInfoRecordDto.SelectedProjectCodes.Remove(peProjectCodeDto);
                        peProjectCodeDto =
                           SelectedItems.FirstOrDefault(q => q.ItemNumber == itemNumber);
                        SelectedItems.Remove(peProjectCodeDto);
                        peProjectCodeDto =
                            SelectedItemsKeep.FirstOrDefault(q => q.ItemNumber == itemNumber);
                        SelectedItemsKeep.Remove(peProjectCodeDto);
                        // If a plan is still on the record, re-running ChoiceMedicalPlan with it
                        // checked rebuilds the selection. Otherwise the else branch rebuilds
                        // everything from the remaining self-picked codes.
                        if (RegisterInfoRecordDto.MedicalPlanTypeDto != null)
                        {//如果选择有套餐划进去
                            RegisterInfoRecordDto.MedicalPlanTypeDto.IsChecked = true;
                            ChoiceMedicalPlan(RegisterInfoRecordDto.MedicalPlanTypeDto);
                        }
                        else
                        {
                            // Every derived list is replaced with an empty one before the loop.
                            // SelectedProjectCodes no longer holds the cancelled item, so the
                            // rebuild leaves it out.
                            SelectedItems=new ObservableCollection<PEItemCodeDTO>();
                            SelectedItemsKeep=new ObservableCollection<PEItemCodeDTO>();
                            RegisterInfoRecordDto.MedicalPlanProjectCodeDtos=new List<PEItemCodeDTO>();
                            RegisterInfoRecordDto.MedicalSummaryDtos=new List<MedicalSummaryDTO>();
                            ChargeDetailedDtos=new List<ChargeDetailedDTO>();
                            RegisterInfoRecordDto.MedicalRecordDetailDtos=new List<MedicalRecordDetailDTO>();
                            if (RegisterInfoRecordDto.SelectedProjectCodes != null)
                            {
                                // Each remaining code is re-tagged "自选" and added to
                                // SelectedItems, SelectedItemsKeep and MedicalPlanProjectCodeDtos.
                                // It then gets a summary row, a charge line and detail rows.
                                foreach (var selectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes)
                                {
                                    selectedProjectCode.ProjectType = "自选";
                                    SelectedItems.Add(selectedProjectCode);
                                    SelectedItemsKeep.Add(selectedProjectCode);
                                    RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.Add(selectedProjectCode);
                                    // A summary row is keyed by CombinationNumber, which is the
                                    // item's ItemNumber.
                                    MedicalSummaryDTO medicalSummary = new MedicalSummaryDTO
                                    {
                                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                        SettlementMark = "0",
                                        PictureStatus = PictureStatusEnum.NoPicture.EnumValueToString(),
                                        CombinationNumber = selectedProjectCode.ItemNumber,
                                        DepartmentCode = selectedProjectCode.DepartmentCode,
                                        IsReportShow = 1  
                                    };
                                    
                                    // At most one summary row is kept per combination number, so a
                                    // repeated ItemNumber does not add a second one.
                                    if (RegisterInfoRecordDto.MedicalSummaryDtos.FirstOrDefault(q =>
                                            q.CombinationNumber ==
                                            medicalSummary.CombinationNumber) == null)
                                    {
                                        RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummary);
                                    }

                                    // Charge lines carry no duplicate check, so an ItemNumber that
                                    // appears twice in SelectedProjectCodes yields two charge
                                    // lines. YSJE holds the unit price as text, and
                                    // AmountActuallyReceived holds it as a number.
                                    var chargeDetailedDto = new ChargeDetailedDTO
                                    {
                                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                        ItemCode = selectedProjectCode.ItemNumber,
                                        ItemName = selectedProjectCode.EntryName,
                                        ItemType = "2",
                                        DeptCode = selectedProjectCode.DepartmentCode,
                                        YSJE = selectedProjectCode.UnitPrice.ToString(),
                                        AmountActuallyReceived = selectedProjectCode.UnitPrice//实收金额

                                    };

                                    ChargeDetailedDtos.Add(chargeDetailedDto);
                                    //取组合下的检查项目
                                        var medicalRecordDetailParentDto = new MedicalRecordDetailDTO
                                        {
                                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                            ProjectNumber = selectedProjectCode.ItemNumber,
                                            CombinationCode = selectedProjectCode.ItemNumber,
                                            EntryName = selectedProjectCode.EntryName,
                                            DepartmentCode = selectedProjectCode.DepartmentCode,
                                            Result = selectedProjectCode.DefaultResults,
                                            IsCombination = "1"
                                        };
                                        // The parent detail row for the combination itself is
                                        // added only if no row with that ProjectNumber exists yet.
                                        if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                                                q.ProjectNumber ==
                                                medicalRecordDetailParentDto.ProjectNumber) == null)
                                        {
                                            RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailParentDto);
                                        }
                                        // Child rows come from CombinationDetails entries whose
                                        // CombinationNumber equals this item's number. Each
                                        // child's data is taken from ProjectCodeDtos.
                                        foreach (var combinationDetail in CombinationDetails.Where(q =>
                                            q.CombinationNumber == selectedProjectCode.ItemNumber))
                                        {
                                            // A detail entry with no matching project code in
                                            // ProjectCodeDtos is skipped silently.
                                            var peItemCodeDto = ProjectCodeDtos.FirstOrDefault(q =>
                                                    q.ItemNumber ==
                                                    combinationDetail.ProjectNumber);
                                            if (peItemCodeDto != null)
                                            {
                                                // A project already present, for example from an
                                                // earlier combination, is not added again, so it
                                                // stays attached to the first combination that
                                                // listed it.
                                                if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                                                        q.ProjectNumber == combinationDetail.ProjectNumber) == null)
                                                {
                                                    var medicalRecordDetailDto = new MedicalRecordDetailDTO
                                                    {
                                                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                                        ProjectNumber = combinationDetail.ProjectNumber,
                                                        CombinationCode = combinationDetail.CombinationNumber.ToString(),
                                                        EntryName = peItemCodeDto.EntryName,
                                                        ProjectUnit = peItemCodeDto.ProjectUnit,
                                                        IsCombination = peItemCodeDto.Combination,
                                                        Result = peItemCodeDto.DefaultResults,
                                                        DisplayOrder = peItemCodeDto.DisplayOrder,
                                                        DepartmentCode = peItemCodeDto.DepartmentCode,
                                                        CombinationOrder = peItemCodeDto.DisplayOrder
                                                    };
                                                    if (peItemCodeDto.ReferenceCategory != null)
                                                    {
                                                        // The range is set only when at least one limit is
                                                        // positive. Lower 3.5 and upper 5.5 give "3.5-5.5".
                                                        // Lower 0 and upper 10 give "0.0-10.0". If both
                                                        // limits are 0, ReferenceRange is left unset.
                                                        if (peItemCodeDto.ReferenceUpperLimit > 0 || peItemCodeDto.ReferenceLowerLimit > 0)
                                                            medicalRecordDetailDto.ReferenceRange =
                                                                peItemCodeDto.ReferenceLowerLimit.ToString("0.0") + "-" +
                                                                peItemCodeDto.ReferenceUpperLimit.ToString("0.0");
                                                    }

                                                    if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                                                            q.ProjectNumber ==
                                                            medicalRecordDetailDto.ProjectNumber) == null)
                                                    {
                                                        RegisterInfoRecordDto.MedicalRecordDetailDtos
                                                            .Add(medicalRecordDetailDto);
                                                    }
                                                }

                                            }
                                        }
                                }
                            }
                        }
                    }
                }
                else if (peProjectCodeDto.ProjectType == "套餐")
                {
                    // Cancelling a plan item unchecks the record's plan and the matching entry in
                    // MedicalPlanDtos. The other plan items are then turned into self-picked
                    // codes, so they stay selected without the plan.
                    RegisterInfoRecordDto.MedicalPlanTypeDto.IsChecked = false;
                    // The check flag is changed on a new collection built from MedicalPlanDtos,
                    // and MedicalPlanDtos is then assigned that collection.
                    var medicalPlans = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtos);
                    medicalPlans.FirstOrDefault(q =>
                            q.MedicalPlanCode ==
                            RegisterInfoRecordDto.MedicalPlanTypeDto.MedicalPlanCode).IsChecked =
                        false;
                    MedicalPlanDtos = medicalPlans;
                    // Only items tagged "套餐" are converted. Their ProjectType becomes "自选" and
                    // they are appended to SelectedProjectCodes.
                    foreach (var selectedItem in SelectedItems.Where(q => q.ProjectType == "套餐"))
                    {
                        var combinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                        // Every plan item except the one being cancelled gets its combination
                        // check box set again.
                        if (CombinationKeepList.FirstOrDefault(q => q.ItemNumber == selectedItem.ItemNumber) != null &&
                            selectedItem.ItemNumber != peProjectCodeDto.ItemNumber)
                        {
                            CombinationKeepList.FirstOrDefault(q => q.ItemNumber == selectedItem.ItemNumber).IsChecked =
                                true;
                            // Ordering by IsChecked.ToString() descending puts checked items
                            // first, because "True" sorts after "False". The source is the
                            // snapshot taken at the top of this iteration.
                            CombinationList = new ObservableCollection<PEItemCodeDTO>(combinationList
                                .OrderByDescending(q => q.IsChecked.ToString()).ToList());
                        }

                        selectedItem.ProjectType = "自选";
                        RegisterInfoRecordDto.SelectedProjectCodes.Add(selectedItem);

                    }
                    // The loop also appends the cancelled item if it was among the plan items.
                    // This Remove then takes out the object passed to the command.
                    RegisterInfoRecordDto.SelectedProjectCodes.Remove(peProjectCodeDto);

                    // ChoiceMedicalPlan runs with the now-unchecked plan, and the converted codes
                    // are already in SelectedProjectCodes.
                    ChoiceMedicalPlan(RegisterInfoRecordDto.MedicalPlanTypeDto);
                }
                else if (peProjectCodeDto.ProjectType == "分组")
                {
                    // Group items are handled like plan items, except that the CombinationList
                    // snapshot is taken once before the loop instead of on each pass.
                    var groupCodes = SelectedItems.Where(q => q.ProjectType == "分组");
                    var combinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                    foreach (var selectedItem in groupCodes)
                    {
                        if (CombinationKeepList.FirstOrDefault(q => q.ItemNumber == selectedItem.ItemNumber) != null &&
                            selectedItem.ItemNumber != peProjectCodeDto.ItemNumber)
                        {
                            CombinationKeepList.FirstOrDefault(q => q.ItemNumber == selectedItem.ItemNumber).IsChecked =
                                true;
                            CombinationList = new ObservableCollection<PEItemCodeDTO>(combinationList
                                .OrderByDescending(q => q.IsChecked.ToString()).ToList());
                        }

                        // Where evaluates each item before yielding it, so changing ProjectType
                        // here does not disturb the enumeration.
                        selectedItem.ProjectType = "自选";
                        RegisterInfoRecordDto.SelectedProjectCodes.Add(selectedItem);


                    }

                    // The registration's group link is cleared once the group items are turned
                    // into self-picked codes.
                    RegisterInfoRecordDto.SelectedProjectCodes.Remove(peProjectCodeDto);
                    RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber = null;
                    // RegisterInfoRecordDto is replaced by the object that
                    // MapTo<RegisterInfoDTO>() returns, and that object's MedicalRegisterDto is
                    // assigned back.
                    var msg = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                    RegisterInfoRecordDto = msg;
                    RegisterInfoRecordDto.MedicalRegisterDto = msg.MedicalRegisterDto;

                    // An empty MedicalPlanTypeDTO is passed, so ChoiceMedicalPlan works from the
                    // self-picked codes alone.
                    ChoiceMedicalPlan(new MedicalPlanTypeDTO());

                }

                // The checked keep items are captured before the clearing loop, so the set is
                // fixed even if both lists hold the same objects.
                var combinationKeeps = new List<PEItemCodeDTO>(CombinationKeepList.Where(q => q.IsChecked).ToList());

                // The new collection holds the same item objects as CombinationList, so clearing
                // IsChecked here clears it on the shown items.
                var combinationLists = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                foreach (var combinationList in combinationLists)
                {
                    combinationList.IsChecked = false;
                }
                // An item is re-checked only if its ItemNumber matches a checked keep entry. Keep
                // entries with no counterpart in the list are ignored.
                foreach (var combinationKeep in combinationKeeps)
                {
                    var combinationList =
                        combinationLists.FirstOrDefault(q => q.ItemNumber == combinationKeep.ItemNumber);
                    if (combinationList != null)
                    {
                        combinationList.IsChecked = true;
                    }
                }

                // Checked items are placed first using the same "True"-after-"False" string
                // ordering.
                CombinationList =
                    new ObservableCollection<PEItemCodeDTO>(combinationLists.OrderByDescending(q => q.IsChecked.ToString())
                        .ToList());


            }, false));

        /// <summary>
        /// Fills SearchUnitGroupDTOList with the active groups of the given unit for its current
        /// batch. The method is async void, so callers cannot await it.
        /// </summary>
        public async void SelectUnit(string uintNumber)
        {
            try
            {

                
                // For null or "99999", the group list is just emptied and no service is called.
                if (uintNumber != "99999" && uintNumber != null)
                {
                    // Clearing the search's group number means a group picked for an earlier unit
                    // does not carry over.
                    RegisterInfoSearchDto.MedicalRegisterDto.GroupNumber = null;
                    SearchUnitGroupDTOList = new ObservableCollection<UnitGroupDTO>();
                    // The first entry is "全部", whose GroupNumber is a single space.
                    SearchUnitGroupDTOList.Add(new UnitGroupDTO() { GroupName = "全部", GroupNumber = " " });
                    var unitService = await _unitRecordClientServices.GetUnitRecordCode(uintNumber);
                    // batch stays "" when UnitRecordNo is null, so only groups whose BatchNumber
                    // is "" or "n/a" pass the filter below.
                    var batch = "";
                    if (unitService.UnitRecordNo != null)
                    {
                        batch = unitService.UnitRecordNo.ToString();
                    }

                    // A group is kept only if its Status equals the converted YesNoEnum.YES value
                    // and its BatchNumber equals batch or is "n/a". For example, UnitRecordNo 3
                    // keeps groups with batch "3" or "n/a".
                    foreach (var q in (await _unitGroupClientServices.GetAllUnitGroup(uintNumber)).Where(q => q.Status == YesNoEnum.YES.ExtExtensionsConvert() && (q.BatchNumber == batch || q.BatchNumber == "n/a")).ToList())
                    {
                        SearchUnitGroupDTOList.Add(q);
                    }
                }
                else
                {
                    // An exception from either service call ends the method without rethrowing.
                    // The list keeps whatever entries were added before the failure.
                    SearchUnitGroupDTOList = new ObservableCollection<UnitGroupDTO>();
                }

            }
            catch (Exception)
            {

            }
        }
        #endregion
    }
}
