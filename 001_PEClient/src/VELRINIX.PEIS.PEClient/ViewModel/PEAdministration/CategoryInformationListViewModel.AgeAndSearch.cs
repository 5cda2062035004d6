/*
 * Handles the keyboard and selection events of a registration form in this view-model. A
 * certificate number of type "01" is parsed into birthday, sex and age, and the chosen or group
 * medical plans are then applied again. The search methods filter cached lists (plans, selected
 * items, project codes) into the collections the view binds to. After each change
 * RegisterInfoRecordDto is replaced with a mapped copy instead of being edited in place.
 * SexSelected is set by the age calculation and read by every sex filter, so the certificate
 * number has to be parsed before a search for that search to show the matching sex.
 */
#region using

using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.Common;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.MedicalArchive;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.WebFramework.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

#endregion using

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class CategoryInformationListViewModel : ViewModelBase
    {
        #region [自動計算年齡]

        /// <summary>
        /// 輸入編號按下Enter鍵 查詢全部
        /// </summary>
        public RelayCommand<KeyEventArgs> EnterSelectCommand => _enterSelectCommand ?? (_enterSelectCommand = new RelayCommand<KeyEventArgs>((ExecuteEnterSelectAsync)));

        /// <summary>
        /// Runs SelectUnitList on every key event it receives; no key is filtered out.
        /// </summary>
        public RelayCommand<KeyEventArgs> SelectUnitCommand => _selectUnitCommand ?? (_selectUnitCommand = new RelayCommand<KeyEventArgs>((SelectUnitList)));

        /// <summary>
        /// 車驗證號碼自動生成
        /// </summary>
        public RelayCommand<KeyEventArgs> CertificatesNoCommand => _certificatesNoCommand ?? (_certificatesNoCommand = new RelayCommand<KeyEventArgs>((CertificatesNoCmd)));

        /// <summary>
        /// 按下F2鍵 查詢全部
        /// </summary>
        public RelayCommand<KeyEventArgs> ReadCardNo => _readCardNo ?? (_readCardNo = new RelayCommand<KeyEventArgs>(async(keyEventArgs) =>
        {
            // Only F2 starts the lookup; every other key passes through with no effect.
            if(keyEventArgs.Key== Key.F2)
            {
                await GetAllRegisterInfo();
            }
        }));
        /// <summary>
        /// 車驗證類型修改
        /// </summary>
        private void CalculationAge(PECodeDictDTO peCodeDictDto)
        {
            // A null dictionary selection returns early, so the stored certificate type stays as
            // it was.
            if (peCodeDictDto == null)
                return;
            // The type must be stored before recalculating, because CalculationAge parses the
            // number only when the type is "01".
            RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType = peCodeDictDto.DictCode;
            CalculationAge();
        }

        /// <summary>
        /// 车驗證類型键盘抬起
        /// </summary>
        private async void CertificatesNoCmd(KeyEventArgs parameter)
        {
            // The recalculation runs on every key release, before the Enter check, so the derived
            // sex and age follow each keystroke.
            CalculationAge();
            if (parameter.Key != Key.Enter) return;

            // The mapped copy is built before the null check, so the record object is replaced
            // even when no number has been entered.
            var dto = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
            if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo == null)
            {
                RegisterInfoRecordDto = dto;
                return;
            }

            // On Enter, the archive is looked up by the certificate number, and four of its fields
            // are copied onto the mapped copy before that copy replaces the record.
            var sourceDto = await _medicalArchiveClientServices.GetMedicalArchiveByIdCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo);
            dto.MedicalArchiveDto.Birthday = sourceDto.Birthday;//生日
            dto.MedicalArchiveDto.ContactNumber = sourceDto.ContactNumber;//联系电话
            dto.MedicalArchiveDto.Name = sourceDto.Name;//人名
            dto.MedicalArchiveDto.ArchiveCode = sourceDto.ArchiveCode;//档案编号
            RegisterInfoRecordDto = dto;
        }

        /// <summary>
        /// 計算年齡
        /// </summary>
        private void CalculationAge()
        {
            // Only certificate type "01" is parsed; for any other type the birthday, sex and age
            // stay unchanged.
            if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "01")
            {
                if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo == null)
                    return;
                // At least 17 characters are required because the date is read from indexes 6–13
                // and the sex digit from index 16. For example, if indexes 6–13 hold "19850307",
                // the date string is "1985/03/07", and a "3" at index 16 is odd, which gives male.
                if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo.Length >= 17)
                {
                    var str = RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo.Substring(6, 8);
                    var year = str.Substring(0, 4);
                    var month = str.Substring(4, 2);
                    var day = str.Substring(6, 2);
                    var dto = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                    if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo.Substring(16, 1).ToInt() % 2 == 1)
                    {
                        dto.MedicalArchiveDto.Sex = SexEnum.男.EnumToInt();
                        // SexSelected is true for male and false for female; the plan and project
                        // searches use it to choose which packages and items to show.
                        SexSelected = true;
                    }
                    else
                    {
                        dto.MedicalArchiveDto.Sex = SexEnum.女.EnumToInt();
                        SexSelected = false;
                    }

                    Birthday = (year + "/" + month + "/" + day).ToDateTime();
                    dto.MedicalRegisterDto.Age = AgeEntry.GetAge(Birthday);
                    // The copy is assigned back before the plan handling, so the reads below see
                    // the new sex and age.
                    RegisterInfoRecordDto = dto;
                    // If a plan is already chosen, its entry in MedicalPlanDtos is matched by
                    // MedicalPlanCode and checked, then the plan is applied again through
                    // ChoiceMedicalPlan.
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
                        // With no plan chosen, unit "99999" skips plan handling. Any other unit
                        // loads its group details when it has a group number, or otherwise applies
                        // an empty plan.
                        if (RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber != "99999")
                        {
                            // 機關團體檢查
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
        /// 輸入編號按下Enter鍵 查詢全部
        /// </summary>
        private async void ExecuteEnterSelectAsync(KeyEventArgs parameter)
        {
            // Only Enter starts the lookup.
            if (parameter.Key == Key.Enter)
            {
                    await GetAllRegisterInfo();
            }
        }

        /// <summary>
        //添加机构模糊查询
        /// </summary>
        /// <param name="parameter"></param>
        private async void SelectUnitList(KeyEventArgs parameter)
        {
            // A unit number that is already chosen is cleared on each keystroke, and the record is
            // replaced with a mapped copy.
            if (RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber != null)
            {
                RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber = null;
                var t = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                RegisterInfoRecordDto = t;
            }
            // The event source is cast to a ComboBoxEdit, and its inner TextBox supplies the typed
            // text.
            var i = parameter.Source as DevExpress.Xpf.Editors.ComboBoxEdit;

            var textBox = i.EditCore as TextBox;
            // The full unit list is fetched from the service on every keystroke, then narrowed by
            // a case-sensitive substring match on UnitName. Empty text leaves the full list in
            // place.
            UnitCodeList = await _unitClientServices.GetAllUnitCodes();

            if (!string.IsNullOrEmpty(textBox.Text))
            {
                UnitCodeList = UnitCodeList.Where(q => q.UnitName.Contains(textBox.Text)).ToList();
            }
        }

        /// <summary>
        /// 计算年龄的方法
        /// </summary>
        public RelayCommand<PECodeDictDTO> CalculationAgeCmd => _calculationAgeCmd ?? (_calculationAgeCmd = new RelayCommand<PECodeDictDTO>(CalculationAge));

        #endregion [自動計算年齡]

        /// <summary>
        /// Rebuilds MedicalPlanDtos from MedicalPlanDtolist. Packages are kept when their type is
        /// the one for the selected sex, the unisex type, or "0". A non-empty search term also has
        /// to match the plan name or, ignoring case, the pinyin abbreviation. Plans with no
        /// abbreviation pass the text test for any term.
        /// </summary>
        public async Task SearchMedicalPlan(string searchName)
        {
            if (searchName != "" && searchName != null)
            {
                if (SexSelected)
                {
                    MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(
                        MedicalPlanDtolist.Where(q =>
                     (q.PackageType == PackageTypeEnum.男用套餐.EnumValueToString() || q.PackageType == PackageTypeEnum.男女通用套餐.EnumValueToString() || q.PackageType == "0")
                            && (q.MedicalPlanName.Contains(searchName) || (!string.IsNullOrEmpty(q.PinyinAbbreviation) ? q.PinyinAbbreviation.ToUpper().Contains(searchName.ToUpper()) : true)))
                     .ToList()
                    );
                }
                else
                {
                    MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(
                 MedicalPlanDtolist.Where(q =>
                  (q.PackageType == PackageTypeEnum.女用套餐.EnumValueToString() || q.PackageType == PackageTypeEnum.男女通用套餐.EnumValueToString() || q.PackageType == "0")
                         && (q.MedicalPlanName.Contains(searchName) || (!string.IsNullOrEmpty(q.PinyinAbbreviation) ? q.PinyinAbbreviation.ToUpper().Contains(searchName.ToUpper()) : true)))
                  .ToList()
                 );
                }
            }
            else
            {
                // A null or empty term applies only the package-type filter.
                if (SexSelected)
                {
                    MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(
                      MedicalPlanDtolist.Where(q =>
                      q.PackageType == PackageTypeEnum.男用套餐.EnumValueToString() || q.PackageType == PackageTypeEnum.男女通用套餐.EnumValueToString() || q.PackageType == "0")
                  .ToList()
                    );
                }
                else
                {
                    MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(
                  MedicalPlanDtolist.Where(q =>
                  q.PackageType == PackageTypeEnum.女用套餐.EnumValueToString() || q.PackageType == PackageTypeEnum.男女通用套餐.EnumValueToString() || q.PackageType == "0")
                .ToList()
                  );
                }
            }
        }
        /// <summary>
        /// 套餐內容輸入框
        /// </summary>
        /// <param name="searchName"></param>
        /// <returns></returns>
        public async Task SearchSelectedItems(string searchName)
        {
            // Filters SelectedItemsKeep by EntryName (case-sensitive) or pinyin abbreviation
            // (ignoring case). The "== true" turns a null abbreviation into a non-match, and an
            // empty term keeps every item.
            SelectedItems = new ObservableCollection<PEItemCodeDTO>(SelectedItemsKeep.Where(q =>
            q.EntryName.Contains(searchName)
                    || q.PinyinAbbreviation?.ToUpper().Contains(searchName.ToUpper()) == true
            ).ToList());

        }
        /// <summary>
        /// Rebuilds CombinationList from ProjectCodeKeepList, keeping only items whose Sign is "0".
        /// When a department's name equals ItemsMenuName, the list is also limited to that
        /// department's code. Items marked checked in CombinationKeepList are checked again and
        /// listed first, and a final sex filter follows.
        /// </summary>
        public async Task SearchProjectCode(string searchName)
        {
            if (searchName.Length > 0)
            {
                var dept = DepartmentCodeList.FirstOrDefault(q => q.DeptName == ItemsMenuName);
                ObservableCollection<PEItemCodeDTO> data = new ObservableCollection<PEItemCodeDTO>();
                if (dept != null)
                {
                    // Department codes are compared after Trim here, while the empty-term branch
                    // below compares them exactly.
                    data = new ObservableCollection<PEItemCodeDTO>(ProjectCodeKeepList.Where(q => q.DepartmentCode.Trim() == dept.DeptCode.Trim() && q.Sign == "0").ToList());

                    // An empty EntryName or abbreviation makes its clause true, so such items
                    // match any term; the item number is checked by substring.
                    data = new ObservableCollection<PEItemCodeDTO>(
                            data.Where(q =>
                                    q.Sign == "0" &&
                                    ((!string.IsNullOrEmpty(q.EntryName) ? (q.EntryName).Contains(searchName) : true) ||
                                   (!string.IsNullOrEmpty(q.PinyinAbbreviation) ? q.PinyinAbbreviation.ToUpper().Contains(searchName.ToUpper()) : true) ||
                                    q.ItemNumber.Contains(searchName)
                            )).ToList()
                    );
                }
                else
                {
                    data = new ObservableCollection<PEItemCodeDTO>(
                          ProjectCodeKeepList.Where(q =>
                                    q.Sign == "0" &&
                                    ((!string.IsNullOrEmpty(q.EntryName) ? (q.EntryName).Contains(searchName) : true) ||
                                    (!string.IsNullOrEmpty(q.PinyinAbbreviation) ? q.PinyinAbbreviation.ToUpper().Contains(searchName.ToUpper()) : true) ||
                                    q.ItemNumber.Contains(searchName)
                            )).ToList()
                    );
                }


                // Every check mark is cleared first, so the only items checked afterwards are
                // those that match checked entries in CombinationKeepList.
                foreach (var i in data)
                {
                    i.IsChecked = false;
                }
                // Entries are matched by ItemNumber; checked entries with no counterpart in the
                // filtered data are skipped.
                foreach (var i in CombinationKeepList.Where(q => q.IsChecked))
                {
                    var firstOrDefault = data.FirstOrDefault(q => q.ItemNumber == i.ItemNumber);
                    if (firstOrDefault != null)
                        firstOrDefault.IsChecked = true;
                }
                // Sorting by IsChecked in descending order places checked items (true) ahead of
                // unchecked ones.
                CombinationList = new ObservableCollection<PEItemCodeDTO>(
                                               data.OrderByDescending(q => q.IsChecked)
                                            );
            }
            else
            {
                // With an empty term, the same department lookup is used but no text filter is
                // applied.
                var dept = DepartmentCodeList.FirstOrDefault(q => q.DeptName == ItemsMenuName);
                ObservableCollection<PEItemCodeDTO> data = new ObservableCollection<PEItemCodeDTO>();
                if (dept != null)
                {
                    data = new ObservableCollection<PEItemCodeDTO>(ProjectCodeKeepList.Where(q => q.DepartmentCode == dept.DeptCode && q.Sign == "0").ToList());
                }
                else
                {
                    data = new ObservableCollection<PEItemCodeDTO>(ProjectCodeKeepList.Where(q => q.Sign == "0").ToList());
                }
                foreach (var i in data)
                {
                    i.IsChecked = false;
                }
                foreach (var i in CombinationKeepList.Where(q => q.IsChecked))
                {
                    var firstOrDefault = data.FirstOrDefault(q => q.ItemNumber == i.ItemNumber);
                    if (firstOrDefault != null)
                        firstOrDefault.IsChecked = true;
                }
                CombinationList = new ObservableCollection<PEItemCodeDTO>(
                                              data.OrderByDescending(q => q.IsChecked)
                                            );
            }

            // The sex filter removes items marked for the opposite sex. Unisex items and items
            // with any other Sex value stay, and the checked-first order is applied again.
            if (SexSelected)
            {
                CombinationList = new ObservableCollection<PEItemCodeDTO>(
                                               CombinationList.Where(q => q.Sign == "0" && q.Sex != SexEnum.女.EnumValueToString())
                                              .OrderByDescending(q => q.IsChecked)
                                            );
            }
            else
            {
                CombinationList = new ObservableCollection<PEItemCodeDTO>(
                                               CombinationList.Where(q => q.Sign == "0" && q.Sex != SexEnum.男.EnumValueToString())
                                            .OrderByDescending(q => q.IsChecked)
                                            );
            }
        }
    }
}
