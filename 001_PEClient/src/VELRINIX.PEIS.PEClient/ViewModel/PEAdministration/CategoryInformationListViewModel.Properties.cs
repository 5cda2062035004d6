/*
 * Exposes the bindable state of a WPF view model built on MVVM Light's ViewModelBase, for
 * registering examinees and choosing their packages and items. Most setters store a field and
 * raise a change notification. SexSelected rebuilds the visible package and item lists from their
 * full source lists. IsOccupationalDiseases and PEType switch layout visibility and reset the
 * selection or the unit on the registration record. IsRecheck and Birthday rewrite that record.
 * Several settings are written to an appSettings file through SavaConfig on every assignment. The
 * side-effect setters expect RegisterInfoRecordDto, and for SexSelected the source lists, to be
 * loaded first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using GalaSoft.MvvmLight;
using VELRINIX.Infrastructure.Common;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.Infrastructure.Common.Common;
using System.Windows;
using VELRINIX.Infrastructure.Common.AutoMapper;
using System.Configuration;
using VELRINIX.PEIS.DTO.BookingSystem;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.SystemConfig;
using VELRINIX.PEIS.WebFramework;
using VELRINIX.PEIS.WebFramework.Enums;
using VELRINIX.PEIS.PEClient.ViewModel.Report;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.PEClient.Model.Dict;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class CategoryInformationListViewModel : ViewModelBase
    {
        /// <summary>
        /// True narrows the lists to the male enum value and false to the female one; the two
        /// branches repeat the same steps, so a change to one usually has to be mirrored in the
        /// other.
        /// </summary>
        public virtual bool SexSelected
        {
            get { return _sex; }
            set
            {
                // The branch test below reads SexSelected, so the field is written and the change
                // raised before any filtering.
                _sex = value;
                RaisePropertyChanged("SexSelected");
                //切换体检类型的时候重新查体检套餐
                if (SexSelected)
                {
                    // "99999" is the unit number SelectPEType writes when PEType is switched on;
                    // for any other number the unit's groups are reloaded. A null
                    // RegisterInfoRecordDto or MedicalRegisterDto throws here.
                    if (RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber != "99999")
                    {
                        GetAllUnitGroup(RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber);
                    }
                    {
                        //再根据性质分类筛选
                        MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(
                            MedicalPlanDtolist.Where(q => q.PackageType == ExtensionsConvert.EnumValueToString(SexEnum.Male)
                            || q.PackageType == "3" || q.PackageType == "0").OrderBy(q => q.DisplayOrder).ToList());

                        // The braced block above is not tied to the if, so the package list is
                        // rebuilt on every change. It keeps packages tagged with the male enum
                        // string, "3" or "0", sorted by DisplayOrder. For example, tags male,
                        // female, "3", "0" with orders 4, 1, 2, 3 give "3", "0", male. ToList
                        // takes a snapshot of the ticked entries before they are changed. They are
                        // the same objects held in MedicalPlanDtolist, so the tick is cleared
                        // there too.
                        foreach (var q in MedicalPlanDtos.Where(q => q.IsChecked).ToList())
                        {
                            q.IsChecked = false;
                        }
                    }
                    // Keeps each item whose Sex is anything but the female value (male, other
                    // codes or null) and whose Sign is "0". An item with Sex female and Sign "0"
                    // is dropped, one with Sex null and Sign "0" is kept, and one with Sex male
                    // and Sign "1" is dropped.
                    CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationKeepList.Where(q => q.Sex != ExtensionsConvert.EnumValueToString(SexEnum.Female) && q.Sign == "0"));
                }
                else
                {
                    // This branch mirrors the male branch and has the same rule for the "99999"
                    // unit.
                    if (RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber != "99999")
                    {
                        GetAllUnitGroup(RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber);
                    }
                    {
                        //再根据性质分类筛选
                        MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(
                            MedicalPlanDtolist.Where(q => q.PackageType == ExtensionsConvert.EnumValueToString(SexEnum.Female)
                            || q.PackageType == "3" || q.PackageType == "0").OrderBy(q => q.DisplayOrder).ToList());

                        // As in the other branch, the package list is rebuilt whatever the unit
                        // number. Packages tagged with the female enum string, "3" or "0" are
                        // kept, and any ticked ones are unticked.
                        foreach (var q in MedicalPlanDtos.Where(q => q.IsChecked).ToList())
                        {
                            q.IsChecked = false;
                        }
                    }
                    // Drops items tagged with the male value and keeps only those whose Sign is
                    // "0".
                    CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationKeepList.Where(q => q.Sex != ExtensionsConvert.EnumValueToString(SexEnum.Male) && q.Sign == "0"));
                }
            }
        }

        /// <summary>
        /// Switching this mode changes which parts of the form show. It also starts a fresh item
        /// selection, so nothing picked in one mode carries into the other.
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
                // In occupational mode the unit number is shown, the PE-type controls and guide
                // are hidden, and the information panel appears. "auto" and "1*" are WPF
                // grid-length strings for the package column.
                if (value == true)
                {
                    UnitNumberVisibility = Visibility.Visible;
                    PETypeVisibility = Visibility.Collapsed;
                    IsVisibility = Visibility.Collapsed;
                    PackageWidth = "auto";
                    IsVisibilityInformation = Visibility.Visible;
                    SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                    // SearchSelectedItems is called with an empty string after the new empty
                    // SelectedItems is in place. Both branches end this way.
                    SearchSelectedItems("");
                }
                else
                {
                    // On leaving occupational mode, the unit number is hidden only while PEType is
                    // on. Otherwise it keeps whatever visibility it already had.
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
                // The change is raised only after all dependent properties are updated, so
                // listeners see the finished layout.
                RaisePropertyChanged("IsOccupationalDiseases");
            }
        }
        /// <summary>
        /// Full package list that SexSelected filters into MedicalPlanDtos. Replacing it does not
        /// refresh MedicalPlanDtos until SexSelected is set again. Setting SexSelected while this
        /// is null throws ArgumentNullException from Where.
        /// </summary>
        public virtual ObservableCollection<MedicalPlanTypeDTO> MedicalPlanDtolist
        {
            get
            {
                return _medicalPlanDtolist;
            }
            set
            {
                _medicalPlanDtolist = value;
                RaisePropertyChanged("MedicalPlanDtolist");
            }
        }
        public virtual ObservableCollection<PEItemCodeDTO> ProjectCodeKeepList
        {
            get
            {
                return _projectCodeListKeep;
            }
            set
            {
                _projectCodeListKeep = value;
                RaisePropertyChanged("ProjectCodeKeepList");
            }
        }
        public virtual ObservableCollection<PEItemCodeDTO> CombinationList
        {
            get
            {
                return _combinationCodeList;
            }
            set
            {
                _combinationCodeList = value;
                RaisePropertyChanged("CombinationList");
            }
        }
        /// <summary>
        /// Source list that SexSelected filters into CombinationList. It must be non-null before
        /// SexSelected is set, and replacing it alone leaves CombinationList unchanged.
        /// </summary>
        public virtual ObservableCollection<PEItemCodeDTO> CombinationKeepList
        {
            get
            {
                return _combinationCodeKeepList;
            }
            set
            {
                _combinationCodeKeepList = value;
                RaisePropertyChanged("CombinationKeepList");
            }
        }
        public virtual ObservableCollection<PEItemCodeDTO> SelectedItemsKeep
        {
            get
            {
                return _selectedItemsKeep;
            }
            set
            {
                _selectedItemsKeep = value;
                RaisePropertyChanged("SelectedItemsKeep");
            }
        }
        /// <summary>
        /// IsOccupationalDiseases replaces this with a new empty collection. Handlers attached to
        /// the old instance's CollectionChanged stop seeing changes.
        /// </summary>
        public virtual ObservableCollection<PEItemCodeDTO> SelectedItems
        {
            get
            {
                return _selectedItems;
            }
            set
            {
                _selectedItems = value;
                RaisePropertyChanged("SelectedItems");
            }
        }
        /// <summary>
        /// 体检分类
        /// </summary>
        public virtual ObservableCollection<MedicalPlanTypeDTO> MedicalPlanDtos
        {
            get
            {
                return _medicalPlanDtos;
            }
            // SexSelected and SelectPEType assign whole new collections here rather than editing
            // in place, so bindings receive a new collection.
            set
            {
                _medicalPlanDtos = value;
                RaisePropertyChanged("MedicalPlanDtos");
            }
        }
        public virtual string RiskFactorsText
        {
            get { return _RiskFactorsText; }
            set { _RiskFactorsText = value; RaisePropertyChanged("RiskFactorsText"); }
        }
        /// <summary>
        /// 体检项目显示隐藏
        /// </summary>
        public virtual bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }
        /// <summary>
        /// 预约列表宽度
        /// </summary>
        public int ListWidth
        {
            get
            {
                return _listWidth;
            }

            set
            {
                _listWidth = value;
                RaisePropertyChanged("ListWidth");
            }
        }
        /// <summary>
        /// 预约高度
        /// </summary>
        public int MakeAnAppointmentHeight
        {
            get
            {
                return _makeAnAppointmentHeight;
            }

            set
            {
                _makeAnAppointmentHeight = value;
                RaisePropertyChanged("MakeAnAppointmentHeight");
            }
        }

        #region 搜索登记类型

        public ObservableCollection<PECodeDictDTO> RegisterTypeDtos
        {
            get
            {
                return _registerTypeDtos;
            }
            set
            {
                _registerTypeDtos = value;
                RaisePropertyChanged("RegisterTypeDtos");
            }
        }
        /// <summary>
        /// 连续登记操作按钮长度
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
                RaisePropertyChanged("DisplayListButtonWidth");
            }
        }
        #endregion

        public virtual bool IsUnitEnabled
        {
            get
            {
                return _isUnitEnabled;
            }
            set
            {
                _isUnitEnabled = value;
                RaisePropertyChanged("IsUnitEnabled");
            }
        }

        #region  配置导出预检单条码
        /// <summary>
        /// 打印LIS条码
        /// </summary>
        public virtual bool IsLisBarcode
        {
            get
            {
                return _isLisBarcode;
            }
            // Every assignment, even one that repeats the current value, writes the key
            // "PrintLisBarcode" to the configuration file. The value is bool.ToString(), either
            // "True" or "False". This happens after the change is raised.
            set
            {
                _isLisBarcode = value;
                RaisePropertyChanged("IsLisBarcode");
                SavaConfig("PrintLisBarcode", this.IsLisBarcode.ToString());
            }
        }

        /// <summary>
        /// 是否打印体检指引单
        /// </summary>
        public virtual bool IsGuidanceSheet
        {
            get
            {
                return _isGuidanceSheet;
            }
            // Saved under "PrintGuidanceSheet", a key that differs from the property name, on
            // every assignment.
            set
            {
                _isGuidanceSheet = value;
                RaisePropertyChanged("IsGuidanceSheet");
                SavaConfig("PrintGuidanceSheet", this.IsGuidanceSheet.ToString());
            }
        }


        /// <summary>
        /// 是否默认该单位的“在职”“自由人”体检套餐
        /// </summary>
        public virtual bool IsDefaultPackage
        {
            get
            {
                return _isDefaultPackage;
            }
            // Saved under a key equal to the property name each time it is assigned.
            set
            {
                _isDefaultPackage = value;
                RaisePropertyChanged("IsDefaultPackage");
                SavaConfig("IsDefaultPackage", value.ToString());
            }
        }

        public bool IsRegistrationListFiltering
        {
            get
            {
                return _isRegistrationListFiltering;
            }
            // Saved on every assignment as "True" or "False" under its own name.
            set
            {
                _isRegistrationListFiltering = value;
                RaisePropertyChanged("IsRegistrationListFiltering");
                SavaConfig("IsRegistrationListFiltering", value.ToString());
            }
        }

        public string RegistrationListFiltering
        {
            get
            {
                return _registrationListFiltering;
            }
            // A null value throws NullReferenceException at value.ToString() after the field is
            // set and the change is raised, so nothing is saved.
            set
            {
                _registrationListFiltering = value;
                RaisePropertyChanged("RegistrationListFiltering");
                SavaConfig("RegistrationListFiltering", value.ToString());
            }
        }

        public bool IsRegistrationListNotFiltering
        {
            get
            {
                return _isRegistrationListNotFiltering;
            }
            // Saved on every assignment, like the other switches in this group.
            set
            {
                _isRegistrationListNotFiltering = value;
                RaisePropertyChanged("IsRegistrationListNotFiltering");
                SavaConfig("IsRegistrationListNotFiltering", value.ToString());
            }
        }
        public string RegistrationListNotFiltering
        {
            get
            {
                return _registrationListNotFiltering;
            }
            // As with RegistrationListFiltering, null throws before SavaConfig runs.
            set
            {
                _registrationListNotFiltering = value;
                RaisePropertyChanged("RegistrationListNotFiltering");
                SavaConfig("RegistrationListNotFiltering", value.ToString());
            }
        }
        #endregion

        //保存到配置文件 存储体检预检单要导出的条码
        private void SavaConfig(string key, string value)
        {
            //获取使用的配置文件名称
            string path = "VELRINIX.PEIS.PEClient.dll";
            //根据配置文件的位置，打开配置文件
            var config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Windows.Forms.Application.StartupPath + "\\" + path);
            // OpenExeConfiguration is given the path of the client dll in the startup folder and
            // loads that file's ".config" companion. An existing key is overwritten, and a missing
            // key is added, so the first save of a setting creates its entry.
            if (config.AppSettings.Settings[key] != null)
            {
                //设置要更改的属性
                config.AppSettings.Settings[key].Value = value;
            }
            else
            {
                config.AppSettings.Settings.Add(key, value);
            }
            // ConfigurationSaveMode.Modified writes only changed settings. RefreshSection makes
            // appSettings be reread from disk on its next access. An exception from Save reaches
            // the calling setter after its field and notification are already updated.
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }


        /// <summary>
        /// 是否体检人排队
        /// </summary>
        public virtual bool PEType
        {
            get
            {
                return _pEType;
            }
            // SelectPEType runs before the change is raised, and IsOccupationalDiseases reads this
            // value when it is turned off.
            set
            {
                _pEType = value;
                SelectPEType(value);
                RaisePropertyChanged("PEType");
            }
        }

        /// <summary>
        /// Unlike PEType, this only stores the value and raises the change.
        /// </summary>
        public virtual bool SearchPEType
        {
            get
            {
                return _searchPEType;
            }
            set
            {
                _searchPEType = value;
                RaisePropertyChanged("SearchPEType");
            }
        }

        public virtual Visibility PETypeVisibility
        {
            get { return _pETypeVisibility; }
            set { _pETypeVisibility = value; RaisePropertyChanged("PETypeVisibility"); }
        }

        /// <summary>
        /// 选择排队
        /// </summary>
        /// <param name="value"></param>
        private void SelectPEType(bool value)
        {
            // Both true branches apply the same layout: guide visible, package column "1*", unit
            // disabled and hidden. They set the unit number to "99999" and empty UnitGroupList.
            // The edits go to the object MapTo returns, which is assigned back last, so
            // RegisterInfoRecordDto is replaced as a whole.
            if (value)
            {
                // The ?. makes a missing MedicalRegisterDto count the same as having no group
                // number.
                if (RegisterInfoRecordDto.MedicalRegisterDto?.GroupNumber == null)
                {
                    IsVisibility = Visibility.Visible;
                    PackageWidth = "1*";
                    IsUnitEnabled = false;
                    UnitNumberVisibility = Visibility.Collapsed;
                    var dto = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                    dto.MedicalRegisterDto.UnitNumber = "99999";
                    UnitGroupList = new List<Core.Entities.TJ.Unit.UnitGroupDTO>();
                    RegisterInfoRecordDto = dto;
                }
                else
                {
                    // When a group number is present, it is also set to null.
                    // GetAllUnitGroupDetails("") runs before the new record is assigned, so it
                    // still sees the old RegisterInfoRecordDto.
                    IsVisibility = Visibility.Visible;
                    PackageWidth = "1*";
                    IsUnitEnabled = false;
                    UnitNumberVisibility = Visibility.Collapsed;
                    var dto = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                    dto.MedicalRegisterDto.UnitNumber = "99999";
                    dto.MedicalRegisterDto.GroupNumber = null;
                    UnitGroupList = new List<Core.Entities.TJ.Unit.UnitGroupDTO>();
                    GetAllUnitGroupDetails("");
                    RegisterInfoRecordDto = dto;
                }
            }

            // This test and the one above are exclusive. The false path re-enables and shows the
            // unit number and collapses the guide.
            if (value == false)
            {
                // With no package chosen on the record, only the layout changes.
                if (RegisterInfoRecordDto.MedicalPlanTypeDto == null)
                {
                    IsVisibility = Visibility.Collapsed;
                    PackageWidth = "auto";
                    IsUnitEnabled = true;
                    UnitNumberVisibility = Visibility.Visible;
                }
                else
                {
                    IsVisibility = Visibility.Collapsed;
                    PackageWidth = "auto";
                    IsUnitEnabled = true;
                    UnitNumberVisibility = Visibility.Visible;
                    // With a package chosen, ChoiceMedicalPlan is handed a fresh empty
                    // MedicalPlanTypeDTO. The packages returned by MapToList are then unticked and
                    // reassigned sorted by DisplayOrder. A null MedicalPlanDtos here would fail in
                    // MapToList or the loop.
                    ChoiceMedicalPlan(new MedicalPlanTypeDTO());
                    var mm = MedicalPlanDtos.MapToList<MedicalPlanTypeDTO>();
                    foreach (var item in mm)
                    {
                        item.IsChecked = false;
                    }
                    MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(mm.OrderBy(q => q.DisplayOrder));

                }
            }
        }

        /// <summary>
        /// 体检引导是否可见性
        /// </summary>
        public virtual Visibility IsVisibility
        {
            // Written by IsOccupationalDiseases and SelectPEType, which collapse or show it
            // together with the package column width.
            get
            {
                return _isVisibility;
            }
            set
            {
                _isVisibility = value;
                RaisePropertyChanged("IsVisibility");
            }
        }

        public virtual Visibility UnitNumberVisibility
        {
            get
            {
                return _unitNumberVisibility;
            }
            // Both IsOccupationalDiseases and SelectPEType write this, and the later of the two
            // decides what shows.
            set
            {
                _unitNumberVisibility = value;
                RaisePropertyChanged("UnitNumberVisibility");
            }
        }

        /// <summary>
        /// 弹窗是否可见性
        /// </summary>
        public virtual Visibility IsVisibilityInformation
        {
            get
            {
                return _isVisibilityInformation;
            }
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
            get
            {
                return _isRecheck;
            }
            // Recheck reads IsRecheck, so the field is set before Recheck runs, and the change is
            // raised after the record is updated.
            set
            {
                _isRecheck = value;
                Recheck();
                RaisePropertyChanged("IsRecheck");
            }
        }

        public virtual bool IsHitTestVisible
        {
            get
            {
                return _isHitTestVisible;
            }
            set
            {
                _isHitTestVisible = value;
                RaisePropertyChanged("IsHitTestVisible");
            }
        }

        /// <summary>
        /// 清除复检号
        /// </summary>
        private void Recheck()
        {
            // Turning recheck on only shows the recheck-code field. Turning it off hides the field
            // and clears RecheckPECode. The cleared object is passed through MapTo a second time,
            // and that result becomes RegisterInfoRecordDto.
            if (IsRecheck)
            {
                RecheckPECodeVisibility = Visibility.Visible;
            }
            else
            {
                RecheckPECodeVisibility = Visibility.Collapsed;
                var dto = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                dto.RecheckPECode = null;
                RegisterInfoRecordDto = dto.MapTo<RegisterInfoDTO>();
            }
        }

        /// <summary>
        /// 复检号是否可见性
        /// </summary>
        public Visibility RecheckPECodeVisibility
        {
            get
            {
                return _recheckPECodeVisibility;
            }
            set
            {
                _recheckPECodeVisibility = value;
                RaisePropertyChanged("RecheckPECodeVisibility");
            }
        }

        public virtual string ProfessionName
        {
            get { return _professionName; }
            set { _professionName = value; RaisePropertyChanged("ProfessionName"); }
        }
        public virtual string RiskFactorsName
        {
            get { return _riskFactorsName; }
            set { _riskFactorsName = value; RaisePropertyChanged("RiskFactorsName"); }
        }
        public virtual string RiskFactorsOtherName
        {
            get { return _riskFactorsOtherName; }
            set { _riskFactorsOtherName = value; RaisePropertyChanged("RiskFactorsOtherName"); }
        }
        /// <summary>
        /// 其他行业名称是否可用
        /// </summary>
        public virtual bool IsEnabledOtherName
        {
            get { return _isEnabledOtherName; }
            set { _isEnabledOtherName = value; RaisePropertyChanged("IsEnabledOtherName"); }
        }
        public virtual Visibility IsVisibilityOtherName
        {
            get { return _isVisibilityOtherName; }
            set { _isVisibilityOtherName = value; RaisePropertyChanged("IsVisibilityOtherName"); }
        }

        public virtual RegisterInfoDTO RegisterInfoSearchDto
        {
            get
            {
                return _registerInfoSearchDto;
            }
            set
            {
                _registerInfoSearchDto = value;
                RaisePropertyChanged("RegisterInfoSearchDto");
            }
        }
        /// <summary>
        /// 预约信息搜索
        /// </summary>
        public virtual MedicalAppointmentSearchDTO MedicalAppointmentSearchDto
        {
            get
            {
                return _medicalAppointmentSearchDto;
            }
            set
            {
                _medicalAppointmentSearchDto = value;
                RaisePropertyChanged("MedicalAppointmentSearchDto");
            }
        }
        /// <summary>
        /// 今日预约列表
        /// </summary>
        public virtual ObservableCollection<MedicalAppointmentDTO> MedicalAppointmentList
        {
            get
            {
                return _medicalAppointmentList;
            }
            set
            {
                _medicalAppointmentList = value;
                RaisePropertyChanged("MedicalAppointmentList");
            }
        }
        /// <summary>
        /// 今日预约详细
        /// </summary>
        public virtual MedicalAppointmentDTO MedicalAppointmentDto
        {
            get
            {
                return _medicalAppointmentDto;
            }
            set
            {
                _medicalAppointmentDto = value;
                RaisePropertyChanged("MedicalAppointmentDto");
            }
        }

        #region 字典属性
        /// <summary>
        /// 字典类型
        /// </summary>
        public virtual List<PECodeDictDTO> CodeDictList
        {
            get
            {
                return _codeDictList;
            }
            // List<T> raises no notifications, so only replacing the whole list updates bindings;
            // the same holds for the other List-typed properties here.
            set
            {
                _codeDictList = value;
                RaisePropertyChanged("CodeDictList");
            }
        }
        /// <summary>
        /// 接害工种
        /// </summary>
        public ObservableCollection<PECodeDictDTO> OccupationList
        {
            get
            {
                return _occupationList;
            }
            set
            {
                _occupationList = value;
                RaisePropertyChanged("OccupationList");
            }
        }
        /// <summary>
        /// 接害工种
        /// </summary>
        public ObservableCollection<PECodeDictDTO> OccupationalSubclassList
        {
            get
            {
                return _occupationalSubclassList;
            }
            set
            {
                _occupationalSubclassList = value;
                RaisePropertyChanged("OccupationalSubclassList");
            }
        }
        /// <summary>
        /// 接害工种是否可见	
        /// </summary>
        public Visibility OccupationalVisibility
        {
            get
            {
                return _occupationalVisibility;
            }
            set
            {
                _occupationalVisibility = value;
                RaisePropertyChanged("OccupationalVisibility");
            }
        }

        /// <summary>
        /// 工种
        /// </summary>
        public virtual ObservableCollection<PECodeDictDTO> WorkTypeList
        {
            get
            {
                return _workTypeList;
            }
            set
            {
                _workTypeList = value;
                RaisePropertyChanged("WorkTypeList");
            }
        }

        public virtual string FilterWorkType
        {
            get { return _filterWorkType; }
            // FilterWorkTypeList receives the new text before the change is raised, so it can
            // refilter WorkTypeList on each keystroke-bound update.
            set { _filterWorkType = value; FilterWorkTypeList(value); RaisePropertyChanged("FilterWorkType"); }
        }

        /// <summary>
        /// 证件类型
        /// </summary>
        public virtual List<PECodeDictDTO> CertificatesTypeList
        {
            get
            {
                return _certificatesTypeList;
            }
            set
            {
                _certificatesTypeList = value;
                RaisePropertyChanged("CertificatesTypeList");
            }
        }

        /// <summary>
        /// 密级
        /// </summary>
        public ObservableCollection<PECodeDictDTO> SecrecyLevelList
        {
            get
            {
                return _secrecyLevelList;
            }
            set
            {
                _secrecyLevelList = value;
                RaisePropertyChanged("SecrecyLevelList");
            }
        }
        /// <summary>
        /// 婚姻状况
        /// </summary>
        public virtual List<PECodeDictDTO> MaritalStatusList
        {
            get
            {
                return _maritalStatusList;
            }
            set
            {
                _maritalStatusList = value;
                RaisePropertyChanged("MaritalStatusList");
            }
        }
        /// <summary>
        /// 工种状态
        /// </summary>
        public virtual List<PECodeDictDTO> JobStateList
        {
            get
            {
                return _jobStateList;
            }
            set
            {
                _jobStateList = value;
                RaisePropertyChanged("JobStateList");
            }
        }
        /// <summary>
        /// 用户
        /// </summary>
        public List<HREmployeeDTO> RegistrantList
        {
            get
            {
                return _registrantList;
            }
            set
            {
                _registrantList = value;
                RaisePropertyChanged("RegistrantList");
            }
        }

        /// <summary>
        /// 风险因素
        /// </summary>
        public virtual CodeDictTreeModel RiskFactorsList
        {
            get
            {
                return _riskFactorsList;
            }
            set
            {
                _riskFactorsList = value;
                RaisePropertyChanged("RiskFactorsList");
            }
        }
        #endregion

        #region 登记查询
        /// <summary>
        /// 登记信息,根据体检编码查询
        /// </summary>
        public virtual ObservableCollection<RegisterInfoSearchDTO> RegisterInfoSearchList
        {
            get
            {
                return _registerInfoSearchList;
            }
            set
            {
                _registerInfoSearchList = value;
                RaisePropertyChanged("RegisterInfoSearchList");
            }
        }
        /// <summary>
        /// 体检编码
        /// </summary>
        public virtual string PECode
        {
            get
            {
                return _peCode;

            }
            set
            {
                _peCode = value;
                RaisePropertyChanged("PECode");
            }
        }
        /// <summary>
        /// 出生年月
        /// </summary>
        public DateTime Birthday
        {
            get
            {
                return _birthday;
            }
            // The age is recomputed by AgeEntry.GetAge from the new Birthday, which the getter
            // already returns. It is written into the MedicalRegisterDto of a MapTo result, which
            // replaces RegisterInfoRecordDto before Birthday's own change is raised. A null
            // MedicalRegisterDto throws.
            set
            {
                _birthday = value;
                RegisterInfoDTO dto = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                dto.MedicalRegisterDto.Age = AgeEntry.GetAge(Birthday);
                RegisterInfoRecordDto = dto;
                RaisePropertyChanged("Birthday");
            }
        }
        /// <summary>
        /// 保存信息获取焦点是否可见 禁止获得焦点
        /// </summary>
        public Visibility SaveInformationVisibility
        {
            get
            {
                return _saveInformationVisibility;

            }
            set
            {
                _saveInformationVisibility = value;
                RaisePropertyChanged("SaveInformationVisibility");
            }
        }
        /// <summary>
        /// 类型
        /// </summary>
        public ObservableCollection<PECodeDictDTO> PETypeSearchList
        {
            get
            {
                return _peTypeSearchList;
            }
            set
            {
                _peTypeSearchList = value;
                RaisePropertyChanged("PETypeSearchList");
            }
        }
        /// <summary>
        /// 类型ID
        /// </summary>
        public string PETypeSearch
        {
            get
            {
                return _peTypeSearch;
            }
            // Holds the chosen key from PETypeSearchList. Setting it only raises the change and
            // runs no search.
            set
            {
                _peTypeSearch = value;
                RaisePropertyChanged("PETypeSearch");
            }
        }

        #endregion

        #region 配置
        /// <summary>
        /// 所有服务的配置
        /// </summary>
        public List<ServiceConfigDTO> ServiceConfigs
        {
            get
            {
                return _serviceConfigs;
            }
            // Replacing the list raises the change, but adding or removing configs in place does
            // not.
            set
            {
                _serviceConfigs = value;
                RaisePropertyChanged("ServiceConfigs");
            }
        }
        #endregion

        #region 病人信息
        /// <summary>
        /// 病人基本信息
        /// </summary>
        public Model.HIS.SickBasicInfo SickBasicInfoDto
        {
            get
            {
                return _sickBasicInfoDto;
            }
            // Setting this only stores the object and notifies; nothing else here reads it.
            set
            {
                _sickBasicInfoDto = value;
                RaisePropertyChanged("SickBasicInfoDto");
            }
        }

        #endregion

    }
}
