/*
 * Backs a screen that searches patient registrations within a date window and shows the
 * examination items of one chosen registration. On construction the search filter starts at
 * today's midnight and ends at tomorrow's midnight, and the first search is started at once.
 * Picking a row runs Detailed, which loads that registration's record and builds the selected-item
 * lists from one of three sources: the unit group, the medical plan, or items the patient chose.
 * SelectedItemsKeep holds the full selected list and SelectedItems is its filtered view.
 * CombinationList is the item catalogue, with the items the patient chose marked and moved to the
 * top.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using DevExpress.Data.Async.Helpers;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.WebFramework.Enums;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    /// <summary>
    /// Each collection property is replaced as a whole rather than edited in place. A single
    /// PropertyChanged then refreshes the bound view.
    /// </summary>
    public class AbandonedRegistrationViewModel : ViewModelBase
    {
        private readonly PatientRegisterClientServices _patientRegisterClientServices;
        private readonly UnitGroupDetailsClientServices _unitGroupDetailsClientServices;
        private readonly MedicalPlanClientServices _medicalPlanClientServices;


        private RelayCommand<KeyEventArgs> _enterSelectCommand;
        private RelayCommand<string> _searchSelectedItemsCmd;

        /// <summary>
        /// Result rows of the registration search. The search command fills it and batch actions
        /// read it back through IsChecked.
        /// </summary>
        private ObservableCollection<RegisterInfoSearchDTO> _registerInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>();

        /// <summary>
        /// Filter object sent to the registration search. Its start and end times are set in the
        /// constructor.
        /// </summary>
        private RegisterInfoDTO _registerInfoSearchDto = new RegisterInfoDTO();

        /// <summary>
        /// Filtered view of the selected items that the item grid shows. SearchSelectedItemsCmd
        /// rebuilds it from _selectedItemsKeep.
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _selectedItems = new ObservableCollection<PEItemCodeDTO>();
        private ObservableCollection<PEItemCodeDTO> _projectCodeListKeep = new ObservableCollection<PEItemCodeDTO>();
        /// <summary>
        /// Unfiltered list of selected items, used both as the source for filtering and to skip
        /// duplicate item numbers while loading.
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _selectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();
        private ObservableCollection<PEItemCodeDTO> _combinationCodeList = new ObservableCollection<PEItemCodeDTO>();
        private RegisterInfoDTO _registerInfoRecordDto = new RegisterInfoDTO();
        /// <summary>
        /// Starts as an empty string, not null, because Detailed treats "" as no registration
        /// picked.
        /// </summary>
        private string _peCode = "";
        private string _searchSelectedItems;
        public AbandonedRegistrationViewModel(PatientRegisterClientServices patientRegisterClientServices,
            UnitGroupDetailsClientServices unitGroupDetailsClientServices,
            MedicalPlanClientServices medicalPlanClientServices)
        {
            _patientRegisterClientServices = patientRegisterClientServices;
            _unitGroupDetailsClientServices = unitGroupDetailsClientServices;
            _medicalPlanClientServices = medicalPlanClientServices;

            RegisterInfoSearchDto = new RegisterInfoDTO()
            {
                MedicalArchiveDto = new MedicalArchiveDTO(),
                MedicalRegisterDto = new MedicalRegisterDTO()
            };
            // Example: when the view model is created at 14:30 on day D, the start becomes D
            // 00:00:00 and the end becomes D+1 00:00:00, which covers the whole current day.
            if (RegisterInfoSearchDto.StartDateTime == default)
            {
                RegisterInfoSearchDto.StartDateTime = DateTime.Now.ToString("yyyy-MM-dd 00:00:00").ToDateTime();
            }
            if (RegisterInfoSearchDto.EndDateTime == default)
            {
                RegisterInfoSearchDto.EndDateTime = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd 00:00:00").ToDateTime();
            }
            // The first search starts without being awaited. The constructor returns before
            // RegisterInfoSearchList is filled.
            InitAsync();
        }

        private void InitAsync()
        {
           
            GetAllRegisterInfo();
        }

        //获取所有登记的详细信息
        public async Task GetAllRegisterInfo()
        {

            // Sends the current filter values in RegisterInfoSearchDto, so any edits the user made
            // to the filter apply to this query.
            List<RegisterInfoSearchDTO> registerInfoList = await _patientRegisterClientServices.GetRegisterInfoSearchsDto(RegisterInfoSearchDto);

            RegisterInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>(registerInfoList);
          
        }
        #region  命令
        public RelayCommand<KeyEventArgs> EnterSelectCommand
        {
            get
            {
                return _enterSelectCommand ?? (_enterSelectCommand = new RelayCommand<KeyEventArgs>(ExecuteEnterPasswordCommandAsync));
            }
        }
        /// <summary>
        /// Bound to a key event. Only Enter starts a new search and every other key is ignored.
        /// </summary>
        private async void ExecuteEnterPasswordCommandAsync(KeyEventArgs parameter)
        {
            if (parameter.Key == Key.Enter)
            {
                await GetAllRegisterInfo();
            }
        }
        public RelayCommand<string> SearchSelectedItemsCmd
        {
            get
            {
                // The parameter is the search text. A null or empty text restores every kept item.
                // Otherwise the match is a case-sensitive substring test on EntryName, so "abc"
                // matches "xabcx" but not "ABC".
                return _searchSelectedItemsCmd ?? (_searchSelectedItemsCmd = new RelayCommand<string>(SelectedItemsName =>
                {
                    // Always filters the complete SelectedItemsKeep, so removing text from the
                    // search box brings earlier matches back.
                    SelectedItems = new ObservableCollection<PEItemCodeDTO>(SelectedItemsKeep
                        .Where(q => string.IsNullOrEmpty(SelectedItemsName) || q.EntryName.Contains(SelectedItemsName)).ToList());
                }));

            }
        }

        /// <summary>
        ///详细信息
        /// </summary>
        public RelayCommand<RegisterInfoSearchDTO> DetailedCmd
        {
            get
            {
                return new Lazy<RelayCommand<RegisterInfoSearchDTO>>(() =>
                    new RelayCommand<RegisterInfoSearchDTO>(Detailed)).Value;
            }
        }
        /// <summary>
        ///详细信息
        /// </summary>
        /// <param name="registerInfoDto"></param>
        private  void Detailed(RegisterInfoSearchDTO registerInfoDto)
        {
       
            // A non-null argument is a clicked row, and its PECode becomes the current one. A null
            // argument reloads the current PECode, or clears the form when no code has been chosen
            // yet.
            if (registerInfoDto != null)
            {
                PECode = registerInfoDto.PECode;
                // The returned task is not awaited. The record and item lists appear when the
                // service calls complete.
                InitOccupationalDiseaseSearchDtoAsync(registerInfoDto.PECode);
            }
            else
            {
                if (PECode != "") 
                {
                    InitOccupationalDiseaseSearchDtoAsync(PECode);
                }
                else
                {
                    RegisterInfoRecordDto = new RegisterInfoDTO()
                    {
                        MedicalArchiveDto = new MedicalArchiveDTO(),
                        MedicalRegisterDto = new MedicalRegisterDTO()
                    };
                    RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType = "01";
                    // Assigning the property to itself raises PropertyChanged for
                    // RegisterInfoRecordDto again, after CertificatesType has been set on the new
                    // instance.
                    RegisterInfoRecordDto = RegisterInfoRecordDto;

                    SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                 
                }
            }
        }

        /// <summary>
        /// Rebuilds every item list for one examination code. SelectedItems and SelectedItemsKeep
        /// are cleared before any items are added. Items are keyed by ItemNumber, and an item
        /// number already present in SelectedItemsKeep is never added twice. As a result, the first
        /// source in processing order decides the item's ProjectType.
        /// </summary>
        public async Task InitOccupationalDiseaseSearchDtoAsync(string peCode)
        {
            if (peCode != null)
            {
                SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                RegisterInfoRecordDto = await _patientRegisterClientServices.GetRegisterInfoRecordDto(peCode);

                SelectedItemsKeep=new ObservableCollection<PEItemCodeDTO>();

                // The catalogue is loaded again for each registration, and CombinationList is
                // replaced before the check-type branches run.
                CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());

                // An occupational-disease examination always takes its items from the
                // registration's unit group. It does not check GroupNumber first and does not look
                // at plans or chosen items.
                if (RegisterInfoRecordDto.MedicalRegisterDto.CheckType == CheckTypeEnum.OccupationalDisease.EnumValueToString())
                {
                    //职业病 查询分组相关信息
                    List<UnitGroupDetailsDTO> unitGroupDetailsList =await _unitGroupDetailsClientServices.GetAllUnitGroupDetails(RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber);
                    foreach (UnitGroupDetailsDTO unitItem in unitGroupDetailsList)
                    {
                        // PEItems is trimmed because ItemNumber is compared by exact equality. A
                        // stored value such as "A01 " would otherwise match nothing.
                        var peItems = unitItem.PEItems.Trim();
                        if (SelectedItemsKeep.Where(q => q.ItemNumber == peItems).Count() == 0)
                        {
                            // The catalogue object itself is added, so setting ProjectType here
                            // also changes the same object inside CombinationList.
                            PEItemCodeDTO peitemCode = CombinationList.FirstOrDefault(q => q.ItemNumber == peItems);
                            if (peitemCode != null)
                            {
                                peitemCode.ProjectType = "分组";
                                SelectedItems.Add(peitemCode);
                                SelectedItemsKeep.Add(peitemCode);
                            }
                        }
                    }
                }
                else if (RegisterInfoRecordDto.MedicalRegisterDto.CheckType != CheckTypeEnum.OccupationalDisease.EnumValueToString())
                {
                    // A separate catalogue copy is kept here. The plan and chosen-item steps look
                    // items up in it and mark them.
                    ProjectCodeKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());

                    // When a group number is present, the group's items are used. Without one, the
                    // registration falls back to its medical plan and to the items chosen one by
                    // one.
                    if (RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber != null)
                    {
                        //选择的分组
                        List<UnitGroupDetailsDTO> unitGroupDetailsList =await _unitGroupDetailsClientServices.GetAllUnitGroupDetails(RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber);
                        foreach (UnitGroupDetailsDTO unitItem in unitGroupDetailsList)
                        {
                            var peItems = unitItem.PEItems.Trim();
                            if (SelectedItemsKeep.Where(q => q.ItemNumber == peItems).Count() == 0)
                            {
                                PEItemCodeDTO peitemCode = CombinationList.FirstOrDefault(q => q.ItemNumber == peItems);
                                if (peitemCode != null)
                                {
                                    peitemCode.ProjectType = "分组";
                                    SelectedItems.Add(peitemCode);
                                    SelectedItemsKeep.Add(peitemCode);
                                }
                            }
                        }
                    }
                    else
                    {
                        //选择的套餐
                        foreach (var medicalPlan in _medicalPlanClientServices.GetProductByMedicalPlanCode(
                            RegisterInfoRecordDto.MedicalPlanTypeDto?.MedicalPlanCode))
                        {
                            if (SelectedItemsKeep.Where(q => q.ItemNumber == medicalPlan?.ItemCode).Count() == 0)
                            {
                                var planItem = ProjectCodeKeepList.FirstOrDefault(q => q.ItemNumber == medicalPlan?.ItemCode);
                                if (planItem != null)
                                {
                                    planItem.ProjectType = "套餐";
                                    SelectedItems.Add(planItem);
                                    SelectedItemsKeep.Add(planItem);
                                }
                            }
                        }
                        // A new collection over the same item objects. IsChecked set through it is
                        // therefore also visible through ProjectCodeKeepList.
                        var projectCodeListKeeps =
                            new ObservableCollection<PEItemCodeDTO>(ProjectCodeKeepList);
                        //选择的项目
                        foreach (var SelectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes ?? Enumerable.Empty<PEItemCodeDTO>())
                        {
                            if (SelectedItemsKeep
                                    .Where(q => q.ItemNumber == SelectedProjectCode.ItemNumber).Count() == 0)
                            {
                                var peItemCodeDto = projectCodeListKeeps.Where(q =>
                                        q.ItemNumber == SelectedProjectCode.ItemNumber);
                                var fistOrDefault = peItemCodeDto.FirstOrDefault();
                                // Marks the chosen item in the catalogue copy so that the
                                // reordering below can move it to the top.
                                if (fistOrDefault != null)
                                    fistOrDefault.IsChecked = true;

                                var combinationItem = CombinationList
                                    .FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber);
                                if (combinationItem != null)
                                    combinationItem.IsChecked = true;
                                // Unlike group and plan items, the object added here is the
                                // registration's own DTO, not the catalogue entry.
                                SelectedProjectCode.ProjectType = "自选";
                                SelectedItems.Add(SelectedProjectCode);
                                SelectedItemsKeep.Add(SelectedProjectCode);
                            }
                        }

                        // Sorts by the text "True" or "False". Descending order puts checked items
                        // first, and the sort is stable, so each group keeps its catalogue order.
                        // Example: [X unchecked, Y checked, Z checked] becomes [Y, Z, X].
                        CombinationList = new ObservableCollection<PEItemCodeDTO>(
                            projectCodeListKeeps.OrderByDescending(q => q.IsChecked.ToString()));
                    }

                    // Runs in both the group and plan branches. In the group case it is the only
                    // step that marks chosen items in CombinationList. In the plan case the items
                    // are already marked.
                    if (RegisterInfoRecordDto.SelectedProjectCodes != null)
                    {
                        //选择的项目
                        foreach (var selectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes)
                        {
                            var combinationItem = CombinationList
                                .FirstOrDefault(q => q.ItemNumber == selectedProjectCode.ItemNumber);
                            if (combinationItem != null)
                                combinationItem.IsChecked = true;
                        }
                    }
                }
            }
            else
            {

                // The nested initializers set members on the MedicalArchiveDto and
                // MedicalRegisterDto objects that the new RegisterInfoDTO already holds. They do
                // not create new objects.
                RegisterInfoRecordDto = new RegisterInfoDTO()
                {
                    MedicalArchiveDto = { Birthday = DateTime.Now },
                    MedicalRegisterDto = { RegisterDate = DateTime.Now },
                };

            }
        }

        /// <summary>
        /// 通过输入名称搜索项目
        /// </summary>
        /// <param name="searchName">项目名称可以为空</param>
        /// <returns></returns>
        public async Task SearchProjectCode(string searchName)
        {
            // An empty search text reloads the whole catalogue. Any other text keeps entries whose
            // EntryName contains it, with case-sensitive matching. Both paths replace
            // CombinationList with newly loaded data.
            if (searchName.Length > 0)
            {
                CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices
                    .GetAllCombinationListDto().Where(q => q.EntryName.Contains(searchName)).ToList());
            }
            else
            {
                CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices
                    .GetAllCombinationListDto().ToList());
            }
            
        }

        /// <summary>
        ///批量补减
        /// </summary>
        public RelayCommand BatchBeductionCmd
        {
            get
            {
                return new Lazy<RelayCommand>(() => new RelayCommand(BatchBeduction)).Value;
            }
        }
        private void BatchBeduction()
        {
          // Gathers the registrations ticked in the search grid and the catalogue items ticked in
          // ProjectCodeKeepList.
          List<RegisterInfoSearchDTO> registerInfoList=RegisterInfoSearchList.Where(q => q.IsChecked == true).ToList();

            List<PEItemCodeDTO> projectCodeList = ProjectCodeKeepList.Where(q => q.IsChecked).ToList();
        }

        #endregion

        #region 数据绑定
        public virtual ObservableCollection<RegisterInfoSearchDTO> RegisterInfoSearchList
        {
            get => _registerInfoSearchList;
            set
            {
                _registerInfoSearchList = value;
                RaisePropertyChanged("RegisterInfoSearchList");
            }
        }

        public virtual RegisterInfoDTO RegisterInfoSearchDto
        {
            get => _registerInfoSearchDto;
            set { _registerInfoSearchDto = value; RaisePropertyChanged("RegisterInfoSearchDto"); }
        }

        

        /// <summary>
        /// 已选择的项目 包括自选的项目
        /// </summary>
        public virtual ObservableCollection<PEItemCodeDTO> SelectedItems
        {
            get { return _selectedItems; }
            set { _selectedItems = value; RaisePropertyChanged("SelectedItems"); }
        }
        /// <summary>
        /// 全部组合项目（留作初始化做页面数据显示 备份）
        /// </summary>
        public virtual ObservableCollection<PEItemCodeDTO> ProjectCodeKeepList
        {
            get { return _projectCodeListKeep; }
            set { _projectCodeListKeep = value; RaisePropertyChanged("ProjectCodeKeepList"); }
        }
        /// <summary>
        ///存放已经有的项目
        /// </summary>
        public virtual ObservableCollection<PEItemCodeDTO> SelectedItemsKeep
        {
            get { return _selectedItemsKeep; }
            set { _selectedItemsKeep = value; RaisePropertyChanged("SelectedItemsKeep"); }
        }

       /// <summary>
       ///项目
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
        /// 详情
        /// </summary>
        public virtual RegisterInfoDTO RegisterInfoRecordDto
        {
            get => _registerInfoRecordDto;
            set
            {
                _registerInfoRecordDto = value;
                RaisePropertyChanged("RegisterInfoRecordDto");
            }
        }

        /// <summary>
        /// 体检编号
        /// </summary>
        public virtual string PECode
        {
            get => _peCode;
            set
            {
                _peCode = value;
               RaisePropertyChanged("PECode");
            }
        }
        /// <summary>
        /// 搜索
        /// </summary>
        public virtual string SearchSelectedItemsList
        {
            get => _searchSelectedItems;
            set
            {
                // Each change of the search text filters CombinationList right away. The call is
                // not awaited, so the setter returns before the filtering runs.
                _searchSelectedItems = value;
                RaisePropertyChanged("SearchSelectedItemsList");
                SearchProjectCode(_searchSelectedItems);
            }
        }

        #endregion
    }
}
