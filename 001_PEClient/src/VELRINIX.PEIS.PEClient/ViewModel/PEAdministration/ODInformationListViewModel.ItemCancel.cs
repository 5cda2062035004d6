/*
 * Removes one exam item from the registration being edited and keeps the view model's selection
 * lists, checkbox lists and derived records in step; separately, it fills a unit's group filter
 * list for searching. CancelItemCmd branches on the item's ProjectType. A self-selected item
 * ("自选") is dropped from SelectedProjectCodes, SelectedItems and SelectedItemsKeep. For a package
 * item ("套餐") or a group item ("分组"), every item of that kind in SelectedItems becomes a
 * self-selected code in SelectedProjectCodes, and the cancelled one is then removed. The rebuild
 * goes to GetAllUnitGroupDetails, ChoiceMedicalPlan or an inline loop, and every non-null call
 * ends by re-deriving CombinationList's checked state and order from CombinationKeepList.
 * SelectUnit loads the groups of one unit's current batch into SearchUnitGroupDTOList.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using VELRINIX.PEIS.WebFramework.Enums;


namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    /// <summary>
    /// OD信息列表视图模型
    /// </summary>
    public partial class ODInformationListViewModel : ViewModelBase
    {
        #region 自定义属性



        /// <summary>
        ///     取消项目
        /// </summary>
        public RelayCommand<PEItemCodeDTO> CancelItemCmd => _cancelItemCmd ??
                                                            (_cancelItemCmd = new RelayCommand<PEItemCodeDTO>(
                                                                async peProjectCodeDto =>
                                                                {
                                                                    // A null parameter ends the command before any state
                                                                    // is touched, so even the CombinationList resync at
                                                                    // the end is skipped.
                                                                    if (peProjectCodeDto == null)
                                                                        return;
                                                                    // ProjectType is compared as an exact string. A
                                                                    // value other than "自选", "套餐" or "分组" skips all
                                                                    // three branches, and only the CombinationList
                                                                    // resync at the end runs.
                                                                    if (peProjectCodeDto.ProjectType == "自选")
                                                                    {
                                                                        // On this path the selection is trimmed and the
                                                                        // registration is refreshed through
                                                                        // GetAllUnitGroupDetails; no plan is re-applied.
                                                                        if (!PEType)//PEType==false时表示体检方案
                                                                        {
                                                                            // Both lists are created on demand, so the lookups
                                                                            // and Remove calls below never run against a null
                                                                            // list. MedicalPlanProjectCodeDtos is only
                                                                            // initialised here and is not otherwise used on this
                                                                            // path.
                                                                            if (RegisterInfoRecordDto.MedicalPlanProjectCodeDtos == null)
                                                                                RegisterInfoRecordDto.MedicalPlanProjectCodeDtos = new List<PEItemCodeDTO>();
                                                                            // SelectedProjectCodes must exist before the
                                                                            // FirstOrDefault lookup below, which would throw on
                                                                            // a null source.
                                                                            if (RegisterInfoRecordDto.SelectedProjectCodes == null)
                                                                                RegisterInfoRecordDto.SelectedProjectCodes = new List<PEItemCodeDTO>();
                                                                            // The number is saved before peProjectCodeDto is
                                                                            // reused as the lookup result for each collection
                                                                            // below. Without it, the second and third lookups
                                                                            // would search by whatever the previous lookup
                                                                            // returned, which may be null.
                                                                            var cancelItemNumber = peProjectCodeDto.ItemNumber;
                                                                            // The checkbox list is matched with both sides
                                                                            // trimmed, so "A01 " and "A01" count as the same
                                                                            // item here. The removals below compare ItemNumber
                                                                            // exactly.
                                                                            var keepItem = CombinationKeepList.FirstOrDefault(q => q.ItemNumber.Trim() == peProjectCodeDto.ItemNumber.Trim());
                                                                            // Unchecking the keep-list entry is what the
                                                                            // CombinationList resync at the end reads, so the
                                                                            // cancelled item also loses its checkbox in the
                                                                            // displayed list.
                                                                            if (keepItem != null)
                                                                                keepItem.IsChecked = false;
                                                                            // Each collection is searched for its own instance
                                                                            // with this number, because the instance passed in
                                                                            // need not be the one stored there. When nothing
                                                                            // matches, FirstOrDefault yields null and
                                                                            // Remove(null) finds nothing, so that collection is
                                                                            // left unchanged.
                                                                            peProjectCodeDto = RegisterInfoRecordDto.SelectedProjectCodes.FirstOrDefault(q => q.ItemNumber == cancelItemNumber);
                                                                            // Remove takes out only the first matching instance,
                                                                            // so a number stored twice leaves one copy behind.
                                                                            RegisterInfoRecordDto.SelectedProjectCodes.Remove(peProjectCodeDto);
                                                                            // SelectedItems is searched separately with the
                                                                            // saved number, because peProjectCodeDto now holds
                                                                            // the result of the previous lookup.
                                                                            peProjectCodeDto = SelectedItems.FirstOrDefault(q => q.ItemNumber == cancelItemNumber);
                                                                            SelectedItems.Remove(peProjectCodeDto);
                                                                            // SelectedItemsKeep is handled the same way, so the
                                                                            // three collections lose the same item number.
                                                                            peProjectCodeDto = SelectedItemsKeep.FirstOrDefault(q => q.ItemNumber == cancelItemNumber);
                                                                            SelectedItemsKeep.Remove(peProjectCodeDto);
                                                                            // After the selection is updated, the registration's
                                                                            // details are reloaded for its current GroupNumber.
                                                                            // MedicalRegisterDto must be non-null at this point,
                                                                            // since its GroupNumber is read directly.
                                                                            GetAllUnitGroupDetails(RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber);
                                                                        }
                                                                        else
                                                                        {
                                                                            // This is the same on-demand creation as on the
                                                                            // other PEType path. SelectedProjectCodes is
                                                                            // therefore non-null for the rest of this branch,
                                                                            // including the rebuild loop below.
                                                                            if (RegisterInfoRecordDto.MedicalPlanProjectCodeDtos == null)
                                                                                RegisterInfoRecordDto.MedicalPlanProjectCodeDtos = new List<PEItemCodeDTO>();
                                                                            if (RegisterInfoRecordDto.SelectedProjectCodes == null)
                                                                                RegisterInfoRecordDto.SelectedProjectCodes = new List<PEItemCodeDTO>();
                                                                            // The trimmed number is looked up twice: once to
                                                                            // test for the entry and once to clear its flag. The
                                                                            // cleared flag is what the final CombinationList
                                                                            // resync reads.
                                                                            if (
                                                                                CombinationKeepList.FirstOrDefault(
                                                                                    q =>
                                                                                        q.ItemNumber.Trim() ==
                                                                                        peProjectCodeDto.ItemNumber
                                                                                            .Trim()) != null)
                                                                            {
                                                                                // The second lookup repeats the trimmed comparison,
                                                                                // so it finds the same entry that the test above
                                                                                // found.
                                                                                CombinationKeepList.FirstOrDefault(q => q.ItemNumber.Trim() == peProjectCodeDto.ItemNumber.Trim()).IsChecked = false;
                                                                            }
                                                                            // On this path ProjectCodeKeepList is unchecked as
                                                                            // well, using the same trimmed match. The other
                                                                            // PEType path leaves that list alone.
                                                                            var projectKeepItem = ProjectCodeKeepList.FirstOrDefault(q => q.ItemNumber.Trim() == peProjectCodeDto.ItemNumber.Trim());
                                                                            if (projectKeepItem != null)
                                                                                projectKeepItem.IsChecked = false;
                                                                            // The number is captured here, after the checkbox
                                                                            // lookups that still use the original parameter and
                                                                            // before peProjectCodeDto is overwritten by the
                                                                            // per-collection lookups.
                                                                            var cancelItemNumber = peProjectCodeDto.ItemNumber;
                                                                            // As on the other path, each collection is searched
                                                                            // by the saved number for its own instance, and
                                                                            // Remove(null) is a no-op when none matches.
                                                                            peProjectCodeDto = RegisterInfoRecordDto.SelectedProjectCodes.FirstOrDefault(q => q.ItemNumber == cancelItemNumber);
                                                                            RegisterInfoRecordDto.SelectedProjectCodes.Remove(peProjectCodeDto);
                                                                            peProjectCodeDto = SelectedItems.FirstOrDefault(q => q.ItemNumber == cancelItemNumber);
                                                                            SelectedItems.Remove(peProjectCodeDto);
                                                                            peProjectCodeDto = SelectedItemsKeep.FirstOrDefault(q => q.ItemNumber == cancelItemNumber);
                                                                            SelectedItemsKeep.Remove(peProjectCodeDto);
                                                                            // With a plan on the registration, the remaining
                                                                            // selection is folded back into it through
                                                                            // ChoiceMedicalPlan. Without a plan, every derived
                                                                            // list is rebuilt inline from SelectedProjectCodes
                                                                            // alone.
                                                                            if (RegisterInfoRecordDto.MedicalPlanTypeDto != null)
                                                                            {
                                                                                // The plan is marked as checked again before it is
                                                                                // passed to ChoiceMedicalPlan.
                                                                                RegisterInfoRecordDto.MedicalPlanTypeDto.IsChecked = true;
                                                                                ChoiceMedicalPlan(RegisterInfoRecordDto.MedicalPlanTypeDto);

                                                                            }
                                                                            else
                                                                            {
                                                                                // The displayed selections, the plan's item list,
                                                                                // summaries, charges and record details are all
                                                                                // replaced with empty collections, so nothing from
                                                                                // the cancelled item survives. Everything is
                                                                                // regenerated from SelectedProjectCodes in the loop
                                                                                // below. ChargeDetailedDtos lives on the view model,
                                                                                // not on RegisterInfoRecordDto.
                                                                                SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                                                                                SelectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();
                                                                                // Each of these is a new object, not a cleared one,
                                                                                // so any other holder of the old lists keeps the old
                                                                                // contents.
                                                                                RegisterInfoRecordDto.MedicalPlanProjectCodeDtos = new List<PEItemCodeDTO>();
                                                                                RegisterInfoRecordDto.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
                                                                                ChargeDetailedDtos = new List<ChargeDetailedDTO>();
                                                                                RegisterInfoRecordDto.MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>();
                                                                                // SelectedProjectCodes was created above if it was
                                                                                // missing, so on this path the test always passes.
                                                                                if (RegisterInfoRecordDto.SelectedProjectCodes != null)
                                                                                {
                                                                                    // One pass runs per remaining code and builds its
                                                                                    // summary, charge line, parent record detail and
                                                                                    // child record details. For example, with codes A
                                                                                    // and B left, SelectedItems, SelectedItemsKeep and
                                                                                    // MedicalPlanProjectCodeDtos each end as [A, B], and
                                                                                    // MedicalSummaryDtos and ChargeDetailedDtos each get
                                                                                    // two entries.
                                                                                    foreach (PEItemCodeDTO SelectedProjectCode in RegisterInfoRecordDto
                                                                                            .SelectedProjectCodes)
                                                                                    {
                                                                                        // Every rebuilt entry is set to "自选", whatever type
                                                                                        // it carried before. The change is made on the
                                                                                        // instance itself, so SelectedProjectCodes sees it
                                                                                        // too.
                                                                                        SelectedProjectCode.ProjectType = "自选";
                                                                                        SelectedItems.Add(SelectedProjectCode);
                                                                                        SelectedItemsKeep.Add(SelectedProjectCode);
                                                                                        // The same instance is added to all three lists, so
                                                                                        // a later change to one entry's fields shows in each
                                                                                        // of them.
                                                                                        RegisterInfoRecordDto
                                                                                            .MedicalPlanProjectCodeDtos
                                                                                            .Add(SelectedProjectCode);
                                                                                        // One summary row is built per combination, keyed by
                                                                                        // the registration's PECode and the item number. It
                                                                                        // starts in the not-examined picture status,
                                                                                        // converted to its string form by EnumValueToString.
                                                                                        var medicalSummaryDto = new
                                                                                            MedicalSummaryDTO
                                                                                        {
                                                                                            PECode =
                                                                                                RegisterInfoRecordDto
                                                                                                    .MedicalRegisterDto
                                                                                                    .PECode,
                                                                                            SettlementMark = "0",
                                                                                            //说明：0为自检,1为复检
                                                                                            PictureStatus = PictureStatusEnum.NoExamined
                                                                                                .EnumValueToString(),
                                                                                            CombinationNumber =
                                                                                                SelectedProjectCode
                                                                                                    .ItemNumber,
                                                                                            DepartmentCode =
                                                                                                SelectedProjectCode
                                                                                                    .DepartmentCode
                                                                                        };
                                                                                        // Summaries are appended with no duplicate check,
                                                                                        // unlike record details, so a number listed twice in
                                                                                        // SelectedProjectCodes yields two summary rows.
                                                                                        RegisterInfoRecordDto
                                                                                            .MedicalSummaryDtos.Add(
                                                                                                medicalSummaryDto);
                                                                                        // One charge line is built per combination. The
                                                                                        // price is stored as the string form of UnitPrice,
                                                                                        // and the department comes from the item.
                                                                                        var ff = new ChargeDetailedDTO
                                                                                        {
                                                                                            PECode =
                                                                                                RegisterInfoRecordDto
                                                                                                    .MedicalRegisterDto
                                                                                                    .PECode,
                                                                                            ItemCode =
                                                                                                SelectedProjectCode
                                                                                                    .ItemNumber,
                                                                                            ItemName =
                                                                                                SelectedProjectCode
                                                                                                    .EntryName,
                                                                                            ItemType = "2",
                                                                                            YSJE = SelectedProjectCode
                                                                                                .UnitPrice.ToString(),
                                                                                            DeptCode =
                                                                                                SelectedProjectCode
                                                                                                    .DepartmentCode
                                                                                        };
                                                                                        // Charges are also appended without a duplicate
                                                                                        // check, so a repeated code is charged once for each
                                                                                        // time it occurs.
                                                                                        ChargeDetailedDtos.Add(ff);
                                                                                        // The parent record detail stands for the
                                                                                        // combination itself. ProjectNumber and
                                                                                        // CombinationCode both take the item's own number,
                                                                                        // IsCombination is "1", and Result starts from the
                                                                                        // item's DefaultResults.
                                                                                        var medicalRecordDetailParentDto =
                                                                                            new MedicalRecordDetailDTO
                                                                                            {
                                                                                                PECode =
                                                                                                    RegisterInfoRecordDto
                                                                                                        .MedicalRegisterDto
                                                                                                        .PECode,
                                                                                                ProjectNumber =
                                                                                                    SelectedProjectCode
                                                                                                        .ItemNumber,
                                                                                                CombinationCode =
                                                                                                    SelectedProjectCode
                                                                                                        .ItemNumber,
                                                                                                EntryName =
                                                                                                    SelectedProjectCode
                                                                                                        .EntryName,
                                                                                                DepartmentCode =
                                                                                                    SelectedProjectCode
                                                                                                        .DepartmentCode,
                                                                                                Result =
                                                                                                    SelectedProjectCode
                                                                                                        .DefaultResults,
                                                                                                IsCombination = "1"
                                                                                            };
                                                                                        // A parent is added only if no record detail with
                                                                                        // that ProjectNumber exists yet, so repeated numbers
                                                                                        // in SelectedProjectCodes yield one row.
                                                                                        if (
                                                                                            RegisterInfoRecordDto
                                                                                                .MedicalRecordDetailDtos
                                                                                                .FirstOrDefault(
                                                                                                    q =>
                                                                                                        q.ProjectNumber ==
                                                                                                        medicalRecordDetailParentDto
                                                                                                            .ProjectNumber) ==
                                                                                            null)
                                                                                            RegisterInfoRecordDto
                                                                                                .MedicalRecordDetailDtos
                                                                                                .Add(
                                                                                                    medicalRecordDetailParentDto);
                                                                                        // The children of the combination are the
                                                                                        // CombinationDetails relations whose
                                                                                        // CombinationNumber equals the item number. A
                                                                                        // combination with no relations gets only its parent
                                                                                        // row.
                                                                                        foreach (
                                                                                            PEItemGroupRelaDTO
                                                                                                combinationDetail
                                                                                            in CombinationDetails
                                                                                                .Where(q =>
                                                                                                    q
                                                                                                        .CombinationNumber ==
                                                                                                    SelectedProjectCode
                                                                                                        .ItemNumber))
                                                                                        {
                                                                                            // Each child's definition is looked up in
                                                                                            // ProjectCodeDtos by ProjectNumber, and a child
                                                                                            // without a definition is skipped. For example, a
                                                                                            // relation pointing to P05 adds nothing when
                                                                                            // ProjectCodeDtos has no P05.
                                                                                            PEItemCodeDTO
                                                                                                itemNumber = ProjectCodeDtos
                                                                                                    .FirstOrDefault(q =>
                                                                                                        q.ItemNumber ==
                                                                                                        combinationDetail
                                                                                                            .ProjectNumber);
                                                                                            // A child that is already present is not added
                                                                                            // again, whether it came from an earlier combination
                                                                                            // or is itself a parent row. A project shared by two
                                                                                            // combinations therefore appears once, under the
                                                                                            // first combination processed.
                                                                                            if (itemNumber != null
                                                                                                && RegisterInfoRecordDto
                                                                                                    .MedicalRecordDetailDtos
                                                                                                    .FirstOrDefault(q =>
                                                                                                        q
                                                                                                            .ProjectNumber ==
                                                                                                        combinationDetail
                                                                                                            .ProjectNumber) ==
                                                                                                null)
                                                                                            {
                                                                                                // The child links back through CombinationCode to
                                                                                                // the relation's CombinationNumber. It copies unit,
                                                                                                // combination flag, default result, department and
                                                                                                // display order from the definition, and
                                                                                                // DisplayOrder and CombinationOrder both take the
                                                                                                // definition's DisplayOrder.
                                                                                                var medicalRecordDetailDto =
                                                                                                    new
                                                                                                        MedicalRecordDetailDTO
                                                                                                        {
                                                                                                            PECode =
                                                                                                                RegisterInfoRecordDto
                                                                                                                    .MedicalRegisterDto
                                                                                                                    .PECode,
                                                                                                            ProjectNumber
                                                                                                                =
                                                                                                                combinationDetail
                                                                                                                    .ProjectNumber,
                                                                                                            CombinationCode
                                                                                                                =
                                                                                                                combinationDetail
                                                                                                                    .CombinationNumber
                                                                                                                    .ToString(),
                                                                                                            EntryName =
                                                                                                                itemNumber
                                                                                                                    .EntryName,
                                                                                                            ProjectUnit =
                                                                                                                itemNumber
                                                                                                                    .ProjectUnit,
                                                                                                            IsCombination
                                                                                                                =
                                                                                                                itemNumber
                                                                                                                    .Combination,
                                                                                                            Result =
                                                                                                                itemNumber
                                                                                                                    .DefaultResults,
                                                                                                            DisplayOrder
                                                                                                                =
                                                                                                                itemNumber
                                                                                                                    .DisplayOrder,
                                                                                                            DepartmentCode =
                                                                                                                itemNumber.DepartmentCode,
                                                                                                            CombinationOrder
                                                                                                                = itemNumber.DisplayOrder

                                                                                                        };
                                                                                                // The initializer leaves ReferenceRange unset, so
                                                                                                // this check passes unless MedicalRecordDetailDTO
                                                                                                // gives it a default.
                                                                                                if (medicalRecordDetailDto.ReferenceRange == null)
                                                                                                {
                                                                                                    // A range is written only when at least one limit is
                                                                                                    // above zero; with both at zero, ReferenceRange
                                                                                                    // stays unset. Each bound is formatted to one
                                                                                                    // decimal in the current culture: lower 3.5 and
                                                                                                    // upper 5.5 give "3.5-5.5", lower 0 and upper 10
                                                                                                    // give "0.0-10.0", and 3.96 rounds to "4.0".
                                                                                                    if (itemNumber.ReferenceUpperLimit > 0 || itemNumber.ReferenceLowerLimit > 0)
                                                                                                    {
                                                                                                        medicalRecordDetailDto.ReferenceRange = itemNumber.ReferenceLowerLimit.ToString("0.0") + "-" + itemNumber.ReferenceUpperLimit.ToString("0.0");
                                                                                                    }
                                                                                                }

                                                                                                // The ProjectNumber is checked again just before
                                                                                                // adding, with the same rule as for the parent row.
                                                                                                if (
                                                                                                    RegisterInfoRecordDto
                                                                                                        .MedicalRecordDetailDtos
                                                                                                        .FirstOrDefault(
                                                                                                            q =>
                                                                                                                q.ProjectNumber ==
                                                                                                                medicalRecordDetailDto
                                                                                                                    .ProjectNumber) ==
                                                                                                    null)
                                                                                                    RegisterInfoRecordDto
                                                                                                        .MedicalRecordDetailDtos
                                                                                                        .Add(
                                                                                                            medicalRecordDetailDto);
                                                                                            }
                                                                                        }

                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                    else if (peProjectCodeDto.ProjectType == "套餐")
                                                                    {
                                                                        // MedicalPlanTypeDto must be set on this path,
                                                                        // because its flag and plan code are read here
                                                                        // without a null check.
                                                                        RegisterInfoRecordDto.MedicalPlanTypeDto.IsChecked = false;//清除方案勾选状态
                                                                        // The plan list is copied, the entry with the
                                                                        // registration's plan code is unchecked in the copy,
                                                                        // and the copy is assigned back. MedicalPlanDtos is
                                                                        // therefore replaced with a new collection holding
                                                                        // the same entry instances, and the matching entry
                                                                        // must exist.
                                                                        ObservableCollection<MedicalPlanTypeDTO> obs = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtos);
                                                                        obs.FirstOrDefault(q => q.MedicalPlanCode == RegisterInfoRecordDto.MedicalPlanTypeDto.MedicalPlanCode).IsChecked = false;
                                                                        MedicalPlanDtos = obs;
                                                                        // A snapshot of the package items is taken first, so
                                                                        // the set of items handled is fixed before the loop
                                                                        // rewrites their ProjectType to "自选".
                                                                        ObservableCollection<PEItemCodeDTO> SelectedItemsTaoCan = new ObservableCollection<PEItemCodeDTO>(SelectedItems.Where(q => q.ProjectType == "套餐"));
                                                                        // Every package item in SelectedItems is turned into
                                                                        // a self-selected code and appended to
                                                                        // SelectedProjectCodes. The cancelled one is taken
                                                                        // back out after the loop.
                                                                        foreach (PEItemCodeDTO SelectedProjectCode in SelectedItemsTaoCan)
                                                                        {
                                                                            // ff is a fresh snapshot of CombinationList taken on
                                                                            // each pass, so each re-sort starts from the list as
                                                                            // the previous pass left it.
                                                                            ObservableCollection<PEItemCodeDTO> ff = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                                                                            // Only items that also appear in
                                                                            // CombinationKeepList, matched by exact number,
                                                                            // change any checkbox. The others are only
                                                                            // converted.
                                                                            if (CombinationKeepList.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber) != null)
                                                                            {
                                                                                // The cancelled item's own checkbox is left as it
                                                                                // is, and every other package item found in the keep
                                                                                // list is checked.
                                                                                if (SelectedProjectCode.ItemNumber != peProjectCodeDto.ItemNumber)
                                                                                {
                                                                                    CombinationKeepList.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber).IsChecked = true;
                                                                                    // Sorting on the text of IsChecked puts "True"
                                                                                    // before "False" in descending order.
                                                                                    // OrderByDescending is stable, so checked entries
                                                                                    // move to the top and keep their existing order. For
                                                                                    // example, [A false, B true, C false, D true]
                                                                                    // becomes [B, D, A, C].
                                                                                    CombinationList = new ObservableCollection<PEItemCodeDTO>(ff.OrderByDescending(q => q.IsChecked.ToString()).ToList());
                                                                                }
                                                                            }

                                                                            // The instance from SelectedItems is changed in
                                                                            // place, so SelectedItems now also shows it as "自选".
                                                                            SelectedProjectCode.ProjectType = "自选";
                                                                            // SelectedProjectCodes must be non-null here,
                                                                            // because it is appended to without the on-demand
                                                                            // creation used on the "自选" path.
                                                                            RegisterInfoRecordDto.SelectedProjectCodes.Add(SelectedProjectCode);
                                                                        }
                                                                        // Remove drops the first occurrence of the cancelled
                                                                        // instance from SelectedProjectCodes. If the
                                                                        // instance passed in is not the one stored there,
                                                                        // nothing is removed.
                                                                        RegisterInfoRecordDto.SelectedProjectCodes.Remove(peProjectCodeDto);
                                                                        // The same plan object whose flag was cleared above
                                                                        // is passed on, so ChoiceMedicalPlan receives it
                                                                        // with IsChecked false.
                                                                        ChoiceMedicalPlan(RegisterInfoRecordDto.MedicalPlanTypeDto);

                                                                    }
                                                                    else if (peProjectCodeDto.ProjectType == "分组")
                                                                    {
                                                                        // Unlike the package branch, this is a deferred
                                                                        // Where over SelectedItems, evaluated as the loop
                                                                        // runs.
                                                                        IEnumerable<PEItemCodeDTO> SelectedItemsGroup =
                                                                            SelectedItems.Where(q => q.ProjectType == "分组");
                                                                        // ff is taken once, before the loop, so every
                                                                        // re-sort in this branch starts from CombinationList
                                                                        // as it was before any group item was rechecked.
                                                                        ObservableCollection<PEItemCodeDTO> ff =
                                                                            new ObservableCollection<PEItemCodeDTO>
                                                                                (CombinationList);
                                                                        foreach (PEItemCodeDTO SelectedProjectCode in
                                                                            SelectedItemsGroup)
                                                                        {
                                                                            // The checkbox rule matches the package branch:
                                                                            // other group items found in CombinationKeepList, by
                                                                            // exact number, are checked, and the cancelled one
                                                                            // is left alone.
                                                                            if (
                                                                                CombinationKeepList.FirstOrDefault(
                                                                                    q =>
                                                                                        q.ItemNumber ==
                                                                                        SelectedProjectCode
                                                                                            .ItemNumber) != null)
                                                                            {
                                                                                if (SelectedProjectCode.ItemNumber !=
                                                                                    peProjectCodeDto.ItemNumber)
                                                                                {
                                                                                    CombinationKeepList
                                                                                            .FirstOrDefault(q =>
                                                                                                q.ItemNumber ==
                                                                                                SelectedProjectCode
                                                                                                    .ItemNumber)
                                                                                            .IsChecked
                                                                                        = true;
                                                                                    // This sorts the pre-loop snapshot ff checked-first
                                                                                    // by the text of IsChecked, and the result replaces
                                                                                    // CombinationList.
                                                                                    CombinationList =
                                                                                        new ObservableCollection
                                                                                            <PEItemCodeDTO>(
                                                                                                ff
                                                                                                    .OrderByDescending
                                                                                                    (q =>
                                                                                                        q.IsChecked
                                                                                                            .ToString())
                                                                                                    .ToList());
                                                                                }
                                                                            }

                                                                            // The item is converted in place and appended to
                                                                            // SelectedProjectCodes, as in the package branch.
                                                                            SelectedProjectCode.ProjectType = "自选";
                                                                            RegisterInfoRecordDto.SelectedProjectCodes
                                                                                .Add(
                                                                                    SelectedProjectCode);
                                                                        }
                                                                        // The cancelled instance is then taken out of
                                                                        // SelectedProjectCodes again, its first occurrence
                                                                        // only.
                                                                        RegisterInfoRecordDto.SelectedProjectCodes
                                                                            .Remove(
                                                                                peProjectCodeDto);
                                                                        // Cancelling a group item detaches the registration
                                                                        // from its group by clearing GroupNumber before the
                                                                        // registration is remapped.
                                                                        RegisterInfoRecordDto.MedicalRegisterDto
                                                                            .GroupNumber = null;
                                                                        // MapTo, from the project's AutoMapper extensions,
                                                                        // maps the registration into a new RegisterInfoDTO.
                                                                        var mapTo =
                                                                            RegisterInfoRecordDto
                                                                                .MapTo<RegisterInfoDTO>();
                                                                        // The mapped copy replaces RegisterInfoRecordDto, so
                                                                        // from here on the property holds a different object
                                                                        // than the one changed above.
                                                                        RegisterInfoRecordDto = mapTo;
                                                                        RegisterInfoRecordDto.MedicalRegisterDto =
                                                                            mapTo.MedicalRegisterDto;
                                                                        // ChoiceMedicalPlan receives a newly constructed
                                                                        // MedicalPlanTypeDTO with default field values, not
                                                                        // the registration's current plan.
                                                                        ChoiceMedicalPlan(new MedicalPlanTypeDTO());


                                                                    }
                                                                    // This final resync runs for every branch and makes
                                                                    // the checkboxes in CombinationList mirror the
                                                                    // checked entries of CombinationKeepList. The copy
                                                                    // holds the same item instances as CombinationList,
                                                                    // so clearing flags here clears them on the
                                                                    // displayed items. For example, with CombinationList
                                                                    // [A, B, C] and only C checked in the keep list, all
                                                                    // three are cleared, C is rechecked, and the result
                                                                    // is [C, A, B].
                                                                    ObservableCollection<PEItemCodeDTO> oldCombinationlist = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                                                                    foreach (PEItemCodeDTO combinationKeep in oldCombinationlist)
                                                                    {
                                                                        combinationKeep.IsChecked = false;
                                                                    }
                                                                    // Matching here is by exact ItemNumber, without the
                                                                    // trimming used on the self-selected path. Keep-list
                                                                    // entries with no counterpart in CombinationList are
                                                                    // ignored.
                                                                    foreach (PEItemCodeDTO combinationKeep in CombinationKeepList.Where(q => q.IsChecked))
                                                                    {
                                                                        PEItemCodeDTO combinationKeeptwo = oldCombinationlist.FirstOrDefault(q => q.ItemNumber == combinationKeep.ItemNumber);
                                                                        if (combinationKeeptwo != null)
                                                                        {
                                                                            combinationKeeptwo.IsChecked = true;
                                                                        }
                                                                    }
                                                                    // The list is replaced with a new collection sorted
                                                                    // checked-first by the text of IsChecked, and ties
                                                                    // keep the order of the copy.
                                                                    CombinationList = new ObservableCollection<PEItemCodeDTO>(oldCombinationlist.OrderByDescending(q => q.IsChecked.ToString()).ToList());
                                                                }));

        #endregion
        /// <summary>
        /// This rebuilds SearchUnitGroupDTOList for the given unit number: a leading "全部" entry,
        /// then that unit's groups whose UnitRecordNo equals the unit's current record number.
        /// Being async void, it returns to the caller at the first await, and the list fills in
        /// afterwards.
        /// </summary>
        public async void SelectUnit(string uintNumber)
        {
            // Any exception from the two service calls or from building the list is caught and
            // discarded. The list is left as far as it got; for example, it holds only "全部" if
            // GetAllUnitGroup fails.
            try
            {

                // Null and the value "99999" both take the else branch, which leaves an empty list
                // with no "全部" entry.
                if (uintNumber != "99999" && uintNumber != null)
                {
                    // The search's selected group is cleared first, because the previous unit's
                    // groups are about to be replaced.
                    RegisterInfoSearchDto.MedicalRegisterDto.GroupNumber = null;
                    // A new collection is assigned rather than the old one being cleared, and
                    // entries are added to it afterwards, including after the awaits below.
                    SearchUnitGroupDTOList = new ObservableCollection<UnitGroupDTO>();
                    // The "全部" entry carries a GroupNumber of a single space, not an empty string
                    // or null, so code matching on GroupNumber sees " " for it.
                    SearchUnitGroupDTOList.Add(new UnitGroupDTO { GroupName = "全部", GroupNumber = " " });
                    // The unit record supplies the batch number that decides which groups are
                    // listed.
                    var unitRecordDto = await _unitRecordClientServices.GetUnitRecordCode(uintNumber);
                    // batch stays an empty string when the unit has no record number. Only groups
                    // whose UnitRecordNo is exactly "" are then listed, and groups with a null
                    // UnitRecordNo are not.
                    var batch = "";
                    // For example, a UnitRecordNo of 3 gives batch "3", and only groups with
                    // UnitRecordNo "3" are added after "全部".
                    if (unitRecordDto.UnitRecordNo != null)
                        batch = unitRecordDto.UnitRecordNo.ToString();
                    // All groups of the unit are fetched, and the batch filter is applied here on
                    // the client.
                    var unitGroupDtos =
                        await _unitGroupClientServices.GetAllUnitGroup(uintNumber);
                    // ToList materialises the filtered groups before they are added to
                    // SearchUnitGroupDTOList one by one, keeping the service's order.
                    foreach (var unitGroupDto in unitGroupDtos.Where(q => q.UnitRecordNo == batch).ToList())
                    {
                        SearchUnitGroupDTOList.Add(unitGroupDto);
                    }

                }
                else
                {
                    // This branch also skips both service calls, so the empty list appears at
                    // once.
                    SearchUnitGroupDTOList = new ObservableCollection<UnitGroupDTO>();
                }
            }
            catch (Exception e)
            {

            }


        }
    }
}
