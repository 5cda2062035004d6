/*
 * Removes one chosen examination item from the registration being edited, and reloads a unit's
 * group filter when the unit changes. CancelItemCmd branches on the item's ProjectType. A "自选"
 * item is unticked in the keep lists and removed from SelectedProjectCodes, SelectedItems and
 * SelectedItemsKeep, and the selection is then rebuilt. A "套餐" or "分组" removal turns the remaining
 * items of that type into "自选" ones and re-runs ChoiceMedicalPlan. After any branch,
 * CombinationList's tick marks are copied from CombinationKeepList and sorted with ticked entries
 * first. Setting Unit starts SelectUnit, and SaveCmd runs SaveChargeDetailedDtos off the UI thread
 * behind a wait indicator.
 */
namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    using DevExpress.Xpf.Core;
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
    using Newtonsoft.Json;
    using NPOI.HSSF.Util;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Media.TextFormatting;








    public partial class InformationListViewModel : ViewModelBase
    {





        #region  一、属性集
  
        /// <summary>
        /// 选中Box控件数据横向包
        /// </summary>
        public List<PEItemCodeDTO> SelectedCombinations
        {
            get { return _selectedCombinations; }
            set
            {
                _selectedCombinations = value;
                // RaisePropertyChanged with no argument takes the caller's member name, so
                // bindings to SelectedCombinations refresh only when a whole new list is assigned,
                // not when the list's contents change.
                RaisePropertyChanged();
            }
        }


 
        /// <summary>
        /// 单位下多个预约列表
        /// </summary>

        public virtual ObservableCollection<UnitCodeDTO> SearchUnitCodeList
        {
            // Assigning a new collection raises the notification here. Adding to or removing from
            // the current collection is reported by ObservableCollection itself.
            get { return _searchUnitCodeList; }
            set
            {
                _searchUnitCodeList = value;
                RaisePropertyChanged();
            }
        }




        /// <summary>
        /// 当前基础数据中的导检单分组数据
        /// </summary>
        public virtual List<UnitCodeDTO> UnitCodeList
        {
            get { return _unitCodeList; }
            set
            {
                // Unlike the search list, this is a plain List, so bound views only see changes
                // when a new list is assigned.
                _unitCodeList = value;
                RaisePropertyChanged();
            }
        }


 
        #endregion

        #region 二、方法集  
 


        /// <summary>
        /// The command is built on the first get and cached in _cancelItemCmd, so every binding
        /// shares one instance. Its body is an async lambda that runs on the calling thread and
        /// contains no awaits, so all of its steps finish before the command returns.
        /// </summary>
        public RelayCommand<PEItemCodeDTO> CancelItemCmd
        {
            get
            {
                return _cancelItemCmd ?? (_cancelItemCmd = new RelayCommand<PEItemCodeDTO>(
                           async peProjectCodeDto =>
                           {
                               // A null parameter ends the command before anything changes,
                               // including the final re-sync of CombinationList.
                               if (peProjectCodeDto == null) return;
                               // A "自选" item was picked on its own rather than through a plan or
                               // group, so only that item is taken out and the rest of the
                               // selection is rebuilt.
                               if (peProjectCodeDto.ProjectType == "自选")
                               {
                                   // When PEType is false, the removal is followed by a reload of
                                   // the group details for the registration's current GroupNumber
                                   // instead of a plan rebuild.
                                   if (PEType == false)
                                   {
                                      // Both lists are created on demand so the Remove calls below
                                      // and later Add calls never work on a null list.
                                      if (RegisterInfoRecordDto.MedicalPlanProjectCodeDtos == null)
                                            RegisterInfoRecordDto.MedicalPlanProjectCodeDtos =
                                                new List<PEItemCodeDTO>();
                                      if (RegisterInfoRecordDto.SelectedProjectCodes == null)
                                            RegisterInfoRecordDto.SelectedProjectCodes = new List<PEItemCodeDTO>();

                                        // Trimmed ItemNumbers are compared here, so an entry like
                                        // "A01 " matches "A01". Only the keep list is changed
                                        // directly; the re-sync at the end of the command copies
                                        // this tick onto CombinationList.
                                        CombinationKeepList.FirstOrDefault(q => q.ItemNumber.Trim() == peProjectCodeDto.ItemNumber.Trim()).IsChecked = false;
                                       // Each list may hold its own instance with the same
                                       // ItemNumber, so the instance found in that list is what
                                       // gets removed, falling back to the passed object. For
                                       // example, if the command gets X with number "A01" and
                                       // SelectedProjectCodes holds Y with "A01", Y is removed,
                                       // and Y's number drives the next lookup.
                                       peProjectCodeDto =
                                           RegisterInfoRecordDto.SelectedProjectCodes.FirstOrDefault(
                                               q => q.ItemNumber == peProjectCodeDto.ItemNumber) ?? peProjectCodeDto;
                                       RegisterInfoRecordDto.SelectedProjectCodes.Remove(peProjectCodeDto);
                                       peProjectCodeDto = SelectedItems.FirstOrDefault(
                                           q => q.ItemNumber == peProjectCodeDto.ItemNumber) ?? peProjectCodeDto;
                                       SelectedItems.Remove(peProjectCodeDto);
                                       // There is no fallback here. If SelectedItemsKeep has no
                                       // match, Remove receives null and the collection is left
                                       // unchanged.
                                       peProjectCodeDto =
                                           SelectedItemsKeep.FirstOrDefault(
                                               q => q.ItemNumber == peProjectCodeDto.ItemNumber);
                                       SelectedItemsKeep.Remove(peProjectCodeDto);
                                       // The removed item no longer appears in
                                       // SelectedProjectCodes when the group details are reloaded
                                       // for the registration's current GroupNumber.
                                       GetAllUnitGroupDetails(RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber);
                                   }
                                   else
                                   {
                                      if (RegisterInfoRecordDto.MedicalPlanProjectCodeDtos == null)
                                            RegisterInfoRecordDto.MedicalPlanProjectCodeDtos =
                                                new List<PEItemCodeDTO>();
                                      if (RegisterInfoRecordDto.SelectedProjectCodes == null)
                                            RegisterInfoRecordDto.SelectedProjectCodes = new List<PEItemCodeDTO>();
                                        // In this path the combination keep list may legitimately
                                        // lack the item, so its tick is only cleared when a match
                                        // exists. The project keep list entry is unticked in every
                                        // case.
                                        if (CombinationKeepList.FirstOrDefault(q => q.ItemNumber.Trim() == peProjectCodeDto.ItemNumber.Trim()) != null)
                                        {
                                            CombinationKeepList.FirstOrDefault(q => q.ItemNumber.Trim() == peProjectCodeDto.ItemNumber.Trim()).IsChecked = false;
                                        }

                                        ProjectCodeKeepList.FirstOrDefault(q => q.ItemNumber.Trim() == peProjectCodeDto.ItemNumber.Trim()).IsChecked = false;
                                       peProjectCodeDto =
                                           RegisterInfoRecordDto.SelectedProjectCodes.FirstOrDefault(
                                               q => q.ItemNumber == peProjectCodeDto.ItemNumber) ?? peProjectCodeDto;
                                       RegisterInfoRecordDto.SelectedProjectCodes.Remove(peProjectCodeDto);
                                       peProjectCodeDto = SelectedItems.FirstOrDefault(
                                           q => q.ItemNumber == peProjectCodeDto.ItemNumber) ?? peProjectCodeDto;
                                       SelectedItems.Remove(peProjectCodeDto);
                                       peProjectCodeDto =
                                           SelectedItemsKeep.FirstOrDefault(
                                               q => q.ItemNumber == peProjectCodeDto.ItemNumber);
                                       SelectedItemsKeep.Remove(peProjectCodeDto);
                                       // With a plan still chosen, the plan is marked checked
                                       // again and handed back to ChoiceMedicalPlan. That call
                                       // then works from the reduced SelectedProjectCodes.
                                       if (RegisterInfoRecordDto.MedicalPlanTypeDto != null)
                                       {
                                           RegisterInfoRecordDto.MedicalPlanTypeDto.IsChecked = true;
                                           ChoiceMedicalPlan(RegisterInfoRecordDto.MedicalPlanTypeDto);
                                       }
                                       else
                                       {
                                           // With no plan, every derived list is replaced by a
                                           // fresh empty one and refilled from
                                           // SelectedProjectCodes alone. These are the display
                                           // lists, plan items, summaries, charges and record
                                           // details. Nothing from an earlier selection survives
                                           // this reset.
                                           SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                                           SelectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();
                                           RegisterInfoRecordDto.MedicalPlanProjectCodeDtos =
                                               new List<PEItemCodeDTO>();
                                           RegisterInfoRecordDto.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
                                           ChargeDetailedDtos = new List<ChargeDetailedDTO>();
                                           RegisterInfoRecordDto.MedicalRecordDetailDtos =
                                               new List<MedicalRecordDetailDTO>();
                                           if (RegisterInfoRecordDto.SelectedProjectCodes != null)
                                               foreach (var SelectedProjectCode in RegisterInfoRecordDto
                                                   .SelectedProjectCodes)
                                               {
                                                   // The same instance is marked "自选" and shared by
                                                   // SelectedItems, SelectedItemsKeep and
                                                   // MedicalPlanProjectCodeDtos, so later edits to one
                                                   // entry show in all three.
                                                   SelectedProjectCode.ProjectType = "自选";
                                                   SelectedItems.Add(SelectedProjectCode);
                                                   SelectedItemsKeep.Add(SelectedProjectCode);
                                                   RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.Add(
                                                       SelectedProjectCode);
                                                   // Each remaining item gets one summary row keyed by
                                                   // its ItemNumber as CombinationNumber. The row has
                                                   // SettlementMark "0" and the picture status taken
                                                   // from PictureStatusEnum.未阅.
                                                   MedicalSummaryDTO medicalSummaryDto = new MedicalSummaryDTO();
                                                   medicalSummaryDto.PECode =
                                                       RegisterInfoRecordDto.MedicalRegisterDto.PECode;
                                                   medicalSummaryDto.SettlementMark = "0";
                                                   medicalSummaryDto.PictureStatus =
                                                       PictureStatusEnum.未阅.EnumValueToString();
                                                   medicalSummaryDto.CombinationNumber =
                                                       SelectedProjectCode.ItemNumber;
                                                   medicalSummaryDto.DepartmentCode =
                                                       SelectedProjectCode.DepartmentCode;
                                                   RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummaryDto);
                                                   // Each remaining item also gets one charge line with
                                                   // ItemType "2" and its own number, name and
                                                   // department.
                                                   ChargeDetailedDTO item = new ChargeDetailedDTO();
                                                   item.PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode;
                                                   item.ItemCode = SelectedProjectCode.ItemNumber;
                                                   item.ItemName = SelectedProjectCode.EntryName;
                                                   item.ItemType = "2";
                                                   item.DeptCode = SelectedProjectCode.DepartmentCode;
                                                   ChargeDetailedDtos.Add(item);
                                                   // The parent detail row stands for the combination
                                                   // itself. ProjectNumber and CombinationCode are both
                                                   // the item's number, and IsCombination is "1".
                                                   MedicalRecordDetailDTO medicalRecordDetailParentDto =
                                                       new MedicalRecordDetailDTO();
                                                   medicalRecordDetailParentDto.PECode =
                                                       RegisterInfoRecordDto.MedicalRegisterDto.PECode;
                                                   medicalRecordDetailParentDto.ProjectNumber =
                                                       SelectedProjectCode.ItemNumber;
                                                   medicalRecordDetailParentDto.CombinationCode =
                                                       SelectedProjectCode.ItemNumber;
                                                   medicalRecordDetailParentDto.EntryName =
                                                       SelectedProjectCode.EntryName;
                                                   medicalRecordDetailParentDto.DepartmentCode =
                                                       SelectedProjectCode.DepartmentCode; //科室编码
                                                   medicalRecordDetailParentDto.Result =
                                                       SelectedProjectCode.DefaultResults;
                                                   medicalRecordDetailParentDto.IsCombination = "1";
                                                   // A parent row is added only if no row with that
                                                   // ProjectNumber exists yet. If SelectedProjectCodes
                                                   // holds the same number twice, summaries and charges
                                                   // get two rows but details get one.
                                                   if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(
                                                           q => q.ProjectNumber ==
                                                                medicalRecordDetailParentDto.ProjectNumber) == null)
                                                       RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(
                                                           medicalRecordDetailParentDto);
                                                   // Child rows come from CombinationDetails entries
                                                   // whose CombinationNumber is this item's number.
                                                   // Each is filled from the ProjectCodeDtos entry with
                                                   // the same project number, and children without such
                                                   // an entry are skipped.
                                                   foreach (var combinationDetail in CombinationDetails
                                                       .Where(q =>
                                                           q.CombinationNumber == SelectedProjectCode.ItemNumber))
                                                   {
                                                       var projectCode =
                                                           ProjectCodeDtos.FirstOrDefault(q =>
                                                               q.ItemNumber == combinationDetail.ProjectNumber);
                                                       // A project already listed, for example one shared
                                                       // by two selected combinations, keeps the row
                                                       // created under the first combination that reached
                                                       // it.
                                                       if (projectCode != null)
                                                           if (RegisterInfoRecordDto.MedicalRecordDetailDtos
                                                                   .FirstOrDefault(q => q.ProjectNumber ==
                                                                                        combinationDetail
                                                                                            .ProjectNumber) == null)
                                                           {
                                                               MedicalRecordDetailDTO medicalRecordDetailDto =
                                                                   new MedicalRecordDetailDTO();
                                                               medicalRecordDetailDto.PECode =
                                                                   RegisterInfoRecordDto.MedicalRegisterDto.PECode;
                                                               medicalRecordDetailDto.ProjectNumber =
                                                                   combinationDetail.ProjectNumber;
                                                               // CombinationCode ties the child row back to its
                                                               // parent row, whose ProjectNumber is the same
                                                               // combination number.
                                                               medicalRecordDetailDto.CombinationCode =
                                                                   combinationDetail.CombinationNumber.ToString();
                                                               medicalRecordDetailDto.EntryName =
                                                                   projectCode.EntryName; //--项目名称
                                                               medicalRecordDetailDto.ProjectUnit =
                                                                   projectCode.ProjectUnit; //--项目单位
                                                               medicalRecordDetailDto.IsCombination =
                                                                   projectCode.Combination;
                                                               medicalRecordDetailDto.Result =
                                                                   projectCode.DefaultResults; //默认结果
                                                               medicalRecordDetailDto.DisplayOrder =
                                                                   projectCode.DisplayOrder;
                                                               medicalRecordDetailDto.DepartmentCode =
                                                                   projectCode.DepartmentCode; //科室编码
                                                               medicalRecordDetailDto.CombinationOrder =
                                                                   projectCode.DisplayOrder;
                                                               // A range is written only if at least one limit is
                                                               // above zero, each with one decimal. Lower 3.5 and
                                                               // upper 5.5 gives "3.5-5.5", lower 0 and upper 10
                                                               // gives "0.0-10.0", and 3.56 is shown as "3.6". Both
                                                               // limits at zero or below leave ReferenceRange
                                                               // unset.
                                                               if (medicalRecordDetailDto.ReferenceRange == null)
                                                                   if (projectCode.ReferenceUpperLimit > 0 ||
                                                                       projectCode.ReferenceLowerLimit > 0)
                                                                       medicalRecordDetailDto.ReferenceRange =
                                                                           projectCode.ReferenceLowerLimit
                                                                               .ToString("0.0") + "-" +
                                                                           projectCode.ReferenceUpperLimit
                                                                               .ToString("0.0");
                                                               if (RegisterInfoRecordDto.MedicalRecordDetailDtos
                                                                       .FirstOrDefault(q =>
                                                                           q.ProjectNumber ==
                                                                           medicalRecordDetailDto.ProjectNumber) ==
                                                                   null)
                                                                   RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(
                                                                       medicalRecordDetailDto);
                                                           }
                                                   }
                                               }
                                       }
                                   }
                               }
                               else if (peProjectCodeDto.ProjectType == "套餐")
                               {
                                   // Removing the package unticks the registration's plan. A new
                                   // collection built from MedicalPlanDtos is then assigned so the
                                   // list binding sees a new object. It holds the same plan
                                   // objects, so the flag cleared through the copy is cleared on
                                   // the original entries too.
                                   RegisterInfoRecordDto.MedicalPlanTypeDto.IsChecked = false;
                                   var cloneMedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtos);
                                   cloneMedicalPlanDtos.FirstOrDefault(q => q.MedicalPlanCode == RegisterInfoRecordDto
                                       .MedicalPlanTypeDto.MedicalPlanCode).IsChecked = false;
                                   MedicalPlanDtos = cloneMedicalPlanDtos;
                                   // Every package item still in SelectedItems becomes a "自选" item
                                   // and is added to SelectedProjectCodes, so those examinations
                                   // stay selected without the package. Their keep-list
                                   // combinations are ticked, except for the cancelled one.
                                   foreach (var selectedItem in SelectedItems.Where(q => q.ProjectType == "套餐"))
                                   {
                                       // The copy is taken before the keep-list tick and shares
                                       // its elements with CombinationList. Sorting by IsChecked
                                       // text in descending order puts "True" before "False", so
                                       // ticked combinations move to the top.
                                       var cloneSelectedItems =
                                           new ObservableCollection<PEItemCodeDTO>(CombinationList);
                                       if (CombinationKeepList.FirstOrDefault(q => q.ItemNumber == selectedItem.ItemNumber) != null && selectedItem.ItemNumber != peProjectCodeDto.ItemNumber)
                                           {
                                           CombinationKeepList.FirstOrDefault(q => q.ItemNumber == selectedItem.ItemNumber).IsChecked = true;
                                           CombinationList = new ObservableCollection<PEItemCodeDTO>(cloneSelectedItems.OrderByDescending(q => q.IsChecked.ToString()).ToList());
                                       }
                                       selectedItem.ProjectType = "自选";
                                       RegisterInfoRecordDto.SelectedProjectCodes.Add(selectedItem);
                                   }

                                   // If the cancelled item was among the package items, the loop
                                   // added it too, and this Remove takes one occurrence back out.
                                   RegisterInfoRecordDto.SelectedProjectCodes.Remove(peProjectCodeDto);
                                   // The plan object handed back is the one just unticked, so
                                   // ChoiceMedicalPlan receives it with IsChecked false.
                                   ChoiceMedicalPlan(RegisterInfoRecordDto.MedicalPlanTypeDto);
                               }
                               else if (peProjectCodeDto.ProjectType == "分组")
                               {
                                   // Group items are handled like package items. The remaining
                                   // "分组" entries are turned into "自选" ones and added to
                                   // SelectedProjectCodes, and their keep-list combinations are
                                   // ticked except for the cancelled item's.
                                   var cloneSelectedItems = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                                   foreach (var selectedItem in SelectedItems.Where(q => q.ProjectType == "分组"))
                                   {
                                       if (CombinationKeepList.FirstOrDefault(q => q.ItemNumber == selectedItem.ItemNumber) != null && selectedItem.ItemNumber != peProjectCodeDto.ItemNumber)
                                       {
                                           CombinationKeepList.FirstOrDefault(q => q.ItemNumber == selectedItem.ItemNumber).IsChecked = true;
                                           CombinationList = new ObservableCollection<PEItemCodeDTO>(cloneSelectedItems.OrderByDescending(q => q.IsChecked.ToString()).ToList());
                                       }
                                       selectedItem.ProjectType = "自选";
                                       RegisterInfoRecordDto.SelectedProjectCodes.Add(selectedItem);
                                   }

                                   RegisterInfoRecordDto.SelectedProjectCodes.Remove(peProjectCodeDto);
                                   // Clearing GroupNumber detaches the registration from its unit
                                   // group before the record is copied.
                                   RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber = null;
                                   // MapTo produces a new RegisterInfoDTO from the current one,
                                   // and assigning it makes the property hold a different instance
                                   // with the same data.
                                   var cloneRegisterInfoRecordDto =
                                       RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                                   RegisterInfoRecordDto = cloneRegisterInfoRecordDto;
                                   RegisterInfoRecordDto.MedicalRegisterDto = cloneRegisterInfoRecordDto.MedicalRegisterDto;
                                   // An empty MedicalPlanTypeDTO is passed because no plan applies
                                   // once the group is gone.
                                   ChoiceMedicalPlan(new MedicalPlanTypeDTO());
                               }

                               // The copy shares its elements with CombinationList, so clearing
                               // and setting IsChecked here changes the shown objects as well. For
                               // example, if the keep list has A ticked and B unticked and the
                               // list is [B, A, C], all are cleared and A is ticked. The stable
                               // descending sort then gives [A, B, C], with B and C keeping their
                               // order.
                               var cloneCombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                               foreach (var fun in cloneCombinationList)
                               {
                                   fun.IsChecked = false;
                               }

                               foreach (var combinationKeep in CombinationKeepList.Where(q => q.IsChecked))
                               {
                                   var combination =
                                       cloneCombinationList.FirstOrDefault(q =>
                                           q.ItemNumber == combinationKeep.ItemNumber);
                                   // Keep-list entries without a counterpart in CombinationList
                                   // are ignored.
                                   if (combination != null) combination.IsChecked = true;
                               }

                               CombinationList = new ObservableCollection<PEItemCodeDTO>(cloneCombinationList.OrderByDescending(q => q.IsChecked.ToString()).ToList());
                           }, false));
            }
        }

        /// <summary>
        /// The method is async void, so the Unit setter does not wait for it; the group list fills
        /// in after both service calls return. Any exception is caught and dropped, leaving
        /// SearchUnitGroupDTOList as far as it was filled.
        /// </summary>
        public async void SelectUnit(string uintNumber)
        {
            try
            {
                // For null or "99999", the only effect is an empty group list.
                if (uintNumber != "99999" && uintNumber!=null)
                {
                    {
                        // The group filter is cleared and the list restarts with a "全部" entry
                        // whose GroupNumber is a single space, so that entry is present before any
                        // groups load.
                        RegisterInfoSearchDto.MedicalRegisterDto.GroupNumber = null;
                        SearchUnitGroupDTOList = new ObservableCollection<UnitGroupDTO>();
                        SearchUnitGroupDTOList.Add(new UnitGroupDTO { GroupName = "全部", GroupNumber = " " });
                        var UnitRecordDto = await _unitRecordClientServices.GetUnitRecordCode(uintNumber);
                        // The unit record's UnitRecordNo becomes the batch text, and stays "" when
                        // that number is null. Only groups whose UnitRecordNo equals that text are
                        // listed. With UnitRecordNo 3, only groups whose UnitRecordNo is "3"
                        // appear.
                        string batch = "";
                        if (UnitRecordDto.UnitRecordNo != null)
                        {
                            batch = UnitRecordDto.UnitRecordNo.ToString();
                        }
                         var unitGroupDtos = await _unitGroupClientServices.GetAllUnitGroup(uintNumber);
                        foreach (var unitGroupDTO in unitGroupDtos.Where(q=>q.UnitRecordNo==batch).ToList())
                        {
                            SearchUnitGroupDTOList.Add(unitGroupDTO);
                        }
                    }
                    // Returning here keeps the reset at the end of the method from replacing the
                    // list that was just built.
                    return;
                }
                SearchUnitGroupDTOList = new ObservableCollection<UnitGroupDTO>();
            }
            catch (Exception)
            {

            }
        }
        public RelayCommand SaveCmd
        {
            get
            {
                // Like CancelItemCmd, the command is created once on first access and reused by
                // every binding.
                return _saveCmd ?? (_saveCmd = new RelayCommand(
                           async () =>
                           {
                               int error = 0;
                               // The register type is set before saving so the saved registration
                               // carries RegisterTypeEnum.进入医检 as an int.
                               RegisterInfoRecordDto.MedicalRegisterDto.RegisterType = RegisterTypeEnum.进入医检.EnumToInt();
                               var mainWindowViewModel = ViewModelLocator.MainWindowViewModel;
                               // The wait indicator is shown on the UI thread before the save
                               // starts and is hidden after the awaited save completes.
                               mainWindowViewModel.WaitIndicator(true, "数据加载中");

                               // Task.Run moves SaveChargeDetailedDtos onto a thread-pool thread,
                               // keeping the window responsive. The outer await resumes on the UI
                               // thread, where the indicator is turned off.
                               await Task.Run(async () =>
                               {
                                   await SaveChargeDetailedDtos();
                               });

                               mainWindowViewModel.WaitIndicator(false, "数据加载中");
                           }, false));
            }
        }


        /// <summary>
        /// 选中体检套餐对象
        /// </summary>
        public object SelectedMedicalPlan
        {
            get { return _selectedMedicalPlan; }
            set
            {
                // This holds the selected plan as an object, so bindings can pass any type here.
                _selectedMedicalPlan = value;
                RaisePropertyChanged();
            }
        }


        public virtual string PackageWidth
        {
            get { return _packageWidth; }
            set
            {
                // This is a plain notifying string with no checks; callers supply whatever width
                // text the view binds to.
                _packageWidth = value;
                RaisePropertyChanged();
            }
        }
        public string Unit
        {
            get
            {
                return _unit;
            }
            set
            {
                // The order of steps matters. The value is stored, copied into the search DTO's
                // UnitNumber and used to start SelectUnit, and only then is the change announced.
                _unit = value;
                RegisterInfoSearchDto.MedicalRegisterDto.UnitNumber = value;
                // SelectUnit is not awaited, so the group list may still be loading when the
                // notification below is raised.
                SelectUnit(value);
                RaisePropertyChanged();
            }
        }
        #endregion
    }
}
