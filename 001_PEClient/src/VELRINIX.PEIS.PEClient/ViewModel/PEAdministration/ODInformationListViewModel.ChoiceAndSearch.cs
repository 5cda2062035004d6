/*
 * Handles the project-code choosing, searching and key-driven commands of the register-information
 * list view model. Choosing an item either passes it straight to ChoiceProjectCode or, for a
 * combination, expands it into its member projects from CombinationDetails, skipping members
 * already in SelectedItems, while keeping the checked flags in CombinationList and
 * CombinationKeepList in step. Search methods narrow RegisterInfoSearchList, MedicalPlanDtos and
 * SelectedItems from freshly loaded or kept full lists, so each search starts again from the full
 * set. Key commands reload registrations, filter unit codes, fill archive details from a
 * certificate number and recalculate age.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using VELRINIX.PEIS.WebFramework.Enums;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class ODInformationListViewModel : ViewModelBase
    {
        /// <summary>
        /// Runs when a project code is chosen. The new ObservableCollection copies CombinationList
        /// but holds the same item objects, so setting IsChecked through the copy changes the
        /// shared item, and assigning the copy back gives CombinationList a new collection
        /// instance.
        /// </summary>
        public RelayCommand<PEItemCodeDTO> ChoiceProjectCodeCmd => _choiceProjectCodeCmd ?? (_choiceProjectCodeCmd = new RelayCommand<PEItemCodeDTO>(async (peProjectCodeDto) =>
        {
            // When Sign is "1" and the item has just been checked, an OK/Cancel prompt naming the
            // entry decides whether to go on; Cancel unchecks the item here and in CombinationList
            // (matched by trimmed ItemNumber) and stops before ChoiceProjectCode is reached.
            if (peProjectCodeDto.Sign == "1" && peProjectCodeDto.IsChecked)
            {
                if (System.Windows.Forms.MessageBox.Show("选择的" + peProjectCodeDto.EntryName + "已经无效，是否继续使用？", "对话框标题",
               System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Cancel)
                {
                    peProjectCodeDto.IsChecked = false;
                    ObservableCollection<PEItemCodeDTO> ce = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                    ce.FirstOrDefault(q => q.ItemNumber.Trim() == peProjectCodeDto.ItemNumber.Trim()).IsChecked = false;
                    CombinationList = ce;
                    return;
                }
            }
            // A Combination value of "2" is expanded through CombinationDetails rows whose
            // CombinationNumber equals this item's ItemNumber, instead of being chosen itself.
            if (peProjectCodeDto.Combination == "2")
            {
                // CombinationKeepList is matched on exact ItemNumber, unlike the trimmed
                // comparisons used on CombinationList.
                CombinationKeepList.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber).IsChecked = false;
                foreach (var combinationDetail in CombinationDetails.Where(q => q.CombinationNumber == peProjectCodeDto.ItemNumber))
                {
                    // Only members not already in SelectedItems are added. Example: a combination
                    // with details P1 and P2 while P1 is already selected checks and chooses only
                    // P2.
                    if (SelectedItems.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber) == null)
                    {
                        ObservableCollection<PEItemCodeDTO> ce = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                        PEItemCodeDTO peItem = ce.FirstOrDefault(q => q.ItemNumber.Trim() == combinationDetail.ProjectNumber.Trim());
                        if (peItem != null)
                        {
                            peItem.IsChecked = true;
                        }
                        CombinationList = ce;
                        // The CombinationKeepList instance, not the CombinationList one, is what
                        // gets passed to ChoiceProjectCode.
                        PEItemCodeDTO derail = CombinationKeepList.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                        derail.IsChecked = true;
                        ChoiceProjectCode(derail);
                    }
                }
                // The combination row itself ends unchecked, leaving only its members marked.
                ObservableCollection<PEItemCodeDTO> cr = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                cr.FirstOrDefault(q => q.ItemNumber.Trim() == peProjectCodeDto.ItemNumber.Trim()).IsChecked = false;
                CombinationList = cr;
            }
            else
            {
                ChoiceProjectCode(peProjectCodeDto);
            }
        }, false));
        /// <summary>
        /// Double-click variant: it first flips IsChecked on the item and on its CombinationList
        /// match, then expands a combination or chooses the item exactly as ChoiceProjectCodeCmd
        /// does, but without the Sign "1" prompt.
        /// </summary>
        public RelayCommand<PEItemCodeDTO> ChoiceProjectCodeMouseDouble => _choiceProjectCodeMouseDouble ?? (_choiceProjectCodeMouseDouble = new RelayCommand<PEItemCodeDTO>(async (peProjectCodeDto) =>
        {
            if (peProjectCodeDto == null)
                return;
            if (peProjectCodeDto.IsChecked)
            {
                peProjectCodeDto.IsChecked = false;
                ObservableCollection<PEItemCodeDTO> ce = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                ce.FirstOrDefault(q => q.ItemNumber.Trim() == peProjectCodeDto.ItemNumber.Trim()).IsChecked = false;
                CombinationList = ce;
            }
            else
            {
                peProjectCodeDto.IsChecked = true;
                ObservableCollection<PEItemCodeDTO> ce = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                ce.FirstOrDefault(q => q.ItemNumber.Trim() == peProjectCodeDto.ItemNumber.Trim()).IsChecked = true;
                CombinationList = ce;
            }
            // For a combination the flip above is undone at the end, so after a double-click the
            // combination row is always left unchecked.
            if (peProjectCodeDto.Combination == "2")
            {
                CombinationKeepList.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber).IsChecked = false;
                foreach (var combinationDetail in CombinationDetails.Where(q => q.CombinationNumber == peProjectCodeDto.ItemNumber))
                {
                    if (SelectedItems.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber) == null)
                    {
                        ObservableCollection<PEItemCodeDTO> ce = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                        PEItemCodeDTO peItem = ce.FirstOrDefault(q => q.ItemNumber.Trim() == combinationDetail.ProjectNumber.Trim());
                        if (peItem != null)
                        {
                            peItem.IsChecked = true;
                        }
                        CombinationList = ce;
                        PEItemCodeDTO derail = CombinationKeepList.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                        derail.IsChecked = true;
                        ChoiceProjectCode(derail);
                    }
                }
                ObservableCollection<PEItemCodeDTO> cr = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                cr.FirstOrDefault(q => q.ItemNumber.Trim() == peProjectCodeDto.ItemNumber.Trim()).IsChecked = false;
                CombinationList = cr;
            }
            else
            {
                ChoiceProjectCode(peProjectCodeDto);
            }
        }, false));
        /// <summary>
        /// Reloads registrations, then narrows RegisterInfoSearchList by each non-empty criterion
        /// in turn, so both filters combine as AND.
        /// </summary>
        public RelayCommand SearchCmd => _searchCmd ?? (_searchCmd = new RelayCommand(async () =>
        {
            await GetAllRegisterInfo();
            // Rows with a null Name are dropped first so Contains does not run on null; the match
            // is a case-sensitive substring test.
            if (RegisterInfoSearchDto.MedicalArchiveDto.Name != null && RegisterInfoSearchDto.MedicalArchiveDto.Name!="")
            {
                RegisterInfoSearchList =
                    new ObservableCollection<RegisterInfoSearchDTO>(RegisterInfoSearchList.Where(q=>q.Name!=null));
                RegisterInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>(RegisterInfoSearchList
                    .Where(q =>q.Name.Contains(RegisterInfoSearchDto.MedicalArchiveDto.Name)));
            }
            // Same two-step narrowing for PECode, applied to the list already narrowed by name.
            if (RegisterInfoSearchDto.MedicalRegisterDto.PECode != null && RegisterInfoSearchDto.MedicalRegisterDto.PECode != "")
            {
                RegisterInfoSearchList =
                    new ObservableCollection<RegisterInfoSearchDTO>(RegisterInfoSearchList.Where(q => q.PECode != null));
                RegisterInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>(RegisterInfoSearchList
                    .Where(q => q.PECode.Contains(RegisterInfoSearchDto.MedicalRegisterDto.PECode)));
            }

        }, false));
        /// <summary>
        /// Builds MedicalPlanDtos from MedicalPlanDtolist; it awaits nothing, so it finishes
        /// synchronously.
        /// </summary>
        public async Task SearchMedicalPlan(string searchName)
        {
            // A null or empty search applies only the package-type filter.
            if (searchName != "" && searchName != null)
            {
                // SexSelected true keeps MeToWomen, Both and "0" package types; false keeps
                // WomenToMe, Both and "0".
                if (SexSelected)
                {
                    // A plan matches by case-sensitive name substring or by case-insensitive
                    // pinyin abbreviation; a null abbreviation makes the comparison null, which is
                    // not true. Example: search "tj" matches abbreviation "TJTC".
                    MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtolist.Where(q =>
                            q.PackageType == PackageTypeEnum.MeToWomen.EnumValueToString() ||
                            q.PackageType == PackageTypeEnum.Both.EnumValueToString() || q.PackageType == "0").
                        Where(q => q.MedicalPlanName.Contains(searchName) || (q.PinyinAbbreviation?.ToUpper().Contains(searchName.ToUpper()))==true).ToList());

                }
                else
                {
                    MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtolist.Where(q =>
                            q.PackageType == PackageTypeEnum.WomenToMe.EnumValueToString()
                            || q.PackageType == "0" ||
                            q.PackageType == PackageTypeEnum.Both.EnumValueToString()).
                        Where(q => q.MedicalPlanName.Contains(searchName)||(q.PinyinAbbreviation?.ToUpper().Contains(searchName.ToUpper())) == true).ToList());
                }
            }
            else
            {
                if (SexSelected)
                {
                    MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtolist.Where(q =>
                        q.PackageType == PackageTypeEnum.MeToWomen.EnumValueToString() ||
                        q.PackageType == PackageTypeEnum.Both.EnumValueToString() || q.PackageType == "0").ToList());
                }
                else
                {
                    MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtolist.Where(q =>
                        q.PackageType == PackageTypeEnum.WomenToMe.EnumValueToString()||q.PackageType=="0"
                        || q.PackageType == PackageTypeEnum.Both.EnumValueToString()).ToList());
                }

            }
        }
        /// <summary>
        /// Rebuilds SelectedItems from SelectedItemsKeep by entry name or pinyin abbreviation; an
        /// empty searchName matches every item because Contains("") is true.
        /// </summary>
        public async Task SearchSelectedItems(string searchName)
        {
            SelectedItems = new ObservableCollection<PEItemCodeDTO>(SelectedItemsKeep.Where(q=>q.EntryName.Contains(searchName)||(q.PinyinAbbreviation?.ToUpper().Contains(searchName.ToUpper())) == true).ToList());
        }
        /// <summary>
        /// Each command is created on first access and reused afterwards.
        /// </summary>
        public RelayCommand<KeyEventArgs> EnterSelectCommand => _enterSelectCommand ??
                                                                (_enterSelectCommand = new RelayCommand<KeyEventArgs>(ExecuteEnterSelectAsync, false));
        public RelayCommand<KeyEventArgs> SelectUnitCommand => _selectUnitCommand ??
                                                                (_selectUnitCommand = new RelayCommand<KeyEventArgs>(SelectUnitList, false));
        public RelayCommand<KeyEventArgs> CertificatesNoCommand => _certificatesNoCommand ??
                                                                (_certificatesNoCommand = new RelayCommand<KeyEventArgs>(CertificatesNoCmd, false));
        public RelayCommand<PECodeDictDTO> CalculationAgeCmd => _calculationAgeCmd ??
                                                                   (_calculationAgeCmd = new RelayCommand<PECodeDictDTO>(CalculationAge, false));
        /// <summary>
        /// Only the Enter key triggers a reload; other keys are ignored.
        /// </summary>
        private async void ExecuteEnterSelectAsync(KeyEventArgs parameter)
        {
            if (parameter.Key == Key.Enter)
            {
                await GetAllRegisterInfo();
            }
        }

        /// <summary>
        /// Runs on every key event passed in, with no key check, so the unit list is refiltered as
        /// the user types.
        /// </summary>
        private async void SelectUnitList(KeyEventArgs parameter)
        {
            // A set unit number is cleared, and RegisterInfoRecordDto is replaced with a mapped
            // RegisterInfoDTO rather than being edited in place.
            if (RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber != null)
            {
                RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber = null;
                RegisterInfoDTO registerInfoRecordDto = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                RegisterInfoRecordDto = registerInfoRecordDto;
            }

            // The typed text is read from the DevExpress ComboBoxEdit's inner TextBox.
            var comboBoxEdit = parameter.Source as DevExpress.Xpf.Editors.ComboBoxEdit;
            TextBox textBox = comboBoxEdit.EditCore as TextBox;
            // Unit codes are fetched again each time, so filtering always starts from the full
            // list.
            UnitCodeList = await _unitClientServices.GetAllUnitCodes();
            if (!string.IsNullOrEmpty(textBox.Text))
            {
                UnitCodeList = UnitCodeList.Where(q => q.UnitName.Contains(textBox.Text)).ToList();
            }
        }
        /// <summary>
        /// Recalculates age on every key; only Enter loads archive details.
        /// </summary>
        private async void CertificatesNoCmd(KeyEventArgs parameter)
        {
            CalculationAge();
            if (parameter.Key == Key.Enter)
            {
                // The mapped copy is taken before the awaited lookup, and the fetched Birthday,
                // ContactNumber, Name and ArchiveCode are written into that copy before it
                // replaces RegisterInfoRecordDto.
                RegisterInfoDTO registerInfoRecordDto = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo != null)
                {
                    MedicalArchiveDTO medicalArchiveDto = await _medicalArchiveClientServices.GetMedicalArchiveByIdCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo);
                    registerInfoRecordDto.MedicalArchiveDto.Birthday = medicalArchiveDto.Birthday;
                    registerInfoRecordDto.MedicalArchiveDto.ContactNumber = medicalArchiveDto.ContactNumber;
                    registerInfoRecordDto.MedicalArchiveDto.Name = medicalArchiveDto.Name;
                    registerInfoRecordDto.MedicalArchiveDto.ArchiveCode = medicalArchiveDto.ArchiveCode;
                    RegisterInfoRecordDto = registerInfoRecordDto;
                }
                else
                {
                    // With no certificate number the mapped copy is still assigned, unchanged.
                    RegisterInfoRecordDto = registerInfoRecordDto;
                }
            }
        }
        /// <summary>
        /// Records the chosen certificate type's DictCode before recalculating age; a null
        /// selection does nothing.
        /// </summary>
        private async void CalculationAge(PECodeDictDTO peCodeDictDto)
        {
            if (peCodeDictDto == null) return;
            RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType = peCodeDictDto.DictCode;
            CalculationAge();
        }
    }
}
