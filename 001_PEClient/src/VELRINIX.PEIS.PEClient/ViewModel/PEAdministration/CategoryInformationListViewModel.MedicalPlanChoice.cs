/*
 * Rebuilds the examination items, charge lines, result summaries and result-detail rows of the
 * current registration whenever a medical plan is checked or unchecked. ChoiceMedicalPlan first
 * empties the selected-item collections and the record's lists. For a checked plan it then clears
 * the plan checked before it, loads the plan's items through the plan service and turns each item
 * into a summary, a charge line, a parent result row and one child row per project of its
 * combination. The user's own selections in SelectedProjectCodes are then replayed on top, and any
 * the plan already covers are dropped. For an unchecked plan only those own selections are
 * replayed. The lookups read ProjectCodeKeepList, ProjectCodeDtos, CombinationDetails,
 * CombinationKeepList and CombinationList, so these have to be filled on the view model before a
 * plan is chosen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.PEClient.View.PEAdministration;
using VELRINIX.PEIS.WebFramework.Enums;
using MessageBox = System.Windows.MessageBox;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class CategoryInformationListViewModel : ViewModelBase
    {
        /// <summary>
        /// Called with the plan whose check box changed, and its IsChecked flag decides whether the
        /// plan is applied or removed. A plan item missing from ProjectCodeKeepList is skipped
        /// without notice. Summaries are deduplicated by CombinationNumber and result rows by
        /// ProjectNumber, so a project shared by two combinations yields one result row. Charge
        /// lines are added without any such check.
        /// </summary>
        public void ChoiceMedicalPlan(MedicalPlanTypeDTO medicalPlanTypeDto)
        {
            // Read before the record's plan is replaced below, so the register branch can tell
            // whether the same plan code is being checked again or a different plan is taking its
            // place.
            var previousMedicalPlanCode = RegisterInfoRecordDto.MedicalPlanTypeDto?.MedicalPlanCode;
            // SelectedMedicalPlan takes the plan whether it was checked or unchecked. Only the
            // record's MedicalPlanTypeDto depends on IsChecked.
            SelectedMedicalPlan = medicalPlanTypeDto;
            if (medicalPlanTypeDto.IsChecked)
            {
                RegisterInfoRecordDto.MedicalPlanTypeDto = medicalPlanTypeDto;
            }
            else
            {
                RegisterInfoRecordDto.MedicalPlanTypeDto = null;
            }

            // These collections are emptied before anything is added, so the loops below have to
            // rebuild all rows of the plan and of the own selections on each call.
            SelectedItems = new ObservableCollection<PEItemCodeDTO>();
            SelectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();
            RegisterInfoRecordDto.MedicalPlanProjectCodeDtos = new List<PEItemCodeDTO>();
            RegisterInfoRecordDto.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
            ChargeDetailedDtos = new List<ChargeDetailedDTO>();
            RegisterInfoRecordDto.MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>();

            if (medicalPlanTypeDto.IsChecked)
            {
                var medicalRegisterDto = new MedicalRegisterDTO();
                if (medicalPlanTypeDto != null)
                {
                    // With a PE code the stored register is fetched and may keep its
                    // RegisterType2. Without one the plan's RegisterType2 is taken directly.
                    if (!string.IsNullOrEmpty(PECode))
                    {
                        // Task.Run(...).Result blocks the calling thread until the service
                        // returns, and a failure inside the call comes out of Result as an
                        // AggregateException. The lookup uses the record's
                        // MedicalRegisterDto.PECode, not the PECode property tested above.
                        medicalRegisterDto = System.Threading.Tasks.Task.Run(() => _patientRegisterClientServices
                            .GetMedicalRegisterByIdPECode(RegisterInfoRecordDto.
                                MedicalRegisterDto.PECode))
                            .Result;
                        // The stored RegisterType2 is kept only when the record already has one
                        // and the plan code matches the one read at the top. A different plan, or
                        // a record with no RegisterType2 yet, takes the plan's RegisterType2
                        // instead.
                        if (RegisterInfoRecordDto.MedicalRegisterDto.RegisterType2 != null &&
                            previousMedicalPlanCode == medicalPlanTypeDto.MedicalPlanCode)
                        {
                            // RegisterInfoRecordDto is replaced by a mapped RegisterInfoDTO rather
                            // than edited in place. The lists filled below belong to the record as
                            // assigned here.
                            var registerInfoDto = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                            registerInfoDto.MedicalRegisterDto.RegisterType2 = medicalRegisterDto.RegisterType2;
                            RegisterInfoRecordDto = registerInfoDto;
                        }
                        else
                        {
                            var registerInfoDto = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                            registerInfoDto.MedicalRegisterDto.RegisterType2 =
                                medicalPlanTypeDto.RegisterType2;
                            RegisterInfoRecordDto = registerInfoDto;
                        }

                    }
                    else //初次添加套餐
                    {
                        var registerInfoDto = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                        registerInfoDto.MedicalRegisterDto.RegisterType2 = medicalPlanTypeDto.RegisterType2;
                        RegisterInfoRecordDto = registerInfoDto;
                    }
                }

                // Guards the lists of the record as it stands after the remap above, so the Add
                // calls in the loops cannot meet a null list.
                if (RegisterInfoRecordDto.MedicalPlanProjectCodeDtos == null)
                {
                    RegisterInfoRecordDto.MedicalPlanProjectCodeDtos = new List<PEItemCodeDTO>();
                }

                if (RegisterInfoRecordDto.MedicalSummaryDtos == null)
                {
                    RegisterInfoRecordDto.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
                }

                if (ChargeDetailedDtos == null)
                {
                    ChargeDetailedDtos = new List<ChargeDetailedDTO>();
                }

                // The copy holds the same plan objects as MedicalPlanDtos, so unchecking a plan
                // found in it also unchecks that plan in the bound list. Only the first checked
                // plan with a different code is cleared, which unchecks the plan chosen before
                // this one.
                var med = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtos);
                var medicalPlanParent =
                    med.FirstOrDefault(
                        q => q.IsChecked && q.MedicalPlanCode !=
                             medicalPlanTypeDto.MedicalPlanCode);
                if (medicalPlanParent != null)
                {
                    medicalPlanParent.IsChecked = false;
                }


                // The plan's item list comes back from the plan service synchronously. Each
                // entry's ItemCode is matched against item numbers in the loop below.
                var medicalPlanDetailDtos =
                    _medicalPlanClientServices.GetProductByMedicalPlanCode(
                        medicalPlanTypeDto.MedicalPlanCode);

                // MedicalPlanDtos gets a new collection ordered by DisplayOrder, so plans with
                // orders 3, 1 and 2 come back as 1, 2 and 3. The objects in it are the ones edited
                // above.
                MedicalPlanDtos =
                    new ObservableCollection<MedicalPlanTypeDTO>(med.OrderBy(q => q.DisplayOrder));
                foreach (var medicalPlan in medicalPlanDetailDtos)
                {
                    // An item already in SelectedItemsKeep is not added again, so a plan that
                    // lists the same item code twice yields one set of rows for it.
                    // SelectedItemsKeep was emptied at the start, so only earlier items of this
                    // plan count here.
                    if (SelectedItemsKeep.Where(q => q.ItemNumber == medicalPlan?.ItemCode).Count() ==
                        0)
                    {
                        // Plan entries are resolved to full item records through
                        // ProjectCodeKeepList. An item code with no match there is skipped and
                        // produces no row of any kind.
                        PEItemCodeDTO ProjectCode =
                            ProjectCodeKeepList.FirstOrDefault(q => q.ItemNumber == medicalPlan.ItemCode);
                        if (ProjectCode == null) continue;
                        ProjectCode.ProjectType = "套餐"; //套餐项目逻辑
                        // The same PEItemCodeDTO object goes into SelectedItems, SelectedItemsKeep
                        // and the record's plan item list. A later change to it, such as its
                        // ProjectType, therefore shows in all three.
                        SelectedItems.Add(ProjectCode);
                        SelectedItemsKeep.Add(ProjectCode);
                        RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.Add(ProjectCode);
                        // A new summary starts unsettled ("0"), with picture status NONONLINE and
                        // shown in the report. It is keyed by the item number, held in
                        // CombinationNumber.
                        var medicalSummary = new MedicalSummaryDTO
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                            SettlementMark = "0",
                            PictureStatus = PictureStatusEnum.NONONLINE.EnumValueToString(),
                            CombinationNumber = ProjectCode.ItemNumber,
                            DepartmentCode = ProjectCode.DepartmentCode,
                            IsReportShow = 1
                        };
                        // The summary is added only when the record has none with the same
                        // CombinationNumber yet.
                        if (
                            RegisterInfoRecordDto.MedicalSummaryDtos.FirstOrDefault(q =>
                                q.CombinationNumber == medicalSummary.CombinationNumber) == null)
                        {
                            RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummary);
                        }

                        // Each plan item's charge line carries the plan code in PackageNumber and
                        // its own unit price as text in YSJE. AmountActuallyReceived takes the
                        // plan's Price, so a plan priced 300 with items of 120 and 200 gives two
                        // lines, each with 300 received.
                        var chargeDetailedDto = new ChargeDetailedDTO
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                            ItemCode = ProjectCode.ItemNumber,
                            ItemName = ProjectCode.EntryName,
                            ItemType = "2",
                            DeptCode = ProjectCode.DepartmentCode,
                            PackageNumber = medicalPlanTypeDto.MedicalPlanCode,
                            YSJE = ProjectCode.UnitPrice.ToString(),
                            AmountActuallyReceived = medicalPlanTypeDto.Price
                        };
                        ChargeDetailedDtos.Add(chargeDetailedDto);
                        // The parent row stands for the combination itself: ProjectNumber and
                        // CombinationCode both hold the item number, IsCombination is "1", and the
                        // item's default result is filled in.
                        var medicalRecordDetailParentDto = new MedicalRecordDetailDTO
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                            ProjectNumber = ProjectCode.ItemNumber,
                            CombinationCode = ProjectCode.ItemNumber,
                            EntryName = ProjectCode.EntryName,
                            DepartmentCode = ProjectCode.DepartmentCode,
                            Result = ProjectCode.DefaultResults,
                            IsCombination = "1"
                        };
                        // Result rows are keyed by ProjectNumber, so a project already added under
                        // another combination keeps its first row.
                        if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                                q.ProjectNumber ==
                                medicalRecordDetailParentDto.ProjectNumber) == null)
                        {
                            RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailParentDto);
                        }

                        // Each CombinationDetails entry whose CombinationNumber equals this item
                        // number names one project of the combination, and each such project
                        // becomes a child row under the parent.
                        foreach (var combinationDetail in CombinationDetails.Where(q =>
                                     q.CombinationNumber == ProjectCode.ItemNumber))
                        {
                            // The project is looked up in ProjectCodeDtos, not in
                            // ProjectCodeKeepList as the plan item was. A project missing there
                            // gets no child row.
                            var detailProjectCode =
                                ProjectCodeDtos.FirstOrDefault(q =>
                                    q.ItemNumber == combinationDetail.ProjectNumber);
                            if (detailProjectCode != null)
                                if (
                                    RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                                        q.ProjectNumber ==
                                        combinationDetail.ProjectNumber) == null)

                                {
                                    // The child row points back to its combination through
                                    // CombinationCode. It takes its unit, department, default
                                    // result and display order from the project record, and the
                                    // display order also fills CombinationOrder.
                                    var medicalRecordDetailDto = new MedicalRecordDetailDTO
                                    {
                                        PECode =
                                            RegisterInfoRecordDto.MedicalRegisterDto
                                                .PECode,
                                        ProjectNumber =
                                            combinationDetail.ProjectNumber,
                                        CombinationCode =
                                            combinationDetail.CombinationNumber.ToString(),
                                        EntryName = detailProjectCode.EntryName,
                                        ProjectUnit =
                                            detailProjectCode.ProjectUnit,
                                        IsCombination =
                                            detailProjectCode.Combination, //如果该项目为组合本身
                                        DisplayOrder = detailProjectCode.DisplayOrder,
                                        DepartmentCode = detailProjectCode.DepartmentCode,
                                        Result =
                                            detailProjectCode.DefaultResults, //项目缺省的结果,
                                        CombinationOrder =
                                            detailProjectCode.DisplayOrder
                                    };
                                    // A reference range is written only when the project has a
                                    // reference category and at least one limit above zero. Limits
                                    // 3.5 and 5 give "3.5-5.0", 0 and 1.4 give "0.0-1.4", and 0
                                    // and 0 leave ReferenceRange unset.
                                    if (detailProjectCode.ReferenceCategory != null)
                                    {
                                        if (detailProjectCode.ReferenceUpperLimit > 0 ||
                                            detailProjectCode.ReferenceLowerLimit > 0)
                                        {
                                            medicalRecordDetailDto.ReferenceRange =
                                                detailProjectCode.ReferenceLowerLimit
                                                    .ToString(
                                                        "0.0") + "-" +
                                                detailProjectCode.ReferenceUpperLimit
                                                    .ToString(
                                                        "0.0");
                                        }
                                    }

                                    if (
                                        RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                                            q.ProjectNumber ==
                                            medicalRecordDetailDto.ProjectNumber) == null)
                                    {
                                        RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(
                                            medicalRecordDetailDto);
                                    }
                                }
                        }
                    }
                }

                // Own selections are replayed only after the plan items, so
                // MedicalPlanProjectCodeDtos already holds the plan's items when each selection is
                // compared against it.
                if (RegisterInfoRecordDto.SelectedProjectCodes != null)
                {
                    // The loop walks a copy because matching selections are removed from
                    // SelectedProjectCodes inside it. Removing items from a List<T> while
                    // enumerating that same list would throw InvalidOperationException.
                    var selectedProjectCodeDtoClone =
                        new List<PEItemCodeDTO>(RegisterInfoRecordDto.SelectedProjectCodes);
                    foreach (var SelectedProjectCode in selectedProjectCodeDtoClone)
                    {
                        // A selection whose item number is already in the list is treated as
                        // covered by the plan and dropped. Own selections added further down go
                        // into the same list, so a second selection with the same item number is
                        // also dropped here.
                        if (RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.FirstOrDefault(q =>
                                q.ItemNumber == SelectedProjectCode.ItemNumber) != null)
                        {
                            SelectedProjectCode.ProjectType = "套餐";
                            // The matching combination in CombinationKeepList is unchecked twice:
                            // first with trimmed item numbers, then with an exact comparison. An
                            // item number padded with spaces matches only in the trimmed pass.
                            CombinationKeepList.FirstOrDefault(q =>
                                q.ItemNumber.Trim() == SelectedProjectCode.ItemNumber.Trim())
                                ?.IsChecked = false;
                            // The copy shares its objects with CombinationList, so unchecking an
                            // item in the copy unchecks the same object in the original list. The
                            // copy is then assigned back, which gives the property a new
                            // collection.
                            ObservableCollection<PEItemCodeDTO>
                                combinationListEntity =
                                    new ObservableCollection<PEItemCodeDTO>(CombinationList);
                            if (CombinationKeepList.FirstOrDefault(q =>
                                    q.ItemNumber == SelectedProjectCode.ItemNumber) != null)
                            {
                                CombinationKeepList.FirstOrDefault(q =>
                                    q.ItemNumber == SelectedProjectCode.ItemNumber)
                                    .IsChecked = false;
                                if (combinationListEntity.FirstOrDefault(q =>
                                        q.ItemNumber == SelectedProjectCode.ItemNumber) != null)
                                {
                                    combinationListEntity.FirstOrDefault(q =>
                                            q.ItemNumber == SelectedProjectCode.ItemNumber)
                                        .IsChecked = false;
                                    CombinationList = combinationListEntity;
                                }
                            }
                            // Once removed from the record, the selection is no longer in
                            // SelectedProjectCodes on later calls, even if the plan is unchecked
                            // afterwards.
                            RegisterInfoRecordDto.SelectedProjectCodes.Remove(SelectedProjectCode);
                            continue;
                        }

                        // A selection the plan does not cover is kept as an own choice ("自选"). It
                        // gets the same summary, charge line and result rows as a plan item, built
                        // from the selection itself.
                        SelectedProjectCode.ProjectType = "自选";
                        SelectedItems.Add(SelectedProjectCode);
                        SelectedItemsKeep.Add(SelectedProjectCode);
                        RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.Add(SelectedProjectCode);
                        var medicalSummary = new MedicalSummaryDTO
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                            SettlementMark = "0",
                            PictureStatus = PictureStatusEnum.NONONLINE.EnumValueToString(),
                            CombinationNumber = SelectedProjectCode.ItemNumber,
                            DepartmentCode = SelectedProjectCode.DepartmentCode,
                            IsReportShow = 1
                        };
                        if (
                            RegisterInfoRecordDto.MedicalSummaryDtos.FirstOrDefault(q =>
                                q.CombinationNumber == medicalSummary.CombinationNumber) == null)
                        {
                            RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummary);
                        }

                        // An own-choice charge line has no PackageNumber, and its amount received
                        // equals the item's unit price. A plan line instead takes the plan's
                        // price.
                        var chargeDetailedDto = new ChargeDetailedDTO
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
                        var medicalRecordDetailParentDto = new MedicalRecordDetailDTO
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                            ProjectNumber = SelectedProjectCode.ItemNumber,
                            CombinationCode = SelectedProjectCode.ItemNumber,
                            EntryName = SelectedProjectCode.EntryName,
                            DepartmentCode = SelectedProjectCode.DepartmentCode,
                            Result = SelectedProjectCode.DefaultResults,
                            IsCombination = "1"
                        };
                        if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                                q.ProjectNumber ==
                                medicalRecordDetailParentDto.ProjectNumber) == null)
                        {
                            RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailParentDto);
                        }

                        // Child rows of own selections follow the same rules as those of plan
                        // items. They are looked up in ProjectCodeDtos, skipped if missing or
                        // already present, and given a range only under the same reference
                        // conditions.
                        foreach (var combinationDetail in CombinationDetails.Where(q =>
                                     q.CombinationNumber == SelectedProjectCode.ItemNumber))
                        {
                            PEItemCodeDTO detailProjectCode =
                                ProjectCodeDtos.FirstOrDefault(q =>
                                    q.ItemNumber == combinationDetail.ProjectNumber);
                            if (detailProjectCode != null)
                                if (
                                    RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                                        q.ProjectNumber ==
                                        combinationDetail.ProjectNumber) == null)

                                {
                                    var medicalRecordDetailDto = new MedicalRecordDetailDTO
                                    {
                                        PECode =
                                            RegisterInfoRecordDto.MedicalRegisterDto
                                                .PECode,
                                        ProjectNumber =
                                            combinationDetail.ProjectNumber,
                                        CombinationCode =
                                            combinationDetail.CombinationNumber.ToString(),
                                        EntryName = detailProjectCode.EntryName,
                                        ProjectUnit =
                                            detailProjectCode.ProjectUnit,
                                        IsCombination =
                                            detailProjectCode.Combination,
                                        DisplayOrder = detailProjectCode.DisplayOrder,
                                        Result =
                                            detailProjectCode.DefaultResults,
                                        DepartmentCode = detailProjectCode.DepartmentCode,
                                        CombinationOrder =
                                            detailProjectCode.DisplayOrder
                                    };
                                    if (detailProjectCode.ReferenceCategory != null)
                                    {
                                        if (detailProjectCode.ReferenceUpperLimit > 0 ||
                                            detailProjectCode.ReferenceLowerLimit > 0)
                                        {
                                            medicalRecordDetailDto.ReferenceRange =
                                                detailProjectCode.ReferenceLowerLimit
                                                    .ToString(
                                                        "0.0") + "-" +
                                                detailProjectCode.ReferenceUpperLimit
                                                    .ToString(
                                                        "0.0");
                                        }
                                    }

                                    if (
                                        RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                                            q.ProjectNumber ==
                                            medicalRecordDetailDto.ProjectNumber) == null)

                                    {
                                        RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(
                                            medicalRecordDetailDto);
                                    }
                                }
                        }
                    }
                }
            }
            else
            {
                // With the plan unchecked, the record's lists hold no plan items after the reset,
                // so every stored own selection is replayed as "自选". The record is not remapped
                // here and MedicalPlanDtos is left as it is.
                if (RegisterInfoRecordDto.SelectedProjectCodes != null)
                {
                    // This branch walks SelectedProjectCodes directly, because nothing is removed
                    // from it here.
                    foreach (var SelectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes)
                    {
                        SelectedProjectCode.ProjectType = "自选";
                        SelectedItems.Add(SelectedProjectCode);
                        SelectedItemsKeep.Add(SelectedProjectCode);
                        RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.Add(SelectedProjectCode);
                        var medicalSummary = new MedicalSummaryDTO
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                            SettlementMark = "0",
                            PictureStatus = PictureStatusEnum.NONONLINE.EnumValueToString(),
                            CombinationNumber = SelectedProjectCode.ItemNumber,
                            DepartmentCode = SelectedProjectCode.DepartmentCode,
                            IsReportShow = 1
                        };
                        if (
                            RegisterInfoRecordDto.MedicalSummaryDtos.FirstOrDefault(q =>
                                q.CombinationNumber == medicalSummary.CombinationNumber) == null)
                        {
                            RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummary);
                        }

                        // The same own-choice charge line as in the checked branch: no
                        // PackageNumber, and the unit price both as YSJE text and as the amount
                        // received.
                        var chargeDetailedDto = new ChargeDetailedDTO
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
                        var medicalRecordDetailParentDto = new MedicalRecordDetailDTO
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                            ProjectNumber = SelectedProjectCode.ItemNumber,
                            CombinationCode = SelectedProjectCode.ItemNumber,
                            EntryName = SelectedProjectCode.EntryName,
                            DepartmentCode = SelectedProjectCode.DepartmentCode,
                            Result = SelectedProjectCode.DefaultResults,
                            IsCombination = "1"
                        };
                        if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                                q.ProjectNumber ==
                                medicalRecordDetailParentDto.ProjectNumber) == null)
                        {
                            RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailParentDto);
                        }

                        // The child rows are built as in the other two loops. Each is added only
                        // when ProjectCodeDtos holds the project and no row with that
                        // ProjectNumber exists yet.
                        foreach (var combinationDetail in CombinationDetails.Where(q =>
                                     q.CombinationNumber == SelectedProjectCode.ItemNumber))
                        {
                            PEItemCodeDTO detailProjectCode =
                                ProjectCodeDtos.FirstOrDefault(q =>
                                    q.ItemNumber == combinationDetail.ProjectNumber);
                            if (detailProjectCode != null)
                                if (
                                    RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                                        q.ProjectNumber ==
                                        combinationDetail.ProjectNumber) == null)

                                {
                                    var medicalRecordDetailDto = new MedicalRecordDetailDTO
                                    {
                                        PECode =
                                            RegisterInfoRecordDto.MedicalRegisterDto
                                                .PECode,
                                        ProjectNumber =
                                            combinationDetail.ProjectNumber,
                                        CombinationCode =
                                            combinationDetail.CombinationNumber.ToString(),
                                        EntryName = detailProjectCode.EntryName,
                                        ProjectUnit =
                                            detailProjectCode.ProjectUnit,
                                        IsCombination =
                                            detailProjectCode.Combination,
                                        Result =
                                            detailProjectCode.DefaultResults,
                                        DisplayOrder = detailProjectCode.DisplayOrder,
                                        DepartmentCode = detailProjectCode.DepartmentCode,
                                        CombinationOrder =
                                            detailProjectCode.DisplayOrder
                                    };

                                    if (detailProjectCode.ReferenceCategory != null)
                                    {
                                        if (detailProjectCode.ReferenceUpperLimit > 0 ||
                                            detailProjectCode.ReferenceLowerLimit > 0)
                                        {
                                            medicalRecordDetailDto.ReferenceRange =
                                                detailProjectCode.ReferenceLowerLimit
                                                    .ToString(
                                                        "0.0") + "-" +
                                                detailProjectCode.ReferenceUpperLimit
                                                    .ToString(
                                                        "0.0");
                                        }
                                    }

                                    if (
                                        RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                                            q.ProjectNumber ==
                                            medicalRecordDetailDto.ProjectNumber) == null)

                                    {
                                        RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(
                                            medicalRecordDetailDto);
                                    }
                                }
                        }
                    }
                }
            }

            // After the rebuild, any selected item whose Sign is "1" raises a Windows Forms
            // message box saying that the selection contains items that are no longer valid.
            if (SelectedItems?.FirstOrDefault(q => q.Sign == "1") != null)
            {
                // The box offers OK and Cancel, but the button pressed is not read. The method
                // ends the same way with either choice, and the rows built above stay in place.
                System.Windows.Forms.MessageBox.Show(@"选择的项目中有已经无效项目", @"对话框标题", System.Windows.Forms.MessageBoxButtons.OKCancel,
                    System.Windows.Forms.MessageBoxIcon.Question);
            }
        }
    }
}
