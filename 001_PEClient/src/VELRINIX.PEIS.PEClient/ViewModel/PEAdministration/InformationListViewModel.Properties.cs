/*
 * Defines the bound properties of the information-list view model. Most setters store a backing
 * field and raise a change notification named by a string literal, so the view refreshes. Several
 * setters also start other work: the search-text setters run a matching search, SexSelected
 * rebuilds the visible plan list from MedicalPlanDtolist, and IsOccupationalDiseases and PEType
 * switch which panels show and reset selections. The print and filter options write straight to
 * the client's config file through SavaConfig. RegisterInfoRecordDto and MedicalPlanDtolist are
 * read by these setters without null checks, so they must be loaded before PEType or SexSelected
 * is set.
 */
using GalaSoft.MvvmLight;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.WebFramework.Enums;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Windows;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    /// <summary>
    /// 项目信息
    /// </summary>
    public partial class InformationListViewModel : ViewModelBase
    {
        /// <summary>
        /// 科室
        /// </summary>
        public virtual List<DepartmentCodeDTO> DepartmentCodeList
        {
            get { return _departmentCodeList; }
            set
            {
                _departmentCodeList = value;
                // Notification names are string literals, so renaming a property also needs its
                // literal changed, or bindings stop updating without any error.
                RaisePropertyChanged("DepartmentCodeList");
            }
        }

        /// <summary>
        /// 搜索框文字
        /// </summary>
        public virtual string SearchPackageList
        {
            get { return _searchPackage; }
            set
            {
                _searchPackage = value;
                RaisePropertyChanged("SearchPackageList");
                if (!_sex)
                {
                    ExtensionsConvert.EnumValueToString(SexEnum.Women);
                }
                else
                {
                    ExtensionsConvert.EnumValueToString(SexEnum.Men);
                }
                // The search runs on every assignment with the full current text. The notification
                // is raised first, so the box already shows the new text when SearchMedicalPlan
                // runs.
                SearchMedicalPlan(_searchPackage);
            }
        }

        /// <summary>
        /// 搜索框文字
        /// </summary>
        public virtual string SearchItemsList
        {
            get { return _searchItems; }
            set
            {
                _searchItems = value;
                RaisePropertyChanged("SearchItemsList");
                // Reruns the item search with the raw new value each time the text changes; the
                // value is passed through unchanged, empty text included.
                SearchProjectCode(value);
            }
        }

        /// <summary>
        /// 搜索框已选文字
        /// </summary>
        public virtual string SearchSelectedItemsList
        {
            get { return _searchSelectedItems; }
            set
            {
                _searchSelectedItems = value;
                RaisePropertyChanged("SearchSelectedItemsList");
                // Reruns the search over the selected items. IsOccupationalDiseases calls the same
                // method with empty text after it resets SelectedItems.
                SearchSelectedItems(value);
            }
        }
        /// <summary>
        /// 减免金额
        /// </summary>
        public decimal AllMoney
        { get
            {
                return _allMoney;
            }
            set
            {
                _allMoney = value;
                RaisePropertyChanged("AllMoney");
            }
        
        }


        /// <summary>
        /// 菜单项
        /// </summary>
        public virtual ObservableCollection<string> ItemsMenus
        {
            get { return _itemsMenus; }
            set
            {
                _itemsMenus = value;
                RaisePropertyChanged("ItemsMenus");
            }
        }
        /// <summary>
        /// 团体单位
        /// </summary>

        public virtual List<UnitGroupDTO> UnitGroupList
        {
            // SelectPEType replaces this with an empty list when switching to the individual type,
            // before it reloads units or leaves the list empty.
            get { return _unitGroupDTOList; }
            set
            {
                _unitGroupDTOList = value;
                RaisePropertyChanged("UnitGroupList");
            }
        }
        /// <summary>
        /// 搜索单位名称
        /// </summary>

        public virtual ObservableCollection<UnitGroupDTO> SearchUnitGroupDTOList
        {
            get { return _searchUnitGroupDTOList; }
            set
            {
                _searchUnitGroupDTOList = value;
                RaisePropertyChanged("SearchUnitGroupDTOList");
            }
        }

        /// <summary>
        /// 项目列表Dto
        /// </summary>

        public virtual List<PEItemCodeDTO> ProjectCodeDtos
        {
            get { return _projectCodeDtos; }
            set
            {
                _projectCodeDtos = value;
                RaisePropertyChanged("ProjectCodeDtos");
            }
        }
        /// <summary>
        /// 科室集合
        /// </summary>

        public virtual List<UnitDeptCodeDTO> UnitDeptCodeList
        {
            get { return _unitDeptCodeDTOList; }
            set
            {
                _unitDeptCodeDTOList = value;
                RaisePropertyChanged("UnitDeptCodeList");
            }
        }


        /// <summary>
        /// 组合项目详情
        /// </summary>

        public virtual List<PEItemGroupRelaDTO> CombinationDetails
        {
            get { return _combinationDetails; }
            set
            {
                _combinationDetails = value;
                RaisePropertyChanged("CombinationDetails");
            }
        }

        /// <summary>
        /// 目前HIS新型冠状病毒核酸检测对照表
        /// </summary>
        public virtual List<HISContrastDTO> HISContrast
        {
            get { return _hISContrast; }
            set
            {
                _hISContrast = value;
                RaisePropertyChanged("HISContrast");
            }
        }
        /// <summary>
        /// 复查集合
        /// </summary>
        public virtual List<MedicalRecordDetailDTO> DataRecordDetails
        {
            get { return _dataRecordDetails; }
            set
            {
                _dataRecordDetails = value;
                RaisePropertyChanged("DataRecordDetails");
            }
        }
        /// <summary>
        /// 用Dto测
        /// </summary>

        public RegisterInfoDTO RegisterInfoRecordDto
        {
            // SelectPEType replaces this with a mapped copy instead of editing it in place, so
            // assigning it here is what refreshes the bound registration fields.
            get { return _registerInfoRecordDto; }
            set
            {
                _registerInfoRecordDto = value;
                RaisePropertyChanged("RegisterInfoRecordDto");
            }
        }
        /// <summary>
        /// 性别筛选
        /// </summary>

        public virtual bool SexSelected
        {
            get
            {
                return _sex;
            }
            set
            {
                _sex = value;
                RaisePropertyChanged("SexSelected");
                if (SexSelected)
                {
                    // Builds a new collection instead of filtering in place, so the view gets one
                    // replacement notification. A plan is kept when its PackageType string equals
                    // the chosen sex's enum string, or equals "3" or "0", which pass for either
                    // sex; the result is ordered by DisplayOrder. Example: with SexSelected true,
                    // a plan of the women's type is dropped while a plan of type "3" stays.
                    MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>((MedicalPlanDtolist.Where(q => q.PackageType == ExtensionsConvert.EnumValueToString(SexEnum.Men)
                                                                                                                        || q.PackageType == 3.ToString()
                                                                                                                        || q.PackageType == 0.ToString())).OrderBy(q => q.DisplayOrder).ToList());
                    // Any plan still checked is unchecked, so a choice made under the other sex
                    // does not carry over. ToList snapshots the matches before the loop changes
                    // IsChecked.
                    foreach (var v in MedicalPlanDtos.Where(q => q.IsChecked).ToList())
                    {
                        v.IsChecked = false;
                    }
                }
                else
                {
                    // Mirror of the branch above with the women's enum value, so plans of types
                    // "3" and "0" appear under both sexes.
                    MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>((MedicalPlanDtolist.Where(q => q.PackageType == ExtensionsConvert.EnumValueToString(SexEnum.Women)
                                                                                                                        || q.PackageType == 3.ToString()
                                                                                                                        || q.PackageType == 0.ToString())).OrderBy(q => q.DisplayOrder).ToList());
                    foreach (var v in MedicalPlanDtos.Where(q => q.IsChecked).ToList())
                    {
                        v.IsChecked = false;
                    }

                }
            }
        }

        /// <summary>
        ///职业病
        /// </summary>

        public virtual bool IsOccupationalDiseases
        {
            get
            {
                return _isOccupationalDiseases;
            }
            set
            {
                _isOccupationalDiseases = value;
               // Occupational mode shows the unit number and the information panel, hides the
               // PE-type selector and the IsVisibility area, and lets the package column size to
               // its content.
               if(value)
                {
                    UnitNumberVisibility = Visibility.Visible;
                    PETypeVisibility = Visibility.Collapsed;
                    IsVisibility = Visibility.Collapsed;
                    PackageWidth = "auto";
                    IsVisibilityInformation = Visibility.Visible;
                    // Both modes start from an empty selection, and SearchSelectedItems("") then
                    // reruns the selected-items search with no filter text against the new
                    // collection.
                    SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                    SearchSelectedItems("");
                }
                else
                {
                    // Leaving occupational mode collapses the unit number only for the individual
                    // type (PEType true). For the group type it stays visible, which matches what
                    // SelectPEType sets for each type.
                    if(PEType)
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

                // The notification is raised only after every dependent visibility, width and
                // selection has been updated.
                RaisePropertyChanged("IsOccupationalDiseases");
            }
        }
        /// <summary>
        /// 检查类别
        /// </summary>

        public virtual ObservableCollection<MedicalPlanTypeDTO> MedicalPlanDtolist
        {
            // Full plan list that SexSelected filters from. SexSelected only reads it, so each sex
            // change filters from the complete list again.
            get { return _medicalPlanDtolist; }
            set
            {
                _medicalPlanDtolist = value;
                RaisePropertyChanged("MedicalPlanDtolist");
            }
        }
        /// <summary>
        /// 检查类型List副本
        /// </summary>

        public virtual ObservableCollection<PEItemCodeDTO> ProjectCodeKeepList
        {
            get { return _projectCodeListKeep; }
            set
            {
                _projectCodeListKeep = value;
                RaisePropertyChanged("ProjectCodeKeepList");
            }
        }

        /// <summary>
        /// 组合项目List
        /// </summary>
        public virtual ObservableCollection<PEItemCodeDTO> CombinationList
        {
            get { return _combinationCodeList; }
            set
            {
                _combinationCodeList = value;
                RaisePropertyChanged("CombinationList");
            }
        }
        /// <summary>
        /// 组合项目副本List
        /// </summary>

        public virtual ObservableCollection<PEItemCodeDTO> CombinationKeepList
        {
            get { return _combinationCodeKeepList; }
            set
            {
                _combinationCodeKeepList = value;
                RaisePropertyChanged("CombinationKeepList");
            }
        }


        /// <summary>
        /// 选择项目
        /// </summary>
        public virtual ObservableCollection<PEItemCodeDTO> SelectedItemsKeep
        {
            get { return _selectedItemsKeep; }
            set
            {
                _selectedItemsKeep = value;
                RaisePropertyChanged("SelectedItemsKeep");
            }
        }
        /// <summary>
        /// 选择项目
        /// </summary>
        public virtual ObservableCollection<PEItemCodeDTO> SelectedItems
        {
            // IsOccupationalDiseases replaces this with a new empty collection on every mode
            // change.
            get { return _selectedItems; }
            set
            {
                _selectedItems = value;
                RaisePropertyChanged("SelectedItems");
            }
        }

        /// <summary>
        /// 体检类别
        /// </summary>
        public virtual ObservableCollection<MedicalPlanTypeDTO> MedicalPlanDtos
        {
            // Rebuilt from MedicalPlanDtolist by SexSelected and reordered with all checks cleared
            // by SelectPEType; both replace the whole collection through this setter.
            get { return _medicalPlanDtos; }
            set
            {
                _medicalPlanDtos = value;
                RaisePropertyChanged("MedicalPlanDtos");
            }
        }

        /// <summary>
        /// 危险因素
        /// </summary>
        public virtual string RiskFactorsText
        {
            get { return _RiskFactorsText; }
            set
            {
                _RiskFactorsText = value;
                RaisePropertyChanged("RiskFactorsText");
            }
        }
        /// <summary>
        /// 是否可编辑
        /// </summary>

        public virtual bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// 体检项目最大名称
        /// </summary>
        public int ListWidth
        {
            get { return _listWidth; }
            set
            {
                _listWidth = value;
                RaisePropertyChanged("ListWidth");
            }
        }

        /// <summary>
        /// 列表展示按钮
        /// </summary>
        public int DisplayListButtonWidth
        {
            get { return _displayListButtonWidth; }
            set
            {
                _displayListButtonWidth = value;
                RaisePropertyChanged("DisplayListButtonWidth");
            }
        }

        /// <summary>
        /// 设置单位是否可编辑
        /// </summary>
        public virtual bool IsUnitEnabled
        {
            // SelectPEType turns this off for the individual type and on for the group type.
            get { return _isUnitEnabled; }
            set
            {
                _isUnitEnabled = value;
                RaisePropertyChanged("IsUnitEnabled");
            }
        }

        /// <summary>
        /// 打印LIS条码
        /// </summary>
        public virtual bool IsLisBarcode
        {
            get { return _isLisBarcode; }
            set
            {
                _isLisBarcode = value;
                RaisePropertyChanged("IsLisBarcode");
                // Each toggle is written to the config file at once under the key PrintLisBarcode,
                // so the choice survives a restart. The bool is stored as its text, "True" or
                // "False".
                SavaConfig("PrintLisBarcode", IsLisBarcode.ToString());
            }
        }
        /// <summary>
        /// 打印指引单
        /// </summary>
        public virtual bool IsGuidanceSheet
        {
            get { return _isGuidanceSheet; }
            set
            {
                _isGuidanceSheet = value;
                RaisePropertyChanged("IsGuidanceSheet");
                // Persisted immediately under the key PrintGuidanceSheet, in the same way as
                // IsLisBarcode.
                SavaConfig("PrintGuidanceSheet", IsGuidanceSheet.ToString());
            }
        }
        /// <summary>
        /// 默认套餐
        /// </summary>
        public virtual bool IsDefaultPackage
        {
            get { return _isDefaultPackage; }
            set
            {
                _isDefaultPackage = value;
                RaisePropertyChanged("IsDefaultPackage");
                // Persisted immediately under the key IsDefaultPackage as "True" or "False".
                SavaConfig("IsDefaultPackage", value.ToString());
            }
        }
        /// <summary>
        /// 登记列表筛选(正在筛选项目)
        /// </summary>
        public bool IsRegistrationListFiltering
        {
            get { return _isRegistrationListFiltering; }
            set
            {
                _isRegistrationListFiltering = value;
                RaisePropertyChanged("IsRegistrationListFiltering");
                // Persisted immediately under the key IsRegistrationListFiltering.
                SavaConfig("IsRegistrationListFiltering", value.ToString());
            }
        }
        /// <summary>
        /// 登记列表筛选(正在筛选项目)
        /// </summary>
        public string RegistrationListFiltering
        {
            get { return _registrationListFiltering; }
            set
            {
                _registrationListFiltering = value;
                RaisePropertyChanged("RegistrationListFiltering");
                // Persisted immediately under the key RegistrationListFiltering; the string is
                // stored as given.
                SavaConfig("RegistrationListFiltering", value.ToString());
            }
        }
        /// <summary>
        /// 登记列表筛选(未筛选项目)
        /// </summary>
        public bool IsRegistrationListNotFiltering
        {
            get { return _isRegistrationListNotFiltering; }
            set
            {
                _isRegistrationListNotFiltering = value;
                RaisePropertyChanged("IsRegistrationListNotFiltering");
                // Persisted immediately under the key IsRegistrationListNotFiltering.
                SavaConfig("IsRegistrationListNotFiltering", value.ToString());
            }
        }
        /// <summary>
        /// 登记列表筛选(未筛选项目)
        /// </summary>
        public string RegistrationListNotFiltering
        {
            get { return _registrationListNotFiltering; }
            set
            {
                _registrationListNotFiltering = value;
                RaisePropertyChanged("RegistrationListNotFiltering");
                // Persisted immediately under the key RegistrationListNotFiltering; the string is
                // stored as given.
                SavaConfig("RegistrationListNotFiltering", value.ToString());
            }
        }
        /// <summary>
        /// 保存配置文件（单项配置）
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        private void SavaConfig(string key, string value)
        {
            // Opens the configuration that belongs to the client assembly file in the startup
            // folder. OpenExeConfiguration with a path reads that path plus ".config", so the
            // settings go to the file next to this DLL, not the host executable's config.
            string exeFile = "VELRINIX.PEIS.PEClient.dll";
            Configuration config = ConfigurationManager.OpenExeConfiguration(System.Windows.Forms.Application.StartupPath + "\\" + exeFile);
            // Updates the key if it already exists and adds it otherwise, so the first save of a
            // new option creates its entry.
            if (config.AppSettings.Settings[key] != null)
            {
                config.AppSettings.Settings[key].Value = value;
            }
            else
            {
                config.AppSettings.Settings.Add(key, value);
            }
            // Modified mode writes only the changed settings back to the file.
            config.Save(System.Configuration.ConfigurationSaveMode.Modified);
            // Refreshing the section makes later reads through ConfigurationManager.AppSettings
            // return the saved value instead of the cached one.
            ConfigurationManager.RefreshSection("appSettings");
        }
        /// <summary>
        /// PE体检类型（false团体，true个人）
        /// </summary>

        public virtual bool PEType
        {
            get { return _pEType; }
            set
            {
                _pEType = value;
                // SelectPEType runs before the notification, so handlers of PEType already see the
                // visibility, unit and plan changes it makes.
                SelectPEType(value);
                RaisePropertyChanged("PEType");
            }
        }

        /// <summary>
        /// 搜索器体检类型（false团体，true个人）
        /// </summary>
        public virtual bool SearchPEType
        {
            get { return _searchPEType; }
            set
            {
                _searchPEType = value;
                RaisePropertyChanged("SearchPEType");
            }
        }

        /// <summary>
        /// PE体检类型展示
        /// </summary>

        public virtual Visibility PETypeVisibility
        {
            // Set by IsOccupationalDiseases: collapsed in occupational mode and visible otherwise.
            get { return _pETypeVisibility; }
            set
            {
                _pETypeVisibility = value;
                RaisePropertyChanged("PETypeVisibility");
            }
        }

        /// <summary>
        /// 选择体检类型
        /// </summary>
        /// <param name="value"></param>
        private void SelectPEType(bool value)
        {
            // True is the individual type. Both branches show the package area at width "1*", lock
            // the unit, hide the unit number, and give RegisterInfoRecordDto a mapped copy whose
            // UnitNumber is "99999".
            if (value)
            {
                // True both when MedicalRegisterDto is null and when it has no GroupNumber. The
                // else branch is therefore reached only with a non-null MedicalRegisterDto, which
                // is why it writes to the copy without a check.
                if (RegisterInfoRecordDto.MedicalRegisterDto?.GroupNumber == null)
                {
                    IsVisibility = Visibility.Visible;
                    PackageWidth = "1*";
                    IsUnitEnabled = false;
                    UnitNumberVisibility = Visibility.Collapsed;
                    // Works on a mapped copy and assigns it back at the end, so the setter raises
                    // RegisterInfoRecordDto and bound fields refresh from the new object.
                    RegisterInfoDTO registerInfoDTO = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                    if (registerInfoDTO.MedicalRegisterDto != null)
                        registerInfoDTO.MedicalRegisterDto.UnitNumber = "99999";
                    UnitGroupList = new List<UnitGroupDTO>();
                    RegisterInfoRecordDto = registerInfoDTO;
                }
                else
                {

                    IsVisibility = Visibility.Visible;
                    PackageWidth = "1*";
                    IsUnitEnabled = false;
                    UnitNumberVisibility = Visibility.Collapsed;
                    RegisterInfoDTO registerInfoDTO = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                    registerInfoDTO.MedicalRegisterDto.UnitNumber = "99999";
                    // Clears the group number as well, so the individual record no longer points
                    // at a unit group.
                    registerInfoDTO.MedicalRegisterDto.GroupNumber = null;
                    UnitGroupList = new List<UnitGroupDTO>();
                    // Reloads the unit list with empty search text right after emptying it. The
                    // copy is assigned back only after this call returns.
                    GetAllUnitGroupDetails(""); //同时获取单位列表

                    RegisterInfoRecordDto = registerInfoDTO;
                }

                return;
            }

            // Group type whose record has no plan type: only the unit controls are switched on,
            // and the plan choice and plan list are left as they are.
            if (!value && RegisterInfoRecordDto.MedicalPlanTypeDto == null)   //没有体检类别的单位订单
            {
                IsVisibility = Visibility.Collapsed;
                PackageWidth = "auto";
                IsUnitEnabled = true;
                UnitNumberVisibility = Visibility.Visible;

                return;
            }
            IsVisibility = Visibility.Collapsed;
            PackageWidth = "auto";
            IsUnitEnabled = true;
            UnitNumberVisibility = Visibility.Visible;
            // Hands ChoiceMedicalPlan an empty plan before the visible plans are unchecked.
            ChoiceMedicalPlan(new MedicalPlanTypeDTO());

            // Maps the visible plans to a new list, unchecks each one, and replaces
            // MedicalPlanDtos with that list ordered by DisplayOrder, so no plan stays checked
            // after switching to the group type.
            List<MedicalPlanTypeDTO> PlanType = MedicalPlanDtos.MapToList<MedicalPlanTypeDTO>();
            foreach (var item in PlanType)
            {
                item.IsChecked = false;
            }

            MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(PlanType.OrderBy(q => q.DisplayOrder));
        }

        /// <summary>
        /// 区分左右
        /// </summary>

        public virtual Visibility IsVisibility
        {
            // Collapsed for the group type and in occupational mode, visible for the individual
            // type. Each setter that changes it also sets PackageWidth to "auto" or "1*" to match.
            get { return _isVisibility; }
            set
            {
                _isVisibility = value;
                RaisePropertyChanged("IsVisibility");
            }
        }
        /// <summary>
        /// 区分左右
        /// </summary>

        public virtual Visibility UnitNumberVisibility
        {
            // Visible for the group type and in occupational mode. It is collapsed for the
            // individual type by SelectPEType, and by IsOccupationalDiseases when leaving that
            // mode with PEType true.
            get { return _unitNumberVisibility; }
            set
            {
                _unitNumberVisibility = value;
                RaisePropertyChanged("UnitNumberVisibility");
            }
        }

        public virtual Visibility IsVisibilityInformation
        {
            get { return _isVisibilityInformation; }
            set
            {
                _isVisibilityInformation = value;
                RaisePropertyChanged("IsVisibilityInformation");
            }
        }

        /// <summary>
        /// 是否复检
        /// </summary>

        public virtual bool IsRecheck
        {
            get { return _isRecheck; }
            set
            {
                _isRecheck = value;
                // Recheck runs only when the option is turned on. Turning it off only stores the
                // value and notifies.
                if (value)
                {
                    Recheck();
                }
                RaisePropertyChanged("IsRecheck");
            }
        }


        /// <summary>
        /// 登记信息单选独立搜索
        /// </summary>

        public virtual bool IsHitTestVisible
        {
            get { return _isHitTestVisible; }
            set
            {
                _isHitTestVisible = value;
                RaisePropertyChanged("IsHitTestVisible");
            }
        }
        /// <summary>
        /// 复查人 
        /// </summary>
        private void Recheck()
        {
        }
        /// <summary>
        /// 单位名称
        /// </summary>

        public virtual string ProfessionName
        {
            get { return _professionName; }
            set
            {
                _professionName = value;
                RaisePropertyChanged("ProfessionName");
            }
        }
        /// <summary>
        /// 危害因素
        /// </summary>

        public virtual string RiskFactorsName
        {
            get { return _riskFactorsName; }
            set
            {
                _riskFactorsName = value;
                RaisePropertyChanged("RiskFactorsName");
            }
        }

        /// <summary>
        /// 危害因素其他
        /// </summary>

        public virtual string RiskFactorsOtherName
        {
            get { return _riskFactorsOtherName; }
            set
            {
                _riskFactorsOtherName = value;
                RaisePropertyChanged("RiskFactorsOtherName");
            }
        }
        /// <summary>
        /// 是否可编辑
        /// </summary>

        public virtual bool IsEnabledOtherName
        {
            get { return _isEnabledOtherName; }
            set
            {
                _isEnabledOtherName = value;
                RaisePropertyChanged("IsEnabledOtherName");
            }
        }

        /// <summary>
        /// 危害因素其他
        /// </summary>

        public virtual Visibility IsVisibilityOtherName
        {
            get { return _isVisibilityOtherName; }
            set
            {
                _isVisibilityOtherName = value;
                RaisePropertyChanged("IsVisibilityOtherName");
            }
        }
        /// <summary>
        /// 搜索RegisterInfoDTO
        /// </summary>

        public virtual RegisterInfoDTO RegisterInfoSearchDto
        {
            get { return _registerInfoSearchDto; }
            set
            {
                _registerInfoSearchDto = value;
                RaisePropertyChanged("RegisterInfoSearchDto");
            }
        }

        /// <summary>
        /// 代码字典
        /// </summary>

        public virtual List<PECodeDictDTO> CodeDictList
        {
            get { return _codeDictList; }
            set
            {
                _codeDictList = value;
                RaisePropertyChanged("CodeDictList");
            }
        }
        /// <summary>
        /// 职业集合
        /// </summary>
        public ObservableCollection<PECodeDictDTO> OccupationList
        {
            get { return _occupationList; }
            set
            {
                _occupationList = value;
                RaisePropertyChanged("OccupationList");
            }
        }
        /// <summary>
        /// 职业子类集合
        /// </summary>
        public ObservableCollection<PECodeDictDTO> OccupationalSubclassList
        {
            get { return _occupationalSubclassList; }
            set
            {
                _occupationalSubclassList = value;
                RaisePropertyChanged("OccupationalSubclassList");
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
                RaisePropertyChanged("WorkTypeList");
            }
        }
        /// <summary>
        /// 工种过滤
        /// </summary>
        public virtual string FilterWorkType
        {
            get { return _filterWorkType; }
            set
            {
                _filterWorkType = value;
                // FilterWorkTypeList gets the new text before the notification is raised.
                FilterWorkTypeList(value);
                RaisePropertyChanged("FilterWorkType");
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
                RaisePropertyChanged("CertificatesTypeList");
            }
        }
        /// <summary>
        /// 婚姻状态
        /// </summary>

        public virtual List<PECodeDictDTO> MaritalStatusList
        {
            get { return _maritalStatusList; }
            set
            {
                _maritalStatusList = value;
                RaisePropertyChanged("MaritalStatusList");
            }
        }
        /// <summary>
        /// 就业状态
        /// </summary>

        public virtual List<PECodeDictDTO> JobStateList
        {
            get { return _jobStateList; }
            set
            {
                _jobStateList = value;
                RaisePropertyChanged("JobStateList");
            }
        }
        /// <summary>
        /// 登记信息
        /// </summary>
        public List<HREmployeeDTO> RegistrantList
        {
            get { return _registrantList; }
            set
            {
                _registrantList = value;
                RaisePropertyChanged("RegistrantList");
            }
        }
        /// <summary>
        /// 危害因素
        /// </summary>
        public virtual CodeDictTreeModel RiskFactorsList
        {
            get { return _riskFactorsList; }
            set
            {
                _riskFactorsList = value;
                RaisePropertyChanged("RiskFactorsList");
            }
        }

        /// <summary>
        /// 体检报告类型
        /// </summary>

        public virtual ObservableCollection<RegisterInfoSearchDTO> RegisterInfoSearchList
        {
            get { return _registerInfoSearchList; }
            set
            {
                _registerInfoSearchList = value;
                RaisePropertyChanged("RegisterInfoSearchList");
            }
        }

        /// <summary>
        /// PE编号
        /// </summary>
        public virtual string PECode
        {
            get { return _peCode; }
            set
            {
                _peCode = value;
                RaisePropertyChanged("PECode");
            }
        }

        //已完成总检提示
        private void bfc()
        {
            // Warns that the person on the current archive has finished the final check, and that
            // the final-check doctor must cancel it before items can be changed. It reads
            // MedicalArchiveDto.Name, so RegisterInfoRecordDto and its archive must be set.
            NotificationExtensions.WarningNotificationWindow("提示", RegisterInfoRecordDto.MedicalArchiveDto.Name + "已经完成总检了,需要取消总检才能修改项目,需要修改请联系总检医生取消总检");
        }
    }
}
