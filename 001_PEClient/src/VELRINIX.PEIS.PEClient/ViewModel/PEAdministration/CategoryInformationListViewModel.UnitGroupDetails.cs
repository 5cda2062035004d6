/*
 * Loads a unit group's examination items into the registration being edited and keeps the related
 * view-model collections in step. GetAllUnitGroupDetails clears the current selection and sets
 * RegisterType2 from the stored register or from the group. It then turns each group item into a
 * summary, a charge line and record-detail rows, and merges in the project codes already on the
 * registration. IsOccupationalCmd and FilterWorkTypeList handle the occupational fields and the
 * work-type search. Every path that changes RegisterType2 or the archive fields maps
 * RegisterInfoRecordDto to a new RegisterInfoDTO, edits it, and assigns it back.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.WebFramework.Enums;
using MessageBox = System.Windows.Forms.MessageBox;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration;

public partial class CategoryInformationListViewModel : ViewModelBase
{
    /// <summary>
    /// Each read of this property builds a new RelayCommand and stores it in _isOccupationalCmd, so
    /// bindings get a fresh instance per get.
    /// </summary>
    public RelayCommand<PECodeDictDTO> IsOccupationalCmd
    {
        get
        {
            return _isOccupationalCmd = new RelayCommand<PECodeDictDTO>(async peCodeDictDto =>
            {
                // Only a dictionary entry whose DictName equals this fixed literal shows the
                // occupational section. Any other entry, or null, hides it and clears the
                // occupational data.
                if (peCodeDictDto != null && peCodeDictDto.DictName == "核酸")
                {
                    OccupationalVisibility = Visibility.Visible;
                    // The register type is set on a mapped copy and then assigned to
                    // RegisterInfoRecordDto as a whole, rather than edited on the existing object.
                    var registerInfoDto = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                    registerInfoDto.MedicalRegisterDto.RegisterType2 = peCodeDictDto.DictCode;
                    RegisterInfoRecordDto = registerInfoDto;
                }
                else
                {
                    OccupationalVisibility = Visibility.Collapsed;
                    // Hiding the section also empties the subclass list, so no subclass choice
                    // from an earlier selection is left behind.
                    OccupationalSubclassList = new ObservableCollection<PECodeDictDTO>();
                    var registerInfoDto = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                    // Both branches clear OccupationalSubclass and Occupation on the archive. They
                    // differ only in RegisterType2: the chosen DictCode, or null when nothing is
                    // selected.
                    if (peCodeDictDto != null)
                    {
                        registerInfoDto.MedicalRegisterDto.RegisterType2 = peCodeDictDto.DictCode;
                        registerInfoDto.MedicalArchiveDto.OccupationalSubclass = null;
                        registerInfoDto.MedicalArchiveDto.Occupation = null;
                    }
                    else
                    {
                        registerInfoDto.MedicalRegisterDto.RegisterType2 = null;
                        registerInfoDto.MedicalArchiveDto.OccupationalSubclass = null;
                        registerInfoDto.MedicalArchiveDto.Occupation = null;
                    }

                    RegisterInfoRecordDto = registerInfoDto;
                }

                return;
            });
        }
    }

    /// <summary>
    /// AllWorkType runs first, so each search starts from the full list and does not narrow an
    /// earlier result. The Contains match is case-sensitive. An empty string keeps every entry, and
    /// null skips filtering.
    /// </summary>
    public void FilterWorkTypeList(string workName)
    {
        AllWorkType();
        if (workName != null)
            WorkTypeList = new ObservableCollection<PECodeDictDTO>(WorkTypeList
                .Where(q => q.DictName.Contains(workName)).ToList());
    }

    /// <summary>
    /// Rebuilds the selection for groupNumber from scratch. It resets the selected-item lists, plan
    /// type, summaries, charges and record details, then refills them from the group's items.
    /// Project codes already on the registration are merged in after that.
    /// </summary>
    public async Task GetAllUnitGroupDetails(string groupNumber)
    {
        SelectedItems = new ObservableCollection<PEItemCodeDTO>();
        SelectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();
        RegisterInfoRecordDto.MedicalPlanTypeDto = null;
        RegisterInfoRecordDto.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
        ChargeDetailedDtos = new List<ChargeDetailedDTO>();
        RegisterInfoRecordDto.MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>();
        // The service result drives the item loop below. The group's RegisterType2 comes from the
        // locally held UnitGroupList, not from this result.
        var entity = await _unitGroupDetailsClientServices.GetAllUnitGroupDetails(groupNumber);
        var group = UnitGroupList.FirstOrDefault(q => q.GroupNumber == groupNumber);
        var medicalRegisterDto = new MedicalRegisterDTO();
        // When groupNumber is not in UnitGroupList, the whole RegisterType2 block is skipped and
        // the current value stays.
        if (group != null)
            if (!string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalRegisterDto.PECode))
            {
                medicalRegisterDto =
                    await _patientRegisterClientServices.GetMedicalRegisterByIdPECode(RegisterInfoRecordDto
                        .MedicalRegisterDto.PECode);
                // The stored RegisterType2 is kept only when the form already has a type and the
                // stored register belongs to this same group. Example: the stored register is in
                // group G1 and G1 is loaded again, so its type is kept. If G2 is loaded instead,
                // the type of G2 is used.
                if (RegisterInfoRecordDto.MedicalRegisterDto.RegisterType2 != null &&
                    medicalRegisterDto.GroupNumber == group.GroupNumber)
                {
                    var registerInfoDto = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                    registerInfoDto.MedicalRegisterDto.RegisterType2 = medicalRegisterDto.RegisterType2;
                    RegisterInfoRecordDto = registerInfoDto;
                }
                else
                {
                    var registerInfoDto = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                    registerInfoDto.MedicalRegisterDto.RegisterType2 = group.RegisterType2;
                    RegisterInfoRecordDto = registerInfoDto;
                }
            }
            else
            {
                var registerInfoDto = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                registerInfoDto.MedicalRegisterDto.RegisterType2 = group.RegisterType2;
                RegisterInfoRecordDto = registerInfoDto;
            }

        // Each group entry names a combination by PEItems. The value is trimmed before lookup
        // because CombinationKeepList item numbers are compared after trimming.
        foreach (var t in entity)
        {
            var projectNumber = t.PEItems.Trim();
            // Skips an item already added in this pass. This check compares the stored ItemNumber
            // without trimming.
            if (SelectedItemsKeep.Where(q => q.ItemNumber == projectNumber).ToList().Count != 0)
                continue;
            // Entries with no match in CombinationKeepList are skipped and produce no summary,
            // charge or detail rows.
            var projectCode = CombinationKeepList.FirstOrDefault(q => q.ItemNumber.Trim() == projectNumber);
            if (projectCode != null)
            {
                // The object taken from CombinationKeepList gets this fixed group label. That same
                // object is then added to both selection lists, so the label shows wherever it is
                // referenced.
                projectCode.ProjectType = "分组";
                SelectedItems.Add(projectCode);
                SelectedItemsKeep.Add(projectCode);
            }
            else
            {
                continue;
            }


            // Each selected combination gets one summary row, with settlement mark "0" and no
            // image viewed yet. The FirstOrDefault guard below keeps one row per
            // CombinationNumber.
            var medicalSummary = new MedicalSummaryDTO
            {
                PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                SettlementMark = "0",
                PictureStatus = PictureStatusEnum.NoViewingImage.EnumValueToString(),
                CombinationNumber = projectCode.ItemNumber,
                DepartmentCode = projectCode.DepartmentCode,
                IsReportShow = 1
            };
            if (RegisterInfoRecordDto.MedicalSummaryDtos.FirstOrDefault(q =>
                    q.CombinationNumber == medicalSummary.CombinationNumber) == null)
                RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummary);

            // The charge line records UnitPrice twice, as a string in YSJE and as the numeric
            // amount received. Lines are unique by ItemCode.
            var chargeDetailedDto = new ChargeDetailedDTO
            {
                PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                ItemCode = projectCode.ItemNumber,
                ItemName = projectCode.EntryName,
                ItemType = "2",
                YSJE = projectCode.UnitPrice.ToString(),
                AmountActuallyReceived = projectCode.UnitPrice,
                DeptCode = projectCode.DepartmentCode
            };
            if (ChargeDetailedDtos.FirstOrDefault(q => q.ItemCode == chargeDetailedDto.ItemCode) == null)
                ChargeDetailedDtos.Add(chargeDetailedDto);


            // The combination itself is written as a parent detail row, with IsCombination "1" and
            // CombinationCode equal to its own item number. Its component rows below point back to
            // it through CombinationCode.
            var medicalRecordDetailParentDto = new MedicalRecordDetailDTO
            {
                PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                ProjectNumber = projectCode.ItemNumber,
                CombinationCode = projectCode.ItemNumber,
                EntryName = projectCode.EntryName,
                DepartmentCode = projectCode.DepartmentCode,
                Result = projectCode.DefaultResults,
                IsCombination = "1"
            };
            if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                    q.ProjectNumber == medicalRecordDetailParentDto.ProjectNumber) == null)
                RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailParentDto);
            // Expands the combination into its component projects through CombinationDetails. A
            // component is skipped when it is missing from ProjectCodeDtos or its ProjectNumber
            // already has a row, so a project shared by two combinations appears only once.
            foreach (var combinationDetail in CombinationDetails.Where(q =>
                         q.CombinationNumber == projectCode.ItemNumber))
            {
                var projectCode1 = ProjectCodeDtos.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                if (projectCode1 != null)
                    if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                            q.ProjectNumber == combinationDetail.ProjectNumber) == null)
                    {
                        var medicalRecordDetailDto = new MedicalRecordDetailDTO
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                            ProjectNumber = combinationDetail.ProjectNumber,
                            CombinationCode = combinationDetail.CombinationNumber.ToString(),
                            EntryName = projectCode1.EntryName,
                            ProjectUnit = projectCode1.ProjectUnit,
                            IsCombination = projectCode1.Combination,
                            DisplayOrder = projectCode1.DisplayOrder,
                            Result = projectCode1.DefaultResults,
                            DepartmentCode = projectCode1.DepartmentCode,
                            CombinationOrder = projectCode1.DisplayOrder,
                        };
                        // A reference range is written only when the project has a reference
                        // category and at least one limit above zero. Example: lower 3.5 and upper
                        // 5 give "3.5-5.0". Lower 0 and upper 10 give "0.0-10.0".
                        if (projectCode1.ReferenceCategory != null)
                            if (projectCode1.ReferenceUpperLimit > 0 || projectCode1.ReferenceLowerLimit > 0)
                                medicalRecordDetailDto.ReferenceRange =
                                    projectCode1.ReferenceLowerLimit.ToString("0.0") + "-" +
                                    projectCode1.ReferenceUpperLimit.ToString("0.0");
                        if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                                q.ProjectNumber == medicalRecordDetailDto.ProjectNumber) == null)
                            RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailDto);
                    }
            }
        }

        // Merges project codes that were on the registration before the group load. The loop walks
        // a copy because matched items are removed from SelectedProjectCodes inside it.
        if (RegisterInfoRecordDto.SelectedProjectCodes != null)
        {
            var selectedProjectCodes = new List<PEItemCodeDTO>(RegisterInfoRecordDto.SelectedProjectCodes);
            foreach (var selectedProjectCode in selectedProjectCodes)
                if (SelectedItemsKeep.FirstOrDefault(q => q.ItemNumber == selectedProjectCode.ItemNumber) != null)
                {
                    selectedProjectCode.ProjectType = "分组";
                    // The new collections hold the same item objects, so setting IsChecked here
                    // changes the items in CombinationKeepList itself. The collections are then
                    // assigned back as new instances.
                    var combinationKeepList = new ObservableCollection<PEItemCodeDTO>(CombinationKeepList);
                    combinationKeepList.FirstOrDefault(q => q.ItemNumber == selectedProjectCode.ItemNumber)
                        .IsChecked = false;
                    CombinationKeepList = combinationKeepList;
                    var combinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                    // The check marks in CombinationList are cleared and then rebuilt from the
                    // items still checked in CombinationKeepList. Checked items are sorted to the
                    // top.
                    foreach (var VARIABLE in combinationList) VARIABLE.IsChecked = false;

                    combinationKeepList = new ObservableCollection<PEItemCodeDTO>(CombinationKeepList
                        .Where(q => q.IsChecked).ToList());
                    foreach (var combinationKeep in combinationKeepList)
                    {
                        var combinationKeep1 =
                            combinationList.FirstOrDefault(q => q.ItemNumber == combinationKeep.ItemNumber);
                        if (combinationKeep1 != null) combinationKeep1.IsChecked = true;
                    }

                    CombinationList = new ObservableCollection<PEItemCodeDTO>(combinationList
                        .OrderByDescending(q => q.IsChecked).ToList());
                    // Removing the code from SelectedProjectCodes stops it from being counted as
                    // self-chosen later, since the group now supplies it.
                    RegisterInfoRecordDto.SelectedProjectCodes.Remove(selectedProjectCode);
                }
                else
                {
                    // A self-chosen code is checked in both combination lists, then labelled with
                    // the second fixed ProjectType value. It is also added to the plan's project
                    // codes as well as the selection lists.
                    var combinationList = CombinationList.FirstOrDefault(q => q.ItemNumber == selectedProjectCode.ItemNumber);
                    if (combinationList != null) combinationList.IsChecked = true;
                    var combinationKeepList =
                        CombinationKeepList.FirstOrDefault(q => q.ItemNumber == selectedProjectCode.ItemNumber);
                    if (combinationKeepList != null) combinationKeepList.IsChecked = true;

                    selectedProjectCode.ProjectType = "自选";
                    SelectedItems.Add(selectedProjectCode);
                    SelectedItemsKeep.Add(selectedProjectCode);
                    RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.Add(selectedProjectCode);

                    // Builds the same summary, charge, parent and component rows as the group
                    // loop, with the same duplicate guards. A code that is already present adds no
                    // second row.
                    var medicalSummary = new MedicalSummaryDTO
                    {
                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                        SettlementMark = "0",
                        PictureStatus = PictureStatusEnum.NoViewingImage.EnumValueToString(),
                        CombinationNumber = selectedProjectCode.ItemNumber,
                        DepartmentCode = selectedProjectCode.DepartmentCode,
                        IsReportShow = 1
                    };
                    if (RegisterInfoRecordDto.MedicalSummaryDtos.FirstOrDefault(q =>
                            q.CombinationNumber == medicalSummary.CombinationNumber) == null)
                        RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummary);

                    var chargeDetailedDto = new ChargeDetailedDTO
                    {
                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                        ItemCode = selectedProjectCode.ItemNumber,
                        ItemName = selectedProjectCode.EntryName,
                        ItemType = "2",
                        YSJE = selectedProjectCode.UnitPrice.ToString(),
                        AmountActuallyReceived = selectedProjectCode.UnitPrice,
                        DeptCode = selectedProjectCode.DepartmentCode
                    };
                    if (ChargeDetailedDtos.FirstOrDefault(q => q.ItemCode == chargeDetailedDto.ItemCode) == null)
                        ChargeDetailedDtos.Add(chargeDetailedDto);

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
                    if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                            q.ProjectNumber == medicalRecordDetailParentDto.ProjectNumber) == null)
                        RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailParentDto);

                    foreach (var combinationDetail in CombinationDetails.Where(q =>
                                 q.CombinationNumber == selectedProjectCode.ItemNumber))
                    {
                        var projectCode =
                            ProjectCodeDtos.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                        if (projectCode != null)
                            if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                                    q.ProjectNumber == combinationDetail.ProjectNumber) == null)
                            {
                                var medicalRecordDetailDto = new MedicalRecordDetailDTO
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
                                // Same range rule as for group items. It needs a reference
                                // category and a limit above zero, and is formatted as lower-upper
                                // with one decimal place.
                                if (projectCode.ReferenceCategory != null)
                                    if (projectCode.ReferenceUpperLimit > 0 || projectCode.ReferenceLowerLimit > 0)
                                        medicalRecordDetailDto.ReferenceRange =
                                            projectCode.ReferenceLowerLimit.ToString("0.0") + "-" +
                                            projectCode.ReferenceUpperLimit.ToString("0.0");
                                if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                                        q.ProjectNumber == medicalRecordDetailDto.ProjectNumber) == null)
                                    RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailDto);
                            }
                    }
                }
        }

        // After all merging, a warning box appears if any selected item has Sign "1". It is shown
        // once, however many items match.
        if (SelectedItems.FirstOrDefault(q => q.Sign == "1") != null)
            MessageBox.Show("选择的项目中有无效项目", "对话框标题", MessageBoxButtons.OKCancel,
                MessageBoxIcon.Question);
    }
}
