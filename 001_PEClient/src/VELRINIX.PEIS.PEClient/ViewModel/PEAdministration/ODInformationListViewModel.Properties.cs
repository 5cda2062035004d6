/*
 * These are the bindable properties of the physical-exam registration view model. Each setter
 * stores its backing field and raises PropertyChanged through MvvmLight's ViewModelBase so that
 * bound WPF controls refresh. Some setters do more than that. The sex flag rebuilds the visible
 * package list, the occupational-disease and exam-type flags switch panels and reset selections,
 * the print and filter options are written to the client DLL's appSettings through SavaConfig, and
 * the birthday fills in the age. The SexSelected, PEType, IsRecheck and Birthday setters read
 * RegisterInfoRecordDto, so that record must be assigned before any of them is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.Common;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.WebFramework.Enums;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class ODInformationListViewModel: ViewModelBase
    {
        #region 属性
        /// <summary>
        /// 增补项目
        /// </summary>
        public virtual List<PEItemGroupRelaDTO> CombinationDetails
        {
            get { return _combinationDetails; }
            set
            {
                // Replacing the list raises a notification, but adding to or removing from a
                // List<T> raises none, so callers must assign a new list to refresh the view.
                _combinationDetails = value;
                RaisePropertyChanged(nameof(CombinationDetails));
            }
        }
        /// <summary>
        /// HIS项目对照
        /// </summary>
        public virtual List<HISContrastDTO> HISContrast
        {
            get { return _hISContrast; }
            set
            {
                _hISContrast = value;
                RaisePropertyChanged(nameof(HISContrast));
            }
        }
        /// <summary>
        /// 登记明细
        /// </summary>
        public virtual List<MedicalRecordDetailDTO> DataRecordDetails
        {
            get { return _dataRecordDetails; }
            set
            {
                _dataRecordDetails = value;
                RaisePropertyChanged(nameof(DataRecordDetails));
            }
        }
        /// <summary>
        /// 人员基本信息
        /// </summary>
        public RegisterInfoDTO RegisterInfoRecordDto
        {
            get { return _registerInfoRecordDto; }
            set
            {
                // Several setters below change the record by assigning the result of MapTo back
                // through this property, so this notification fires for the whole record rather
                // than for one field.
                _registerInfoRecordDto = value;
                RaisePropertyChanged(nameof(RegisterInfoRecordDto));
            }
        }
        /// <summary>
        /// 选择性别
        /// </summary>
        public virtual bool SexSelected
        {
            get { return _sex; }
            set
            {
                // True selects male and false selects female, as the comments in each branch
                // state; the notification is raised before the package list is rebuilt.
                _sex = value;
                RaisePropertyChanged(nameof(SexSelected));

                // Both branches do the same work and differ only in the SexEnum value used in the
                // package filter.
                if (SexSelected)
                {
                    /*性别直接选择就是男,带出单位的个人套餐*/
                    if (RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber != "99999")
                    {
                        // "99999" is the unit number that SelectPEType writes when package-based
                        // registration is switched on; for any other unit, that unit's groups are
                        // reloaded before the package list is rebuilt.
                        GetAllUnitGroup(RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber);
                    }
                    // This keeps packages whose PackageType equals the string form of SexEnum.男,
                    // "3" or "0", ordered by DisplayOrder. For example, a type "3" package appears
                    // under both sexes, while a package carrying the female string appears only in
                    // the other branch. MedicalPlanDtolist must already be loaded, because Where
                    // throws on a null source.
                    MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtolist.Where(q => q.PackageType == ExtensionsConvert.EnumValueToString(SexEnum.男) || q.PackageType == "3" || q.PackageType == "0").OrderBy(q => q.DisplayOrder).ToList());
                    // The new collection holds the same package objects as MedicalPlanDtolist, so
                    // clearing IsChecked here also clears it on the master list, and any earlier
                    // package choice is dropped when the sex changes.
                    var tn = MedicalPlanDtos.Where(q => q.IsChecked).ToList();
                    foreach (var info in tn)
                    {
                        info.IsChecked = false;
                    }
                }
                else
                {
                    /*性别直接选择就是女,带出单位的个人套餐*/
                    if (RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber != "99999")
                    {
                        GetAllUnitGroup(RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber);
                    }
                    // This is the female counterpart of the male filter; shared types "3" and "0"
                    // are kept as well, with the same DisplayOrder sort.
                    MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtolist.Where(q => q.PackageType == ExtensionsConvert.EnumValueToString(SexEnum.女) || q.PackageType == "3" || q.PackageType == "0").OrderBy(q => q.DisplayOrder).ToList());
                    var tm = MedicalPlanDtos.Where(q => q.IsChecked).ToList();
                    foreach (var info in tm)
                    {
                        info.IsChecked = false;
                    }
                }
            }
        }
        /// <summary>
        /// 选择职业病
        /// </summary>
        public virtual bool IsOccupationalDiseases
        {
            // Unlike most setters here, this one raises its own notification last, after every
            // dependent panel property has been updated.
            get { return _isOccupationalDiseases; }
            set
            {
                _isOccupationalDiseases = value;
                // The occupational-disease mode shows the unit number box and the information
                // panel, and hides the exam-type selector and the package selector.
                if (value)
                {
                    UnitNumberVisibility = Visibility.Visible;
                    PETypeVisibility = Visibility.Collapsed;
                    IsVisibility = Visibility.Collapsed;
                    // "auto" and "1*" are WPF GridLength strings: "auto" sizes the column to its
                    // content, and "1*" gives it a proportional star share of the remaining space.
                    PackageWidth = "auto";
                    IsVisibilityInformation = Visibility.Visible;
                    // Both branches discard the selected add-on items and call SearchSelectedItems
                    // with an empty string, so switching mode never carries picks from one mode
                    // into the other.
                    SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                    SearchSelectedItems("");
                }
                else
                {
                    // When leaving this mode, the unit box is hidden only if PEType is on.
                    // Otherwise UnitNumberVisibility keeps whatever it held, for example Visible
                    // from the true branch.
                    if (PEType)
                    {
                        UnitNumberVisibility = Visibility.Collapsed;
                    }
                    PETypeVisibility = Visibility.Visible;
                    IsVisibility = Visibility.Visible;
                    PackageWidth = "1*";
                    IsVisibilityInformation = Visibility.Collapsed;
                    SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                    SearchSelectedItems("");
                }
                RaisePropertyChanged(nameof(IsOccupationalDiseases));
            }
        }
        /// <summary>
        /// 体检套餐
        /// </summary>
        public virtual ObservableCollection<MedicalPlanTypeDTO> MedicalPlanDtolist
        {
            // This is the full package list. SexSelected filters from it into MedicalPlanDtos, so
            // it must be filled before the sex is chosen.
            get { return _medicalPlanDtolist; }
            set
            {
                _medicalPlanDtolist = value;
                RaisePropertyChanged(nameof(MedicalPlanDtolist));
            }
        }
        /// <summary>
        /// 加项原始集合
        /// </summary>
        public virtual ObservableCollection<PEItemCodeDTO> ProjectCodeKeepList
        {
            get { return _projectCodeListKeep; }
            set { _projectCodeListKeep = value; RaisePropertyChanged(nameof(ProjectCodeKeepList)); }
        }
        /// <summary>
        /// 体检套餐集合
        /// </summary>
        public virtual ObservableCollection<PEItemCodeDTO> CombinationList
        {
            get { return _combinationCodeList; }
            set { _combinationCodeList = value; RaisePropertyChanged(nameof(CombinationList)); }
        }
        /// <summary>
        /// 体检套餐集合
        /// </summary>
        public virtual ObservableCollection<PEItemCodeDTO> CombinationKeepList
        {
            get { return _combinationCodeKeepList; }
            set { _combinationCodeKeepList = value; RaisePropertyChanged(nameof(CombinationKeepList)); }
        }
        /// <summary>
        /// 选中的加项原始集合
        /// </summary>
        public virtual ObservableCollection<PEItemCodeDTO> SelectedItemsKeep
        {
            get { return _selectedItemsKeep; }
            set { _selectedItemsKeep = value; RaisePropertyChanged(nameof(SelectedItemsKeep)); }
        }
        /// <summary>
        /// 选中的加项
        /// </summary>
        public virtual ObservableCollection<PEItemCodeDTO> SelectedItems
        {
            get { return _selectedItems; }
            set { _selectedItems = value; RaisePropertyChanged(nameof(SelectedItems)); }
        }
        /// <summary>
        /// 选中的套餐
        /// </summary>
        public virtual ObservableCollection<MedicalPlanTypeDTO> MedicalPlanDtos
        {
            // These are the packages currently offered for choice. The sex filter and SelectPEType
            // replace this collection wholesale instead of editing it.
            get { return _medicalPlanDtos; }
            set { _medicalPlanDtos = value; RaisePropertyChanged(nameof(MedicalPlanDtos)); }
        }
        /// <summary>
        /// 接害因素备注/工种名称备注
        /// </summary>
        public virtual string RiskFactorsText
        {
            get { return _RiskFactorsText; }
            set
            {
                _RiskFactorsText = value;
                RaisePropertyChanged(nameof(RiskFactorsText));
            }
        }
        /// <summary>
        /// 编辑状态
        /// </summary>
        public virtual bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged(nameof(IsEnabled));
            }
        }
        public int ListWidth
        {
            get { return _listWidth; }
            set
            {
                _listWidth = value;
                RaisePropertyChanged(nameof(ListWidth));
            }
        }
        public virtual ObservableCollection<UnitCodeDTO> SearchUnitCodeList
        {
            get { return _searchUnitCodeList; }
            set
            {
                _searchUnitCodeList = value;
                RaisePropertyChanged(nameof(SearchUnitCodeList));
            }
        }
        /// <summary>
        /// 展示列表按钮的宽度
        /// </summary>
        public int DisplayListButtonWidth
        {
            get
            {
                return _displayListButtonWidth;
            }
            set
            {
                _displayListButtonWidth = value;
                RaisePropertyChanged(nameof(DisplayListButtonWidth));
            }
        }
        /// <summary>
        /// 编辑状态
        /// </summary>
        public virtual bool IsUnitEnabled
        {
            // SelectPEType sets this to false when package-based registration is switched on and
            // to true when it is switched off.
            get { return _isUnitEnabled; }
            set
            {
                _isUnitEnabled = value;
                RaisePropertyChanged(nameof(IsUnitEnabled));
            }

        }
        /// <summary>
        /// 是否打印LIS条码
        /// </summary>
        public virtual bool IsLisBarcode
        {
            get { return _isLisBarcode; }
            set
            {
                _isLisBarcode = value;
                RaisePropertyChanged(nameof(IsLisBarcode));
                // Every assignment, including one made while loading settings, rewrites the config
                // file. bool.ToString stores "True" or "False".
                SavaConfig("PrintLisBarcode", IsLisBarcode.ToString());
            }
        }
        /// <summary>
        /// 是否打印体检指引单
        /// </summary>
        public virtual bool IsGuidanceSheet
        {
            get { return _isGuidanceSheet; }
            set
            {
                _isGuidanceSheet = value;
                RaisePropertyChanged(nameof(IsGuidanceSheet));
                // This is persisted in the same way as IsLisBarcode, under its own appSettings
                // key.
                SavaConfig("PrintGuidanceSheet", IsGuidanceSheet.ToString());
            }
        }
        /// <summary>
        /// 默认拿上次的套餐
        /// </summary>
        public virtual bool IsDefaultPackage
        {
            get { return _isDefaultPackage; }
            set
            {
                _isDefaultPackage = value;
                RaisePropertyChanged(nameof(IsDefaultPackage));
                // The value is saved whenever it is assigned, even when it is unchanged.
                SavaConfig("IsDefaultPackage", value.ToString());
            }
        }
        /// <summary>
        /// 过滤条件1开关
        /// </summary>
        public bool IsRegistrationListFiltering
        {
            get { return _isRegistrationListFiltering; }
            set
            {
                _isRegistrationListFiltering = value;
                RaisePropertyChanged(nameof(IsRegistrationListFiltering));
                // The switch and its text are saved under separate keys, so the switch can be
                // turned off without losing the filter text.
                SavaConfig("IsRegistrationListFiltering", value.ToString());
            }
        }
        /// <summary>
        /// 过滤条件1
        /// </summary>
        public string RegistrationListFiltering
        {
            get { return _registrationListFiltering; }
            set
            {
                _registrationListFiltering = value;
                RaisePropertyChanged(nameof(RegistrationListFiltering));
                // value.ToString on a string returns the same text, so the filter text is stored
                // exactly as entered.
                SavaConfig("RegistrationListFiltering", value.ToString());

            }
        }
        /// <summary>
        /// 过滤条件2开关
        /// </summary>
        public bool IsRegistrationListNotFiltering
        {
            get
            {
                return _isRegistrationListNotFiltering;
            }
            set
            {
                _isRegistrationListNotFiltering = value;
                RaisePropertyChanged(nameof(IsRegistrationListNotFiltering));
                // This is the second filter switch; it is persisted independently of the first.
                SavaConfig("IsRegistrationListNotFiltering", value.ToString());
            }
        }
        /// <summary>
        /// 过滤条件2
        /// </summary>
        public string RegistrationListNotFiltering
        {
            get { return _registrationListNotFiltering; }
            set
            {
                _registrationListNotFiltering = value;
                RaisePropertyChanged(nameof(RegistrationListNotFiltering));
                SavaConfig("RegistrationListNotFiltering", value.ToString());

            }
        }
        /// <summary>
        /// 修改本地配置文件
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        private void SavaConfig(string key, string value)
        {
            // OpenExeConfiguration appends ".config" to the path it is given, so settings are read
            // from and written to the config file named after the client DLL in the application's
            // startup folder.
            string filePath = "VELRINIX.PEIS.PEClient.dll";
            //读取配置文件，操作配置项【添加或者修改】
            var config = ConfigurationManager.OpenExeConfiguration(System.Windows.Forms.Application.StartupPath + "\\" + filePath);
            //如果存在这个节点
            if (config.AppSettings.Settings[key] != null)
                config.AppSettings.Settings[key].Value = value;
            else
                //不存在这个节点
                config.AppSettings.Settings.Add(key, value);

            //保存文件
            config.Save(ConfigurationSaveMode.Modified);
            // ConfigurationManager caches sections, so refreshing appSettings lets later reads in
            // this process see the value just saved.
            ConfigurationManager.RefreshSection("appSettings");
        }
        /// <summary>
        /// 是否体检套餐
        /// </summary>
        public virtual bool PEType
        {
            get { return _pEType; }
            set
            {
                _pEType = value;
                // SelectPEType runs after the field is updated but before the notification, so
                // code reacting to the PEType change sees the new layout and record.
                SelectPEType(value);
                RaisePropertyChanged(nameof(PEType));
            }
        }
        /// <summary>
        /// 搜索条件选体检套餐
        /// </summary>
        public virtual bool SearchPEType
        {
            get { return _searchPEType; }
            set
            {
                _searchPEType = value;
                RaisePropertyChanged(nameof(SearchPEType));
            }
        }
        /// <summary>
        /// 体检类型选择是否展示
        /// </summary>
        public virtual Visibility PETypeVisibility
        {
            get { return _pETypeVisibility; }
            set
            {
                _pETypeVisibility = value;
                RaisePropertyChanged(nameof(PETypeVisibility));
            }
        }
        /// <summary>
        /// 选择体检套餐
        /// </summary>
        /// <param name="value"></param>
        private void SelectPEType(bool value)
        {
            // There are four cases. On with no group, and on with a group, both switch to package
            // registration. The two off cases restore unit registration, and only the second of
            // these, where a package was chosen, also clears that package.
            if (value && RegisterInfoRecordDto.MedicalRegisterDto?.GroupNumber == null)
            {
                IsVisibility = Visibility.Visible;
                //基本信息宽度调整
                PackageWidth = "1*";
                IsUnitEnabled = false;
                UnitNumberVisibility = Visibility.Collapsed;
                // The unit number is changed on the object returned by MapTo, which is then
                // assigned back so the record's notification fires.
                var registerInfoRecordDto = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                registerInfoRecordDto.MedicalRegisterDto.UnitNumber = "99999";
                RegisterInfoRecordDto = registerInfoRecordDto;
            }
            else if (value && RegisterInfoRecordDto.MedicalRegisterDto?.GroupNumber != null)
            {
                IsVisibility = Visibility.Visible;
                //基本信息宽度调整
                PackageWidth = "1*";
                IsUnitEnabled = false;
                UnitNumberVisibility = Visibility.Collapsed;
                var registerInfoRecordDto = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                registerInfoRecordDto.MedicalRegisterDto.UnitNumber = "99999";
                registerInfoRecordDto.MedicalRegisterDto.GroupNumber = null;
                GetAllUnitGroupDetails("");
                RegisterInfoRecordDto = registerInfoRecordDto;
            }
            else if (!value && RegisterInfoRecordDto.MedicalPlanTypeDto == null)
            {
                IsVisibility = Visibility.Collapsed;
                //基本信息宽度调整
                PackageWidth = "auto";
                IsUnitEnabled = true;
                UnitNumberVisibility = Visibility.Visible;
            }
            else
            {
                IsVisibility = Visibility.Collapsed;
                //基本信息宽度调整
                PackageWidth = "auto";
                IsUnitEnabled = true;
                UnitNumberVisibility = Visibility.Visible;

                // Here PEType is off and a package was chosen. An empty MedicalPlanTypeDTO is
                // passed to ChoiceMedicalPlan to clear the choice, and then the offered packages
                // are copied, unchecked and reassigned in DisplayOrder.
                ChoiceMedicalPlan(new MedicalPlanTypeDTO());
                var medicalPlanDtolistQuery = MedicalPlanDtos.MapToList<MedicalPlanTypeDTO>();
                foreach (var medicalPlan in medicalPlanDtolistQuery)
                {
                    medicalPlan.IsChecked = false;
                }
                MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(medicalPlanDtolistQuery.OrderBy(q => q.DisplayOrder));
            }
        }
        /// <summary>
        /// 套餐选择框是否展示
        /// </summary>
        public virtual Visibility IsVisibility
        {
            // This controls the package selector's visibility. SelectPEType shows it in package
            // mode, and IsOccupationalDiseases hides or shows it.
            get { return _isVisibility; }
            set
            {
                _isVisibility = value;
                RaisePropertyChanged(nameof(IsVisibility));
            }
        }
        /// <summary>
        /// 单位编号框是否展示
        /// </summary>
        public virtual Visibility UnitNumberVisibility
        {
            // This is written by both IsOccupationalDiseases and SelectPEType, so the last of
            // those setters to run decides the unit box's state.
            get { return _unitNumberVisibility; }
            set
            {
                _unitNumberVisibility = value;
                RaisePropertyChanged(nameof(UnitNumberVisibility));
            }
        }
        /// <summary>
        /// lis显示体检信息
        /// </summary>
        public virtual Visibility IsVisibilityInformation
        {
            get { return _isVisibilityInformation; }
            set
            {
                _isVisibilityInformation = value;
                RaisePropertyChanged(nameof(IsVisibilityInformation));
            }
        }
        /// <summary>
        /// 工种填写其他展示
        /// </summary>
        public Visibility IsVisibilityWorkTypeOtherName
        {
            get { return _isVisibilityWorkTypeOtherName; }
            set
            {
                _isVisibilityWorkTypeOtherName = value;
                RaisePropertyChanged(nameof(IsVisibilityWorkTypeOtherName));
            }
        }
        /// <summary>
        /// 复查
        /// </summary>
        public virtual bool IsRecheck
        {
            get { return _isRecheck; }
            set
            {
                _isRecheck = value;
                // Recheck runs before the notification, so the panel visibility and the cleared
                // code are already in place when bindings react.
                Recheck();
                RaisePropertyChanged(nameof(IsRecheck));
            }
        }
        /// <summary>
        /// 焦点
        /// </summary>
        public virtual bool IsHitTestVisible
        {
            get { return _isHitTestVisible; }
            set
            {
                _isHitTestVisible = value;
                RaisePropertyChanged(nameof(IsHitTestVisible));
            }
        }
        /// <summary>
        /// 选择复查选项
        /// </summary>
        private async void Recheck()
        {
            // Although marked async, Recheck contains no await, so it runs to completion before
            // the IsRecheck setter continues.
            if (IsRecheck)
            {
                // Turning recheck on only reveals the recheck code box and leaves any code already
                // on the record.
                RecheckPECodeVisibility = Visibility.Visible;
            }
            else
            {
                RecheckPECodeVisibility = Visibility.Collapsed;
                //关闭是清空复查编号
                var registerInfoRecordDto = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                registerInfoRecordDto.RecheckPECode = null;
                RegisterInfoRecordDto = registerInfoRecordDto.MapTo<RegisterInfoDTO>();
            }
        }
        /// <summary>
        /// 展开复查编号
        /// </summary>
        public Visibility RecheckPECodeVisibility
        {
             get { return _recheckPECodeVisibility; }
             set 
             {
                 // Only Recheck sets this in this file, following IsRecheck.
                 _recheckPECodeVisibility = value;
                 RaisePropertyChanged(nameof(RecheckPECodeVisibility));
             }
        }
        /// <summary>
        /// 从业状态
        /// </summary>
        public virtual string ProfessionName
        {
            get { return _professionName; }
            set
            {
                _professionName = value;
                RaisePropertyChanged(nameof(ProfessionName));
            }
        }
        /// <summary>
        /// 接害因素选择
        /// </summary>
        public virtual string RiskFactorsName
        {
            get { return _riskFactorsName; }
            set
            {
                _riskFactorsName = value;
                RaisePropertyChanged(nameof(RiskFactorsName));
            }
        }
        /// <summary>
        /// 接害因素其他名称
        /// </summary>
        public virtual string RiskFactorsOtherName
        {
            get { return _riskFactorsOtherName; }
            set
            {
                _riskFactorsOtherName = value;
                RaisePropertyChanged(nameof(RiskFactorsOtherName));
            }
        }
        /// <summary>
        /// 其他名称是否可编辑
        /// </summary>
        public virtual bool IsEnabledOtherName
        {
            get { return _isEnabledOtherName; }
            set
            {
                _isEnabledOtherName = value;
                RaisePropertyChanged(nameof(IsEnabledOtherName));
            }
        }
        /// <summary>
        /// 其他名称是否展示
        /// </summary>
        public virtual Visibility IsVisibilityOtherName
        {
            get { return _isVisibilityOtherName; }
            set
            {
                _isVisibilityOtherName = value;
                RaisePropertyChanged(nameof(IsVisibilityOtherName));
            }
        }
        /// <summary>
        /// 搜索实体类
        /// </summary>
        public virtual RegisterInfoDTO RegisterInfoSearchDto
        {
            get { return _registerInfoSearchDto; }
            set
            {
                _registerInfoSearchDto = value;
                RaisePropertyChanged(nameof(RegisterInfoSearchDto));
            }
        }
        /// <summary>
        /// 代码集
        /// </summary>
        public virtual List<PECodeDictDTO> CodeDictList
        {
            // This is the full code dictionary. The narrower lists below, such as occupations,
            // work types and certificate types, are separate properties with their own
            // notifications.
            get { return _codeDictList; }
            set
            {
                _codeDictList = value;
                RaisePropertyChanged(nameof(CodeDictList));
            }
        }
        /// <summary>
        /// 职业
        /// </summary>
        public ObservableCollection<PECodeDictDTO> OccupationList
        {
            get { return _occupationList; }
            set
            {
                _occupationList = value;
                RaisePropertyChanged(nameof(OccupationList));
            }
        }
        /// <summary>
        /// 职业子类
        /// </summary>
        public ObservableCollection<PECodeDictDTO> OccupationalSubclassList
        {
            get { return _occupationalSubclassList; }
            set
            {
                _occupationalSubclassList = value;
                RaisePropertyChanged(nameof(OccupationalSubclassList));
            }
        }
        /// <summary>
        /// 工种
        /// </summary>
        public virtual ObservableCollection<PECodeDictDTO> WorkTypeList
        {
            get { return _workTypeList; }
            set
            {
                _workTypeList = value;
                RaisePropertyChanged(nameof(WorkTypeList));
            }
        }
        /// <summary>
        /// 工种搜索筛选
        /// </summary>
        public virtual string FilterWorkType
        {
            get { return _filterWorkType; }
            set
            {
                _filterWorkType = value;
                // The work-type list is filtered with the new text before FilterWorkType's own
                // notification is raised.
                FilterWorkTypeList(value);
                RaisePropertyChanged(nameof(FilterWorkType));
            }
        }

        /// <summary>
        /// 证件类型
        /// </summary>
        public virtual List<PECodeDictDTO> CertificatesTypeList
        {
            get { return _certificatesTypeList; }
            set
            {
                _certificatesTypeList = value;
                RaisePropertyChanged(nameof(CertificatesTypeList));
            }
        }
        /// <summary>
        /// 婚姻状况
        /// </summary>
        public virtual List<PECodeDictDTO> MaritalStatusList
        {
            get { return _maritalStatusList; }
            set
            {
                _maritalStatusList = value;
                RaisePropertyChanged(nameof(MaritalStatusList));
            }
        }
        /// <summary>
        /// 从业状态
        /// </summary>
        public virtual List<PECodeDictDTO> JobStateList
        {
            get { return _jobStateList; }
            set
            {
                _jobStateList = value; RaisePropertyChanged(nameof(JobStateList));
            }
        }
        /// <summary>
        /// 登记人
        /// </summary>
        public List<HREmployeeDTO> RegistrantList
        {
            get { return _registrantList; }
            set
            {
                _registrantList = value;
                RaisePropertyChanged(nameof(RegistrantList));
            }
        }
        /// <summary>
        /// 接害因素集合
        /// </summary>
        public virtual CodeDictTreeModel RiskFactorsList
        {
            // This holds a single tree node, while RiskFactors and RiskFactorsKeep hold
            // collections of nodes; each has its own notification.
            get { return _riskFactorsList; }
            set
            {
                _riskFactorsList = value; RaisePropertyChanged(nameof(RiskFactorsList));
            }
        }
        /// <summary>
        /// 接害因素集合
        /// </summary>
        public virtual ObservableCollection<CodeDictTreeModel> RiskFactors
        {
            get { return _riskFactors; }
            set
            {
                _riskFactors = value; RaisePropertyChanged(nameof(RiskFactors));
            }
        }
        /// <summary>
        /// 接害因素集合
        /// </summary>
        public virtual List<CodeDictTreeModel> RiskFactorsKeep
        {
            // This is a List, so changes to its contents raise no collection events; replace it to
            // notify.
            get { return _riskFactorsKeep; }
            set
            {
                _riskFactorsKeep = value;
                RaisePropertyChanged(nameof(RiskFactorsKeep));
            }
        }
        /// <summary>
        /// 体检对象搜索数据集合
        /// </summary>
        public virtual ObservableCollection<RegisterInfoSearchDTO> RegisterInfoSearchList
        {
            get { return _registerInfoSearchList; }
            set { _registerInfoSearchList = value; RaisePropertyChanged(nameof(RegisterInfoSearchList)); }
        }
        /// <summary>
        /// 体检编号
        /// </summary>
        public virtual string PECode
        {
            get { return _peCode; }
            set
            {
                _peCode = value;
                RaisePropertyChanged(nameof(PECode));
            }
        }
        /// <summary>
        /// 复查列表体检编号集合
        /// </summary>
        public ObservableCollection<string> RecheckPECodeList
        {
            get { return _recheckPECodeList; }
            // Replacing this collection notifies the view. ObservableCollection also notifies for
            // items added or removed in place.
            set { _recheckPECodeList = value;RaisePropertyChanged(nameof(RecheckPECodeList)); }
        }
        /// <summary>
        /// 出生日期
        /// </summary>
        public DateTime Birthday
        {
            get { return _birthday; }
            set
            {
                _birthday = value;
                /*自动填充年龄*/
                var registerInfoRecordDto = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                // The age is computed from the new birthday by AgeEntry.GetAge and written into a
                // mapped copy of the record. That copy is assigned back, so the record's
                // notification fires before Birthday's own, and both RegisterInfoRecordDto and its
                // MedicalRegisterDto must be set.
                registerInfoRecordDto.MedicalRegisterDto.Age = AgeEntry.GetAge(Birthday);
                RegisterInfoRecordDto = registerInfoRecordDto;
                RaisePropertyChanged(nameof(Birthday));
            }
        }
        /// <summary>
        /// 保存体检信息
        /// </summary>
        public Visibility SaveInformationVisibility
        {
            get { return _saveInformationVisibility; }
            set 
            { 
                // This only toggles the save panel's visibility; no data is changed here.
                _saveInformationVisibility = value;
                RaisePropertyChanged(nameof(SaveInformationVisibility));
            }
        }
        /// <summary>
        /// 运营问题：用户需要随时知道每个接害因素的危害因素列表
        /// 选中接害因素并显示
        /// </summary>
        public string SelectRiskFactorName
        {
            get
            {
                return _selectRiskFactorName;
            }
            set
            {
                _selectRiskFactorName = value;
                RaisePropertyChanged(nameof(SelectRiskFactorName));
                // Unlike FilterWorkType and PEType, the follow-up call here runs after the
                // notification, with the newly selected risk-factor name.
                SelectRiskFactorNameCmd(value);
            }
        }
        #endregion
    }
}
