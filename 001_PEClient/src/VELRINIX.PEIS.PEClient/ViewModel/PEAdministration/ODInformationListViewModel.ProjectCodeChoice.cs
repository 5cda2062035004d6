/*
 * Handles ticking and unticking a combination item in the examination registration view model,
 * keeping several parallel collections in step. ChoiceProjectCode first splits on PEType, and both
 * branches share the same tick path. A tick already present in SelectedItems is refused with a
 * warning and rolled back in CombinationList and CombinationKeepList; otherwise the item is added
 * to four selection collections, and a summary row, a charge row and record-detail rows are
 * appended. Record rows cover the combination itself and each child project found through
 * CombinationDetails and ProjectCodeDtos, keyed by ProjectNumber so no project is recorded twice.
 * On untick the item is removed from three selection collections by ItemNumber; the PEType false
 * branch then calls GetAllUnitGroupDetails, while the true branch re-applies the chosen plan
 * through ChoiceMedicalPlan or, without a plan, rebuilds every derived list from the remaining
 * SelectedProjectCodes.
 */
using GalaSoft.MvvmLight;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using VELRINIX.PEIS.WebFramework.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Application = System.Windows.Application;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class ODInformationListViewModel : ViewModelBase
    {
        #region 请选择项目

        //勾选和取消套餐
        public void ChoiceProjectCode(PEItemCodeDTO peProjectCodeDto)
        {
            //状态为散检的则
            if (!PEType)
            {
                // Both selection lists are created lazily so the Add calls further down never run
                // on a null list. Other lists on RegisterInfoRecordDto, such as MedicalSummaryDtos
                // and MedicalRecordDetailDtos, get no such guard here and must already exist.
                if (RegisterInfoRecordDto.MedicalPlanProjectCodeDtos == null)
                {
                    RegisterInfoRecordDto.MedicalPlanProjectCodeDtos = new List<PEItemCodeDTO>();
                }

                if (RegisterInfoRecordDto.SelectedProjectCodes == null)
                {
                    RegisterInfoRecordDto.SelectedProjectCodes = new List<PEItemCodeDTO>();
                }

                // Turns CombinationKeepList into a List<PEItemCodeDTO> with MapToList and writes
                // the item's new IsChecked value onto the entry with the same ItemNumber. It then
                // replaces CombinationKeepList with a collection built from that list instead of
                // editing the current one in place. A matching entry is expected, since the result
                // of FirstOrDefault is dereferenced directly.
                var combinationList = CombinationKeepList.MapToList<PEItemCodeDTO>();
                combinationList.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber).IsChecked = peProjectCodeDto.IsChecked;
                CombinationKeepList = new ObservableCollection<PEItemCodeDTO>(combinationList);

                // A tick adds the item and everything derived from it; an untick goes to the
                // removal path further down.
                if (peProjectCodeDto.IsChecked)
                {
                    // Duplicate guard: an item whose ItemNumber is already in SelectedItems is
                    // refused, and the tick is rolled back before anything else is written.
                    if (SelectedItems.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber) != null)
                    {
                        // Dispatcher.Invoke runs the warning on the application's UI thread and
                        // blocks until that call returns, so the notification window is created on
                        // the dispatcher thread whichever thread called this method.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            VELRINIX.PEIS.PEClient.Extensions.NotificationExtensions.WarningNotificationWindow("提示", "该项目已经添加过了,不能重复添加");
                        }));
                        // The ObservableCollection constructor copies references, so setting
                        // IsChecked false here changes the same item objects the old
                        // CombinationList held. Assigning the new collection back swaps the
                        // instance held by CombinationList.
                        var collectionCombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                        collectionCombinationList.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber).IsChecked = false;
                        CombinationList = collectionCombinationList;
                        // Undoes the tick that was written into CombinationKeepList a few steps
                        // earlier, using the same map, edit and replace pattern, so both lists
                        // show the item unticked again.
                        var combinationKeepList = CombinationKeepList.MapToList<PEItemCodeDTO>();
                        combinationKeepList.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber).IsChecked = false;
                        CombinationKeepList=new ObservableCollection<PEItemCodeDTO>(combinationKeepList);
                        // Returning here leaves all selection, summary, charge and record lists
                        // untouched by this call.
                        return;
                    }
                    // Marks the item with the "自选" project type before it is stored. The same
                    // object reference is then added to four collections, so later changes to it
                    // show in all of them.
                    peProjectCodeDto.ProjectType = "自选";
                    RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.Add(peProjectCodeDto);
                    RegisterInfoRecordDto.SelectedProjectCodes.Add(peProjectCodeDto);
                    SelectedItems.Add(peProjectCodeDto);
                    SelectedItemsKeep.Add(peProjectCodeDto);

                    // Adds one summary row per ticked combination. The row is keyed by
                    // CombinationNumber, which is set to the item's ItemNumber, and starts with
                    // settlement mark "0" and the no-picture status.
                    MedicalSummaryDTO medicalSummaryDto = new MedicalSummaryDTO()
                    {
                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                        SettlementMark = "0",
                        PictureStatus = PictureStatusEnum.NO_PICTURE.EnumValueToString(),
                        CombinationNumber = peProjectCodeDto.ItemNumber,
                        DepartmentCode = peProjectCodeDto.DepartmentCode
                    };
                    RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummaryDto);
                    //记录项目
                    var medicalRecordDetailParentDto = new MedicalRecordDetailDTO()
                    {
                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                        ProjectNumber = peProjectCodeDto.ItemNumber,
                        CombinationCode = peProjectCodeDto.ItemNumber,
                        EntryName = peProjectCodeDto.EntryName,
                        DepartmentCode = peProjectCodeDto.DepartmentCode,
                        Result = peProjectCodeDto.DefaultResults,
                        IsCombination = "1"
                    };
                    // Adds one charge line per ticked combination, carrying the combination's
                    // UnitPrice as a string in YSJE; child projects get no charge line of their
                    // own. The duplicate guard above is what keeps a combination from being
                    // charged twice.
                    var chargeModelParent = new ChargeDetailedDTO()
                    {
                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                        ItemCode = peProjectCodeDto.ItemNumber,
                        ItemName = peProjectCodeDto.EntryName,
                        YSJE = peProjectCodeDto.UnitPrice.ToString(),
                        ItemType = "2",
                        DeptCode = peProjectCodeDto.DepartmentCode
                    };
                    ChargeDetailedDtos.Add(chargeModelParent);

                    // The combination's own record row is added only if no row with the same
                    // ProjectNumber exists. For example, if this item number already appears as a
                    // child project of another ticked combination, the earlier row is kept and
                    // this one is dropped.
                    if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailParentDto.ProjectNumber) == null)
                    {
                        RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailParentDto);
                    }

                    // Walks every CombinationDetails entry whose CombinationNumber equals the
                    // ticked ItemNumber. Each entry names one child project, which is looked up in
                    // ProjectCodeDtos to fill in its name, unit, display order, default result and
                    // department.
                    foreach (var combinationDetail in CombinationDetails.Where(q => q.CombinationNumber == peProjectCodeDto.ItemNumber))
                    {
                        var peprojectcode = ProjectCodeDtos.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                        // A child is skipped when ProjectCodeDtos has no matching project or when
                        // a record row with that ProjectNumber already exists. A project shared by
                        // two ticked combinations is therefore recorded once, under whichever
                        // combination was ticked first.
                        if (peprojectcode != null && RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == combinationDetail.ProjectNumber) == null)
                        {
                            var medicalRecordDetailDto = new MedicalRecordDetailDTO()
                            {
                                PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                ProjectNumber = combinationDetail.ProjectNumber,
                                CombinationCode = combinationDetail.CombinationNumber.ToString(),
                                EntryName = peprojectcode.EntryName,
                                ProjectUnit = peprojectcode.ProjectUnit,
                                IsCombination = peprojectcode.Combination,
                                DisplayOrder = peprojectcode.DisplayOrder,
                                Result = peprojectcode.DefaultResults,
                                DepartmentCode = peprojectcode.DepartmentCode,
                                CombinationOrder = peprojectcode.DisplayOrder
                            };
                            // Reference range text is built only when at least one limit is above
                            // zero, with one decimal each. Lower 3.5 and upper 5.5 give "3.5-5.5",
                            // lower 0 and upper 10 give "0.0-10.0", and both at zero leave
                            // ReferenceRange null.
                            if (medicalRecordDetailDto.ReferenceRange == null)
                            {
                                if (peprojectcode.ReferenceUpperLimit > 0 || peprojectcode.ReferenceLowerLimit > 0)
                                {
                                    medicalRecordDetailDto.ReferenceRange = peprojectcode.ReferenceLowerLimit.ToString("0.0") + "-" + peprojectcode.ReferenceUpperLimit.ToString("0.0");
                                }
                            }

                            if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailDto.ProjectNumber) == null)
                            {
                                RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailDto);
                            }
                        }
                    }
                }
                else
                {
                    // Untick path. The item number is saved first because the parameter variable
                    // is reused below to hold the matching entry from each collection.
                    var cancelItemNumber = peProjectCodeDto.ItemNumber;
                    // Each collection is searched by ItemNumber rather than removed by reference,
                    // since the object passed in need not be the instance stored there. When
                    // nothing matches, Remove receives null and the collection is left as it is.
                    peProjectCodeDto = RegisterInfoRecordDto.SelectedProjectCodes.FirstOrDefault(q => q.ItemNumber == cancelItemNumber);
                    RegisterInfoRecordDto.SelectedProjectCodes.Remove(peProjectCodeDto);
                    peProjectCodeDto = SelectedItems.FirstOrDefault(q => q.ItemNumber == cancelItemNumber);
                    SelectedItems.Remove(peProjectCodeDto);
                    peProjectCodeDto = SelectedItemsKeep.FirstOrDefault(q => q.ItemNumber == cancelItemNumber);
                    SelectedItemsKeep.Remove(peProjectCodeDto);
                    // This path removes nothing from MedicalPlanProjectCodeDtos,
                    // MedicalSummaryDtos, ChargeDetailedDtos or MedicalRecordDetailDtos itself. It
                    // finishes by calling GetAllUnitGroupDetails with the registration's
                    // GroupNumber.
                    GetAllUnitGroupDetails(RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber);
                }
            }
            else //否则是其它状态的，例如非散检状态
            {
                // Same lazy creation of the two selection lists as in the other branch, needed
                // before the Add calls and the rebuild below.
                if (RegisterInfoRecordDto.MedicalPlanProjectCodeDtos == null)
                {
                    RegisterInfoRecordDto.MedicalPlanProjectCodeDtos = new List<PEItemCodeDTO>();
                }

                if (RegisterInfoRecordDto.SelectedProjectCodes == null)
                {
                    RegisterInfoRecordDto.SelectedProjectCodes = new List<PEItemCodeDTO>();
                }

                // Here the tick is written straight onto the matching item already in
                // CombinationKeepList, so the collection instance is not replaced as it is in the
                // PEType false branch.
                CombinationKeepList.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber).IsChecked = peProjectCodeDto.IsChecked;


                if (peProjectCodeDto.IsChecked)
                {
                    // Same duplicate guard as the other branch: warn on the UI thread, untick the
                    // item in CombinationList and CombinationKeepList, and return before anything
                    // is added.
                    if (SelectedItems.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber) != null)
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            VELRINIX.PEIS.PEClient.Extensions.NotificationExtensions.WarningNotificationWindow("提示", "该项目已经添加过了,不能重复添加");
                        }));
                        var collectionCombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                        collectionCombinationList.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber).IsChecked = false;
                        CombinationList = collectionCombinationList;
                        // The keep list was edited in place above, so this step maps it to a list,
                        // unticks the entry and then replaces the collection.
                        var collectionCombinationKeepList = CombinationKeepList.MapToList<PEItemCodeDTO>();
                        collectionCombinationKeepList.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber).IsChecked = false;
                        CombinationKeepList=new ObservableCollection<PEItemCodeDTO>(collectionCombinationKeepList);
                        return;
                    }

                    // From here the add path matches the PEType false branch, except that the
                    // charge line is appended before the combination's record row is built.
                    peProjectCodeDto.ProjectType = "自选";
                    RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.Add(peProjectCodeDto);
                    RegisterInfoRecordDto.SelectedProjectCodes.Add(peProjectCodeDto);
                    SelectedItems.Add(peProjectCodeDto);
                    SelectedItemsKeep.Add(peProjectCodeDto);
                    MedicalSummaryDTO medicalSummaryDto = new MedicalSummaryDTO()
                    {
                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                        SettlementMark = "0",
                        PictureStatus = PictureStatusEnum.NO_PICTURE.EnumValueToString(),
                        CombinationNumber = peProjectCodeDto.ItemNumber,
                        DepartmentCode = peProjectCodeDto.DepartmentCode
                    };
                    RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummaryDto);
                    var chargeModel = new ChargeDetailedDTO()
                    {
                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                        ItemCode = peProjectCodeDto.ItemNumber,
                        ItemName = peProjectCodeDto.EntryName,
                        YSJE = peProjectCodeDto.UnitPrice.ToString(),
                        ItemType = "2",
                        DeptCode = peProjectCodeDto.DepartmentCode
                    };
                    ChargeDetailedDtos.Add(chargeModel);

                    //记录项目
                    var medicalRecordDetailParentDto = new MedicalRecordDetailDTO()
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

                    // Child record rows follow the same lookup and skip rules as in the other
                    // branch, so a project that is already recorded keeps its first row.
                    foreach (var combinationDetail in CombinationDetails.Where(q => q.CombinationNumber == peProjectCodeDto.ItemNumber))
                    {
                        var peprojectcode = ProjectCodeDtos.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                        if (peprojectcode != null && RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == combinationDetail.ProjectNumber) == null)
                        {
                            var medicalRecordDetailDto = new MedicalRecordDetailDTO()
                            {
                                PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                ProjectNumber = combinationDetail.ProjectNumber,
                                CombinationCode = combinationDetail.CombinationNumber.ToString(),
                                EntryName = peprojectcode.EntryName,
                                ProjectUnit = peprojectcode.ProjectUnit,
                                IsCombination = peprojectcode.Combination,
                                DisplayOrder = peprojectcode.DisplayOrder,
                                Result = peprojectcode.DefaultResults,
                                DepartmentCode = peprojectcode.DepartmentCode,
                                CombinationOrder = peprojectcode.DisplayOrder
                            };
                            // Same one-decimal "lower-upper" text as above, set only when either
                            // limit is positive.
                            if (medicalRecordDetailDto.ReferenceRange == null)
                            {
                                if (peprojectcode.ReferenceUpperLimit > 0 || peprojectcode.ReferenceLowerLimit > 0)
                                {
                                    medicalRecordDetailDto.ReferenceRange = peprojectcode.ReferenceLowerLimit.ToString("0.0") + "-" + peprojectcode.ReferenceUpperLimit.ToString("0.0");
                                }
                            }

                            if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailDto.ProjectNumber) == null)
                            {
                                RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailDto);
                            }
                        }
                    }
                }
                else
                {
                    // Untick path for this branch: the item is first removed from the three
                    // selection collections by item number, and the derived lists are then rebuilt
                    // from what remains.
                    var cancelItemNumber = peProjectCodeDto.ItemNumber;
                    peProjectCodeDto = RegisterInfoRecordDto.SelectedProjectCodes.FirstOrDefault(q => q.ItemNumber == cancelItemNumber);
                    RegisterInfoRecordDto.SelectedProjectCodes.Remove(peProjectCodeDto);

                    peProjectCodeDto = SelectedItems.FirstOrDefault(q => q.ItemNumber == cancelItemNumber);
                    SelectedItems.Remove(peProjectCodeDto);

                    peProjectCodeDto = SelectedItemsKeep.FirstOrDefault(q => q.ItemNumber == cancelItemNumber);
                    SelectedItemsKeep.Remove(peProjectCodeDto);

                    // When the record carries a chosen medical plan, the plan is marked checked
                    // and handed again to ChoiceMedicalPlan, and this method ends with that call.
                    if (RegisterInfoRecordDto.MedicalPlanTypeDto != null)
                    {
                        RegisterInfoRecordDto.MedicalPlanTypeDto.IsChecked = true;
                        ChoiceMedicalPlan(RegisterInfoRecordDto.MedicalPlanTypeDto);
                    }
                    else
                    {
                        // Without a plan, every derived collection is replaced with a new empty
                        // one and refilled from SelectedProjectCodes, which no longer holds the
                        // unticked item. For example, with combinations A, B and C ticked and B
                        // unticked, the lists end up with summary, charge and record rows for A
                        // and C only.
                        SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                        SelectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();

                        RegisterInfoRecordDto.MedicalPlanProjectCodeDtos = new List<PEItemCodeDTO>();
                        RegisterInfoRecordDto.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
                        ChargeDetailedDtos = new List<ChargeDetailedDTO>();
                        RegisterInfoRecordDto.MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>();

                        if (RegisterInfoRecordDto.SelectedProjectCodes != null)
                        {
                            foreach (var SelectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes)
                            {
                                // Each remaining code is tagged "自选" again and added to
                                // SelectedItems, SelectedItemsKeep and MedicalPlanProjectCodeDtos,
                                // mirroring the add path. The rebuilt lists therefore hold the
                                // same references as SelectedProjectCodes.
                                SelectedProjectCode.ProjectType = "自选";
                                SelectedItems.Add(SelectedProjectCode);
                                SelectedItemsKeep.Add(SelectedProjectCode);
                                RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.Add(SelectedProjectCode);

                                // Adds one summary row per remaining code, with the same initial
                                // values as on a fresh tick.
                                MedicalSummaryDTO medicalSummaryDto = new MedicalSummaryDTO()
                                {
                                    PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                    SettlementMark = "0",
                                    PictureStatus = PictureStatusEnum.NO_PICTURE.EnumValueToString(),
                                    CombinationNumber = SelectedProjectCode.ItemNumber,
                                    DepartmentCode = SelectedProjectCode.DepartmentCode
                                };
                                RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummaryDto);

                                // Charge lines are regenerated from scratch here, so
                                // ChargeDetailedDtos ends with one line for each entry left in
                                // SelectedProjectCodes.
                                var chargeModel = new ChargeDetailedDTO()
                                {
                                    PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                    ItemCode = SelectedProjectCode.ItemNumber,
                                    ItemName = SelectedProjectCode.EntryName,
                                    YSJE = SelectedProjectCode.UnitPrice.ToString(),
                                    ItemType = "2",
                                    DeptCode = SelectedProjectCode.DepartmentCode
                                };
                                ChargeDetailedDtos.Add(chargeModel);

                                var medicalRecordDetailParentDto = new MedicalRecordDetailDTO()
                                {
                                    PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                    ProjectNumber = SelectedProjectCode.ItemNumber,
                                    CombinationCode = SelectedProjectCode.ItemNumber,
                                    EntryName = SelectedProjectCode.EntryName,
                                    DepartmentCode = SelectedProjectCode.DepartmentCode,
                                    Result = SelectedProjectCode.DefaultResults,
                                    IsCombination = "1"
                                };
                                // Because MedicalRecordDetailDtos was emptied above, the
                                // ProjectNumber check here only catches projects already recorded
                                // for an earlier code in this same loop.
                                if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailParentDto.ProjectNumber) == null)
                                {
                                    RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailParentDto);
                                }

                                // Child projects are added as on a fresh tick. A project shared by
                                // several remaining combinations is recorded under the first of
                                // them in SelectedProjectCodes order.
                                foreach (var combinationDetail in CombinationDetails.Where(q => q.CombinationNumber == SelectedProjectCode.ItemNumber))
                                {
                                    var peprojectcode = ProjectCodeDtos.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                                    if (peprojectcode != null && RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == combinationDetail.ProjectNumber) == null)
                                    {
                                        var medicalRecordDetailDto = new MedicalRecordDetailDTO()
                                        {
                                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                            ProjectNumber = combinationDetail.ProjectNumber,
                                            CombinationCode = combinationDetail.CombinationNumber.ToString(),
                                            EntryName = peprojectcode.EntryName,
                                            ProjectUnit = peprojectcode.ProjectUnit,
                                            IsCombination = peprojectcode.Combination,
                                            Result = peprojectcode.DefaultResults,
                                            DisplayOrder = peprojectcode.DisplayOrder,
                                            DepartmentCode = peprojectcode.DepartmentCode,
                                            CombinationOrder = peprojectcode.DisplayOrder
                                        };
                                        // Same reference-range rule: both limits at zero leave
                                        // ReferenceRange null; otherwise it is "lower-upper" with
                                        // one decimal each.
                                        if (medicalRecordDetailDto.ReferenceRange == null)
                                        {
                                            if (peprojectcode.ReferenceUpperLimit > 0 || peprojectcode.ReferenceLowerLimit > 0)
                                            {
                                                medicalRecordDetailDto.ReferenceRange = peprojectcode.ReferenceLowerLimit.ToString("0.0") + "-" + peprojectcode.ReferenceUpperLimit.ToString("0.0");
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
                }
            }
        }
        #endregion
    }
}
