/*
 * Handles the search and typed input for the person list: choosing exam items, filtering
 * registrations, medical plans and selected items, refreshing the unit list, and reading sex,
 * birthday and age from a certificate number. Every command is built on first read of its property
 * and cached in a backing field. In-memory filters read from keep lists (ProjectCodeKeepList,
 * CombinationKeepList, MedicalPlanDtolist, SelectedItemsKeep) and assign fresh
 * ObservableCollections to the bound lists. SexSelected is set by certificate parsing and decides
 * which package types SearchMedicalPlan offers. Parsing the certificate also re-applies the
 * record's medical plan or unit group so item choices follow the new record.
 */
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Editors;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.WebFramework.Enums;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System;
namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    /// <summary>
    /// 人员列表
    /// </summary>
    public partial class InformationListViewModel : ViewModelBase
    {
        /// <summary>
        /// 选择体检项目
        /// </summary>
        public RelayCommand<PEItemCodeDTO> ChoiceProjectCodeCmd
        {
            // Built once and reused; the clicked item goes straight to ChoiceProjectCode without
            // changing its IsChecked.
            get { return _choiceProjectCodeCmd ?? (_choiceProjectCodeCmd = new RelayCommand<PEItemCodeDTO>(async peProjectCodeDto =>
                {
                    
                    ChoiceProjectCode(peProjectCodeDto);
                }
            )); }
        }

        /// <summary>
        /// 选择体检项目(双击)
        /// </summary>
        public RelayCommand<PEItemCodeDTO> ChoiceProjectCodeMouseDouble
        {
            get {
                return _choiceProjectCodeMouseDouble ?? (_choiceProjectCodeMouseDouble = new RelayCommand<PEItemCodeDTO>(async peProjectCodeDto =>
                {
                    // A null item ends the command with nothing changed.
                    if (peProjectCodeDto == null)
                    {
                        return;
                    }
                    // Flips the item's check state and sets the same state on the matching
                    // CombinationList entry. Entries are matched by trimmed ItemNumber, so " A01 "
                    // matches "A01". The match must exist: FirstOrDefault returns null otherwise,
                    // and setting IsChecked on it throws.
                    if (peProjectCodeDto.IsChecked)
                    {
                        peProjectCodeDto.IsChecked = false;
                        // The copy holds the same item objects, so the flag lands on shared items.
                        // Assigning the copy back replaces the bound collection instead of editing
                        // it in place.
                        ObservableCollection<PEItemCodeDTO> combinationLists = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                        combinationLists.FirstOrDefault(q => q.ItemNumber.Trim() == (peProjectCodeDto.ItemNumber.Trim())).IsChecked = false;
                        CombinationList = combinationLists;
                    }
                    else {
                        peProjectCodeDto.IsChecked = true;
                        ObservableCollection<PEItemCodeDTO> combinationLists = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                        combinationLists.FirstOrDefault(q => q.ItemNumber.Trim() == (peProjectCodeDto.ItemNumber.Trim())).IsChecked = true;
                        CombinationList = combinationLists;
                    }
                   
                    // ChoiceProjectCode receives the item after its IsChecked has been flipped.
                    ChoiceProjectCode(peProjectCodeDto);
                }
            )); }
        }
        /// <summary>
        /// 搜索选择体检项目
        /// </summary>
        public RelayCommand SearchCmd
        {
            get
            {
                return _searchCmd ?? (_searchCmd = new RelayCommand(async () =>
                {
                    // Reloads all registrations first, then narrows them in memory. Both filters
                    // apply in turn, so a row must match the name and the PE code.
                    await GetAllRegisterInfo();
                    if (RegisterInfoSearchDto.MedicalArchiveDto.Name != null && RegisterInfoSearchDto.MedicalArchiveDto.Name != "")
                    {
                        // Rows with a null Name are dropped first so the Contains call below
                        // cannot hit null. Contains is case-sensitive: "张" keeps "张三" and "李张".
                        RegisterInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>(RegisterInfoSearchList.Where(q => q.Name != null));
                        RegisterInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>(RegisterInfoSearchList.Where(q => q.Name.Contains(RegisterInfoSearchDto.MedicalArchiveDto.Name)));
                    }
                    if (RegisterInfoSearchDto.MedicalRegisterDto.PECode != null && RegisterInfoSearchDto.MedicalRegisterDto.PECode != "")
                    {
                        // Same two-step filter for PECode: null codes are removed, then rows must
                        // contain the typed code.
                        RegisterInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>(RegisterInfoSearchList.Where(q => q.PECode != null));
                        RegisterInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>(RegisterInfoSearchList.Where(q => q.PECode.Contains(RegisterInfoSearchDto.MedicalRegisterDto.PECode)));
                    }
                }));
            }
        }





        /// <summary>
        /// 根据搜索按钮搜索套餐
        /// </summary>
        /// <param name="searchName"></param>
        /// <returns></returns>
        public async Task SearchMedicalPlan(string searchName)
        {
            
            // An empty or null search applies only the sex filter. Otherwise a plan must also
            // match by name, or by pinyin abbreviation compared in upper case, so "ab" matches
            // "ABC". A null abbreviation yields null, and "== true" treats that as no match.
            if (searchName != "" && searchName != null)
            {
                // When SexSelected is true, plans of the NanXing, TeMian or "0" package type are
                // kept. Otherwise NvXing, TeMian or "0" are kept.
                if (SexSelected)
                {
                    MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(
                        MedicalPlanDtolist.Where(q => (q.PackageType == PackageTypeEnum.NanXing.EnumValueToString() || q.PackageType == PackageTypeEnum.TeMian.EnumValueToString() || q.PackageType == "0") && (q.MedicalPlanName.Contains(searchName) || q.PinyinAbbreviation?.ToUpper().Contains(searchName.ToUpper()) == true)).ToList());
                } else
                {
                    MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(
                        MedicalPlanDtolist.Where(q => (q.PackageType == PackageTypeEnum.NvXing.EnumValueToString() || q.PackageType == "0" || q.PackageType == PackageTypeEnum.TeMian.EnumValueToString()) && (q.MedicalPlanName.Contains(searchName) || q.PinyinAbbreviation?.ToUpper().Contains(searchName.ToUpper()) == true)).ToList());
                }
            }
            else
            {
                if (SexSelected)
                {
                    MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(
                        MedicalPlanDtolist.Where(q => q.PackageType == PackageTypeEnum.NanXing.EnumValueToString() || q.PackageType == PackageTypeEnum.TeMian.EnumValueToString() || q.PackageType == "0").ToList());
                }
                else
                {
                    MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(
                        MedicalPlanDtolist.Where(q => q.PackageType == PackageTypeEnum.NvXing.EnumValueToString() || q.PackageType == PackageTypeEnum.TeMian.EnumValueToString() || q.PackageType == "0").ToList());
                }
            }
        }

        /// <summary>
        /// 搜索已选择的体检项目搜索（已选中）
        /// </summary>
        /// <param name="searchName"></param>
        /// <returns></returns>
        public async Task SearchSelectedItems(string searchName)
        {
            // Always filters from SelectedItemsKeep, so narrowing then widening the search brings
            // items back. An empty searchName keeps every item because Contains("") is true; a
            // null searchName throws.
            SelectedItems =
                new ObservableCollection<PEItemCodeDTO>(
                    SelectedItemsKeep.Where(
                            q =>
                                q.EntryName.Contains(searchName) || q.PinyinAbbreviation?.ToUpper().Contains(searchName.ToUpper()) == true)
                        .ToList());
        }





        /// <summary>
        /// 用户输入
        /// </summary>
        public RelayCommand<System.Windows.Input.KeyEventArgs> EnterSelectCommand
        {
            // Runs on key input in the search box; only Enter triggers a reload.
            get { return _enterSelectCommand ?? (_enterSelectCommand = new RelayCommand<System.Windows.Input.KeyEventArgs>(ExecuteEnterSelectAsync)); }
        }


        /// <summary>
        /// 用户输入
        /// </summary>
        public RelayCommand<System.Windows.Input.KeyEventArgs> SelectUnitCommand
        {
            // Runs on key input in the unit combo box and rebuilds UnitCodeList from the typed
            // text.
            get { return _selectUnitCommand ?? (_selectUnitCommand = new RelayCommand<System.Windows.Input.KeyEventArgs>(SelectUnitList)); }
        }

        /// <summary>
        /// 用户输入
        /// </summary>
        public RelayCommand<System.Windows.Input.KeyEventArgs> CertificatesNoCommand
        {
            // Runs on key input in the certificate number box.
            get { return _certificatesNoCommand ?? (_certificatesNoCommand = new RelayCommand<System.Windows.Input.KeyEventArgs>(CertificatesNoCmd)); }
        }


        /// <summary>
        /// Keys other than Enter are ignored.
        /// </summary>
        private async void ExecuteEnterSelectAsync(System.Windows.Input.KeyEventArgs parameter)
        {
            //判断输入的是回车
            if (parameter.Key == Key.Enter)
            {
                await GetAllRegisterInfo();
            }
        }

        /// <summary>
        /// Any typed key clears an already chosen unit. The record is then remapped into a new
        /// RegisterInfoDTO and assigned, replacing the object rather than only changing its field.
        /// </summary>
        private async void SelectUnitList(System.Windows.Input.KeyEventArgs parameter)
        {
            if (RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber != null)
            {
                RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber = null;
                RegisterInfoDTO registerInfoDto = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                RegisterInfoRecordDto = registerInfoDto;
            }

            // The event source must be a ComboBoxEdit whose EditCore is a TextBox. If either
            // as-cast yields null, the member access that follows throws.
            var comboBoxEdit = ((RoutedEventArgs)parameter).Source as ComboBoxEdit;
            TextBox textBoxPart = comboBoxEdit.EditCore as TextBox;
            // The full unit list is fetched on every key press, then narrowed to names containing
            // the typed text. Empty text leaves the full list.
            UnitCodeList = await _unitClientServices.GetAllUnitCodes();
            if (!string.IsNullOrEmpty(textBoxPart.Text))
            {
                UnitCodeList = UnitCodeList.Where(q => q.UnitName.Contains(textBoxPart.Text)).ToList();
            }
        }

        /// <summary>
        /// 根据身份证号解析性别、出生日期和年龄
        /// </summary>
        /// <param name="parameter"></param>
        private async void CertificatesNoCmd(System.Windows.Input.KeyEventArgs parameter)
        {
            // Only certificate type "01" is parsed. A null number returns early, and numbers
            // shorter than 17 characters are skipped.
            if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "01")
            {
                if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo == null)
                    return;
                // At least 17 characters are needed because the sex digit is read at index 16.
                // Characters 6 to 13 are read as yyyyMMdd.
                if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo.Length >= 17)
                {
                    //性别和年龄
                    
                    string birthday = RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo.Substring(6, 8);
                    // A single digit at index 16 drives the sex choice below. A number whose
                    // character 16 is "3" is odd, so it gives male.
                    string sex = RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo.Substring(16, 1);
                    string year = birthday.Substring(0, 4);
                    string month = birthday.Substring(4, 2);
                    string day = birthday.Substring(6, 2);
                    // The edits go onto a mapped copy, and the copy is assigned back as a whole at
                    // the end.
                    RegisterInfoDTO registerInfoDto = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();

                    // An odd digit gives male and sets SexSelected true; an even digit gives
                    // female. SexSelected then decides which packages SearchMedicalPlan offers.
                    if (sex.ToInt() % 2 == 1)
                    {
                        registerInfoDto.MedicalArchiveDto.Sex = SexEnum.男.EnumToInt();
                        SexSelected = true;
                    }
                    else
                    {
                        registerInfoDto.MedicalArchiveDto.Sex = SexEnum.女.EnumToInt();
                        SexSelected = false;
                    }
                    // The parts are joined as "yyyy/MM/dd" before ToDateTime converts them.
                    registerInfoDto.MedicalArchiveDto.Birthday = (year + "/" + month + "/" + day).ToDateTime();
                    var birthDate = (year + "/" + month + "/" + day).ToDateTime();
                    // Age is the year difference, minus one if this year's birthday is still
                    // ahead. Someone born on 15 March and checked on 14 March, 34 years on, gets
                    // 34 - 1 = 33.
                    int age = DateTime.Now.Year - birthDate.Year;
                    if (DateTime.Now.Date < birthDate.AddYears(age).Date) age--;
                    registerInfoDto.MedicalRegisterDto.Age = age;
                    RegisterInfoRecordDto = registerInfoDto;


                    // When a plan is already on the record, it is marked checked in
                    // MedicalPlanDtos (if present) and on the record, then passed to
                    // ChoiceMedicalPlan again.
                    if (RegisterInfoRecordDto.MedicalPlanTypeDto != null)
                    {
                        if (MedicalPlanDtos.FirstOrDefault(q => q.MedicalPlanCode == RegisterInfoRecordDto.MedicalPlanTypeDto.MedicalPlanCode) != null)
                        {
                            MedicalPlanDtos.FirstOrDefault(q => q.MedicalPlanCode == RegisterInfoRecordDto.MedicalPlanTypeDto.MedicalPlanCode).IsChecked = true;
                        }
                        RegisterInfoRecordDto.MedicalPlanTypeDto.IsChecked = true;

                        ChoiceMedicalPlan(RegisterInfoRecordDto.MedicalPlanTypeDto);

                    }
                    else
                    {
                        // Without a plan, unit "99999" does nothing more. Another unit loads its
                        // group details when a group number is set; without one, ChoiceMedicalPlan
                        // gets an empty plan.
                        if (RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber != "99999")
                        {
                            if (RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber != null)
                            {
                                GetAllUnitGroupDetails(RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber);
                            }
                            else
                            {
                                ChoiceMedicalPlan(new MedicalPlanTypeDTO());
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// 自动生成拼音码
        /// </summary>
        /// <param name="searchName"></param>
        /// <returns></returns>
        public async Task SearchProjectCode(string searchName)
        {
            // A null searchName throws here. Items match by name, by upper-cased pinyin
            // abbreviation, or by ItemNumber.
            if (searchName.Length > 0)
            {
                var project = new ObservableCollection<PEItemCodeDTO>(
                        ProjectCodeKeepList.Where(
                                q =>
                                    q.EntryName.Contains(searchName) ||
                                    q.PinyinAbbreviation?.ToUpper().Contains(searchName.ToUpper()) == true ||
                                    q.ItemNumber.Contains(searchName)).ToList());
                // The project list holds the same objects as ProjectCodeKeepList, so clearing
                // IsChecked here also clears it on the keep list items.
                foreach (var item in project)
                {
                    item.IsChecked = false;
                }

                // Checks are restored from the checked entries of CombinationKeepList. Items are
                // matched by exact ItemNumber, without trimming.
                foreach (var combinationKeep in CombinationKeepList.Where(q => q.IsChecked == true))
                {
                    var check = project.FirstOrDefault(q => q.ItemNumber == combinationKeep.ItemNumber);
                    if (check != null)
                    {
                        check.IsChecked = true;
                    }
                }
                // Ordering by the bool descending puts checked items first. OrderBy is stable, so
                // each group keeps its list order.
                CombinationList = new ObservableCollection<PEItemCodeDTO>(
                    project.OrderByDescending(q => q.IsChecked));
            }
            else
            {
                // An empty search shows the whole keep list, with checks cleared and restored the
                // same way.
                var oCollection = new ObservableCollection<PEItemCodeDTO>(ProjectCodeKeepList.ToList());
                foreach (var item in oCollection)
                {
                    item.IsChecked = false;
                }
                foreach (var combinationKeep in CombinationKeepList.Where(q => q.IsChecked == true))
                {
                    var check = oCollection.FirstOrDefault(q => q.ItemNumber == combinationKeep.ItemNumber);
                    if (check != null)
                    {
                        check.IsChecked = true;
                    }
                }
                CombinationList = new ObservableCollection<PEItemCodeDTO>(
                    oCollection.OrderByDescending(q => q.IsChecked));
            }
        }
    }
}
