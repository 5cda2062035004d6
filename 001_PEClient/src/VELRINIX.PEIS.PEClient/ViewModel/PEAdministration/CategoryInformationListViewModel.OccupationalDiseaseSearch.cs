/*
 * Loads one examination registration into the view state for editing or, when the code is null,
 * resets the form for a new registration. With a code it fetches the register record, its
 * extension and charge details, clears earlier selections and the total, and then fills
 * SelectedItems from several sources: unit group details, the medical plan's products,
 * individually chosen codes and medical summaries. Which sources are used depends on whether the
 * check type is CheckTypeEnum.职业病 and on the unit and group numbers. SelectedItemsKeep is checked
 * by ItemNumber before each add, so an item found in one source is not added again by a later one.
 * At the end the checked flags collected on CombinationKeepList are copied onto a fresh
 * CombinationList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VELRINIX.PEIS.PEClient.Model.Dict;
using System.Collections.ObjectModel;
using DevExpress.Mvvm;
using VELRINIX.PEIS.PEClient.View;
using VELRINIX.PEIS.PEClient.Model;
using System.Threading.Tasks;
using VELRINIX.PEIS.DTO;
using VELRINIX.Infrastructure.Common.Extensions;
using DevExpress.Xpf.Core;
using System.Windows.Threading;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Windows.Documents;
using VELRINIX.PEIS.Core.Entities.TJ;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO.BookingSystem;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.PEClient.View.PEAdministration;
using VELRINIX.PEIS.WebFramework.Enums;
using Image = DevExpress.XtraPrinting.Export.Pdf.Image;
using Newtonsoft.Json;
using DevExpress.Xpf.Grid;
using System.Xml.Schema;
using DevExpress.Xpf.Docking;
using System.Windows.Media.Animation;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class CategoryInformationListViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Runs its service calls one after another with await, and changes view-model properties
        /// as it goes, so bound views see intermediate states before the method finishes.
        /// </summary>
        public async Task InitOccupationalDiseaseSearchDtoAsync(string peCode)
        {
            // Cleared on both paths, whether an existing record is loaded or the form is reset.
            MedicalAppointmentDto = null;
            if (peCode != null)
            {
                // State from any earlier record is reset here. AllMoney must start at 0 because
                // every later branch adds to it with +=, and the new collections stop the previous
                // record's selections from carrying over.
                PECode = peCode;
                GetHeadImage();
                IsAdd = false;
                AllMoney = 0;
                IsHitTestVisible = true;
                SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                SelectedCombinations = new List<PEItemCodeDTO>();
                RegisterInfoDTO patientRegisterDto = await _patientRegisterClientServices.GetRegisterInfoRecordDto(peCode);

                var medicalRegisterExtend =
                    await _medicalRegisterExtendClientServices.GetMedicalRegisterExtend(peCode);
                // The extension holds the recheck data, so it is copied onto the register DTO
                // before that DTO becomes RegisterInfoRecordDto.
                patientRegisterDto.RecheckPECode = medicalRegisterExtend.OriginalPECode;
                patientRegisterDto.IsRecheck = medicalRegisterExtend.IsReexamination.ToInt();
                ChargeDetailedDtos = await _chargeDetailedClientServices.GetChargeDetaileds(peCode);
                // Only the exact string "1" sets IsRecheck; any other value, including null,
                // leaves it false.
                if (medicalRegisterExtend.IsReexamination == "1")
                {
                    IsRecheck = true;
                }
                else
                {
                    IsRecheck = false;
                }
                // The occupation is matched by DictCode against the archive value. The subclass
                // list is rebuilt from its children by ParentId, and when nothing matches it keeps
                // whatever it held before.
                var occupation = OccupationList.FirstOrDefault(q => q.DictCode == patientRegisterDto.MedicalArchiveDto.Occupation);
                if (occupation != null)
                {
                    OccupationalSubclassList =
                        new ObservableCollection<PECodeDictDTO>(CodeDictList.Where(q => q.ParentId == occupation.Id).ToList());
                }
                var groupnumber = patientRegisterDto.MedicalRegisterDto.GroupNumber;
                RegisterInfoRecordDto = patientRegisterDto;
                RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber = groupnumber;
                Birthday = patientRegisterDto.MedicalArchiveDto.Birthday;
                SelectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();
                MedicalPlanDtolist = new ObservableCollection<MedicalPlanTypeDTO>(_medicalPlanClientServices.GetMedicalPlanList());
                MedicalPlanDtolist = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtolist.ToList());
                // The new collection holds the same item objects, so clearing IsChecked here also
                // clears it wherever those objects are referenced.
                ObservableCollection<PEItemCodeDTO> combinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                //把集合里的已选择的变为未选择
                foreach (PEItemCodeDTO p in combinationList)
                {
                    if (p != null) p.IsChecked = false;
                }
                CombinationList = combinationList;
                // Reloaded from the service. Check marks are set on these items in the branches
                // below and copied onto CombinationList near the end.
                CombinationKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                // Only detail records with a non-null Result are kept. A Sex value of 2 sets
                // SexSelected to false; every other value, 0 and null-mapped defaults included,
                // sets it to true.
                this.DataRecordDetails = new List<MedicalRecordDetailDTO>(patientRegisterDto.MedicalRecordDetailDtos.Where(q => q.Result != null)); if (RegisterInfoRecordDto.MedicalArchiveDto.Sex == 2)
                {
                    SexSelected = false;
                }
                else
                {
                    SexSelected = true;
                }
                // The check type is compared as the string form of the enum value, so it depends
                // on how EnumValueToString renders CheckTypeEnum.职业病.
                if (RegisterInfoRecordDto.MedicalRegisterDto.CheckType == CheckTypeEnum.职业病.EnumValueToString())
                {
                    PEType = false;
                    IsOccupationalDiseases = true;
                    IsVisibility = Visibility.Collapsed;
                    PackageWidth = "auto";
                    IsVisibilityInformation = Visibility.Visible;
                    // With a group number, items come from the unit group details first and then
                    // from the individually chosen codes.
                    if (RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber != null)
                    {

                        var unitGroupDetails = await _unitGroupDetailsClientServices.GetAllUnitGroupDetails(RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber);
                        // PEItems is trimmed before matching, so padded item numbers still match.
                        // Group items are tagged "分组", and in this branch their prices are not
                        // added to AllMoney.
                        foreach (var group in unitGroupDetails)
                        {
                            var peItems = group.PEItems.Trim();

                            // The lookup in SelectedItemsKeep skips duplicates. For example, if
                            // two group rows both name item A, A is added only once.
                            if (SelectedItemsKeep.Where(q => q.ItemNumber == peItems).Count() == 0)
                            {
                                var itemCodeDtoGroup = CombinationKeepList.FirstOrDefault(q => q.ItemNumber == peItems);
                                if (itemCodeDtoGroup != null)
                                {
                                    itemCodeDtoGroup.ProjectType = "分组";
                                    SelectedItems.Add(itemCodeDtoGroup);
                                    SelectedItemsKeep.Add(itemCodeDtoGroup);
                                }

                            }

                        }
                        // A copy of references: setting IsChecked on its items also marks the same
                        // objects in ProjectCodeKeepList.
                        ObservableCollection<PEItemCodeDTO> projectCodeKeepList = new ObservableCollection<PEItemCodeDTO>(ProjectCodeKeepList);
                        //职业病的情况
                        foreach (var SelectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes)
                        {
                            // Codes already taken from the group are skipped. For example, with
                            // group items A and B and chosen codes A and C priced 50, only C is
                            // added, AllMoney rises by 50 and C is tagged "自选".
                            if (SelectedItemsKeep.Where(q => q.ItemNumber == SelectedProjectCode.ItemNumber).Count() == 0)
                            {
                                var keptProjectCode = projectCodeKeepList.Where(q => q.ItemNumber == SelectedProjectCode.ItemNumber).FirstOrDefault();
                                if (keptProjectCode != null)
                                {
                                    keptProjectCode.IsChecked = true;
                                }
                                CombinationKeepList.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber).IsChecked = true;
                                AllMoney += SelectedProjectCode.UnitPrice;
                                SelectedProjectCode.ProjectType = "自选";
                                SelectedItems.Add(SelectedProjectCode);
                                SelectedItemsKeep.Add(SelectedProjectCode);
                            }
                        }
                        // Sorting IsChecked.ToString() in descending order puts "True" before
                        // "False", so checked items are listed first.
                        CombinationList = new ObservableCollection<PEItemCodeDTO>(projectCodeKeepList.OrderByDescending(q => q.IsChecked.ToString()));
                        GetAllUnitGroupDetails(RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber);


                    }
                    else
                    {

                        // Without a group number only the chosen codes are loaded. The plan is
                        // then applied through ChoiceMedicalPlan, which gets an empty
                        // MedicalPlanTypeDTO when the record has no plan.
                        ObservableCollection<PEItemCodeDTO> projectCodeKeepList = new ObservableCollection<PEItemCodeDTO>(ProjectCodeKeepList);
                        //职业病的情况
                        foreach (var SelectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes)
                        {
                            if (SelectedItemsKeep.Where(q => q.ItemNumber == SelectedProjectCode.ItemNumber).Count() == 0)
                            {

                                var keptProjectCode = projectCodeKeepList.Where(q => q.ItemNumber == SelectedProjectCode.ItemNumber).FirstOrDefault();
                                if (keptProjectCode != null)
                                {
                                    keptProjectCode.IsChecked = true;
                                }

                                CombinationKeepList.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber).IsChecked = true;
                                AllMoney += SelectedProjectCode.UnitPrice;
                                SelectedProjectCode.ProjectType = "自选";
                                SelectedItems.Add(SelectedProjectCode);
                                SelectedItemsKeep.Add(SelectedProjectCode);
                            }
                        }

                        if (RegisterInfoRecordDto.MedicalPlanTypeDto != null)
                        {
                            // The plan DTO is marked checked before it is passed on, so
                            // ChoiceMedicalPlan receives it already selected.
                            RegisterInfoRecordDto.MedicalPlanTypeDto.IsChecked = true;
                            ChoiceMedicalPlan(RegisterInfoRecordDto.MedicalPlanTypeDto);
                        }
                        else
                        {
                            ChoiceMedicalPlan(new MedicalPlanTypeDTO());
                        }
                    }
                }
                else
                {
                    // The non-occupational layout shows the package column with a proportional
                    // "1*" width and hides the information panel.
                    IsOccupationalDiseases = false;
                    IsVisibility = Visibility.Visible;
                    PackageWidth = "1*";
                    IsVisibilityInformation = Visibility.Collapsed;
                    // Only this branch reloads ProjectCodeKeepList. The plan lookup below depends
                    // on it holding every combination.
                    ProjectCodeKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                    var medicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtos);

                    // PEType is false only when a unit number is present and is not "99999"; a
                    // null or "99999" unit gives true.
                    if (patientRegisterDto.MedicalRegisterDto.UnitNumber != null && patientRegisterDto.MedicalRegisterDto.UnitNumber != "99999")
                    {
                        PEType = false;
                    }
                    else
                    {
                        PEType = true;
                    }
                    // Same unit test as above: unit registrations take their items from the group
                    // details and the unit groups, and others take them from the medical plan.
                    if (RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber != null && patientRegisterDto.MedicalRegisterDto.UnitNumber != "99999")
                    {
                        var unitGroupDetails = await _unitGroupDetailsClientServices.GetAllUnitGroupDetails(RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber);
                        await GetAllUnitGroup(RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber);
                        foreach (var group in unitGroupDetails)
                        {
                            var peItems = group.PEItems.Trim();

                            if (SelectedItemsKeep.Where(q => q.ItemNumber == peItems).Count() == 0)
                            {
                                var itemCodeDtoGroup = CombinationKeepList.FirstOrDefault(q => q.ItemNumber == peItems);
                                if (itemCodeDtoGroup != null)
                                {
                                    // Unlike the occupational branch, group items here add their
                                    // unit price to AllMoney.
                                    AllMoney += itemCodeDtoGroup.UnitPrice;
                                    itemCodeDtoGroup.ProjectType = "分组";
                                    SelectedItems.Add(itemCodeDtoGroup);
                                    SelectedItemsKeep.Add(itemCodeDtoGroup);
                                }


                            }

                        }
                        ObservableCollection<PEItemCodeDTO> projectCodeKeepList = new ObservableCollection<PEItemCodeDTO>(ProjectCodeKeepList);
                        foreach (var SelectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes)
                        {
                            if (SelectedItemsKeep.Where(q => q.ItemNumber == SelectedProjectCode.ItemNumber).Count() == 0)
                            {
                                var keptProjectCode = projectCodeKeepList.Where(q => q.ItemNumber == SelectedProjectCode.ItemNumber).FirstOrDefault();
                                if (keptProjectCode != null)
                                {
                                    keptProjectCode.IsChecked = true;
                                }
                                // CombinationList is marked only when the code is present in it.
                                // Codes missing from that list are still marked in
                                // CombinationKeepList.
                                if (CombinationList.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber) != null)
                                {
                                    CombinationList.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber).IsChecked = true;
                                }
                                CombinationKeepList.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber).IsChecked = true;
                                AllMoney += SelectedProjectCode.UnitPrice;
                                SelectedProjectCode.ProjectType = "自选";
                                SelectedItems.Add(SelectedProjectCode);
                                SelectedItemsKeep.Add(SelectedProjectCode);
                            }
                        }
                        // Only items with Sign "0" are offered in the list for unit registrations,
                        // with checked items sorted first.
                        CombinationList = new ObservableCollection<PEItemCodeDTO>(projectCodeKeepList.Where(q => q.Sign == "0").OrderByDescending(q => q.IsChecked.ToString()));
                        GetAllUnitGroupDetails(RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber);
                    }
                    else
                    {
                        if (RegisterInfoRecordDto.MedicalPlanTypeDto != null)
                        {
                            // The plan is matched by MedicalPlanCode in a copy of MedicalPlanDtos,
                            // and that copy then replaces the property so the mark becomes
                            // visible.
                            var dd = medicalPlanDtos
                                .Where(q => q.MedicalPlanCode == RegisterInfoRecordDto.MedicalPlanTypeDto.MedicalPlanCode).FirstOrDefault();
                            if (dd != null)
                            {
                                dd.IsChecked = true;
                            }
                            MedicalPlanDtos = medicalPlanDtos;
                        }
                        // Re-sorted so the checked plan appears first. This runs whether or not a
                        // plan was found.
                        MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtos.OrderByDescending(q => q.IsChecked.ToString()));
                        // The ?. passes a null plan code when the record has no plan, and the
                        // service receives that null.
                        foreach (var medicalPlan in _medicalPlanClientServices.GetProductByMedicalPlanCode(RegisterInfoRecordDto
                            .MedicalPlanTypeDto?.MedicalPlanCode))
                        {
                            // Plan products are resolved through ProjectCodeKeepList. Products
                            // with no matching entry are skipped, and each one found adds its
                            // price and is tagged "套餐".
                            if (SelectedItemsKeep.Where(q => q.ItemNumber == medicalPlan?.ItemCode).Count() == 0)
                            {
                                var itemCodeDto = ProjectCodeKeepList.FirstOrDefault(q => q.ItemNumber == medicalPlan.ItemCode);
                                if (itemCodeDto == null) continue;
                                AllMoney += itemCodeDto.UnitPrice;
                                itemCodeDto.ProjectType = "套餐";
                                SelectedItems.Add(itemCodeDto);
                                SelectedItemsKeep.Add(itemCodeDto);
                            }

                        }
                        ObservableCollection<PEItemCodeDTO> projectCodeKeepList = new ObservableCollection<PEItemCodeDTO>(ProjectCodeKeepList);
                        foreach (var SelectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes)
                        {
                            // Chosen codes already brought in by the plan are skipped, so a code
                            // that is both in the plan and chosen is priced once.
                            if (SelectedItemsKeep.Where(q => q.ItemNumber == SelectedProjectCode.ItemNumber).Count() == 0)
                            {

                                var keptProjectCode = projectCodeKeepList.Where(q => q.ItemNumber == SelectedProjectCode.ItemNumber).FirstOrDefault();
                                if (keptProjectCode != null)
                                {
                                    keptProjectCode.IsChecked = true;
                                }

                                CombinationKeepList.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber).IsChecked = true;
                                AllMoney += SelectedProjectCode.UnitPrice;
                                SelectedProjectCode.ProjectType = "自选";
                                SelectedItems.Add(SelectedProjectCode);
                                SelectedItemsKeep.Add(SelectedProjectCode);
                                // Only this branch also records chosen codes in
                                // SelectedCombinations.
                                SelectedCombinations.Add(SelectedProjectCode);
                            }
                        }

                        if (RegisterInfoRecordDto.MedicalPlanTypeDto != null)
                        {
                            RegisterInfoRecordDto.MedicalPlanTypeDto.IsChecked = true;
                            ChoiceMedicalPlan(RegisterInfoRecordDto.MedicalPlanTypeDto);
                        }
                        else
                        {
                            ChoiceMedicalPlan(new MedicalPlanTypeDTO());
                        }
                    }

                    // Marks the record's plan in MedicalPlanDtolist as well, which was loaded
                    // separately from MedicalPlanDtos.
                    if (RegisterInfoRecordDto.MedicalPlanTypeDto != null)
                    {
                        MedicalPlanDtolist.FirstOrDefault(q => q.MedicalPlanCode == RegisterInfoRecordDto.MedicalPlanTypeDto.MedicalPlanCode).IsChecked = true;
                    }

                    // Every chosen code is marked again in CombinationKeepList here, including
                    // those skipped earlier because they were already selected.
                    if (RegisterInfoRecordDto.SelectedProjectCodes != null)
                    {
                        foreach (var selectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes)
                        {
                            CombinationKeepList.FirstOrDefault(q => q.ItemNumber == selectedProjectCode.ItemNumber).IsChecked = true;
                        }
                    }

                    RiskFactorsText = "";

                    // The other-name field is shown and enabled only when RiskFactorsOtherName is
                    // neither null nor empty.
                    if (RegisterInfoRecordDto.RiskFactorsOtherName != "" && RegisterInfoRecordDto.RiskFactorsOtherName != null)
                    {
                        IsEnabledOtherName = true;
                        IsVisibilityOtherName = Visibility.Visible;
                    }
                    else
                    {
                        IsVisibilityOtherName = Visibility.Collapsed;
                        IsEnabledOtherName = false;
                    }

                    // Editing of these fields is turned off for an existing record, while the
                    // new-record path below turns it on.
                    IsEnabled = false;
                }
                // Check marks flow one way, from CombinationKeepList to CombinationList by
                // ItemNumber. Items already checked stay checked, and keep items missing from the
                // list are ignored.
                ObservableCollection<PEItemCodeDTO> combinationLists = new ObservableCollection<PEItemCodeDTO>(CombinationList);

                foreach (var combinationKeep in CombinationKeepList.Where(q => q.IsChecked))
                {
                    var combnation = combinationLists.FirstOrDefault(q => q.ItemNumber == combinationKeep.ItemNumber);
                    if (combnation != null) combnation.IsChecked = true;
                }

                CombinationList = new ObservableCollection<PEItemCodeDTO>(combinationLists);
                // Summaries can name combinations not yet selected. For these, the
                // CombinationKeepList entry is added as "自选" without changing AllMoney.
                var listsSum = await _medicalSummaryClientServices.GetMedicalSummaryListByIdPECode(RegisterInfoRecordDto.MedicalRegisterDto.PECode);
                foreach (var medicalSummaryDto in listsSum)
                {
                    // This check uses SelectedItems, not SelectedItemsKeep, although both were
                    // filled with the same items above.
                    var list = SelectedItems.FirstOrDefault(q => q.ItemNumber == medicalSummaryDto.CombinationNumber);
                    if (list == null)
                    {
                        var list1 = CombinationKeepList.FirstOrDefault(q => q.ItemNumber == medicalSummaryDto.CombinationNumber);

                        if (list1 != null)
                        {
                            list1.ProjectType = "自选";
                            SelectedItems.Add(list1);
                            SelectedItemsKeep.Add(list1);
                        }

                    }
                }
            }
            else
            {
                // A blank registration with both dates set to now. IsEnabled true and
                // IsHitTestVisible false are the reverse of the values an existing record gets.
                RegisterInfoRecordDto = new RegisterInfoDTO();
                RegisterInfoRecordDto.MedicalRegisterDto.RegisterDate = DateTime.Now;
                RegisterInfoRecordDto.MedicalRegisterDto.PEDate = DateTime.Now;
                Birthday = DateTime.Now;
                RiskFactorsText = "";
                SexSelected = false;
                IsEnabled = true;
                IsHitTestVisible = false;
                // Clears the risk factor tree to two levels: top nodes and their direct children
                // are unchecked, and deeper levels are left as they are.
                foreach (var fun in RiskFactorsList.Children)
                {
                    if (fun.Children == null)
                    {
                        fun.IsChecked = false;
                    }
                    else
                    {
                        fun.IsChecked = false;
                        foreach (var e in fun.Children)
                        {
                            e.IsChecked = false;
                        }
                    }
                }
            }
        }

    }


}
