/*
 * Drives a WPF screen for maintaining combination items by department. Picking a department lists
 * its combinations and prepares a new draft with a generated item number. Picking a combination
 * loads it with its linked member items ticked. Saving writes the item, its member links and its
 * HIS mapping through client services. Shared state lives in bindable properties:
 * DepartmentCodeDto is the selected department, ProjectCodeDto is the item being edited,
 * CombinationList is the list of combinations, and ProjectCodeDtoListKeep is the full candidate
 * list that ProjectCodeDtoList is filtered from. Commands that rebuild lists filter by
 * DepartmentCodeDto.DeptCode, so they rely on a department having been selected first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE.Dict;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.View.Dict;

namespace VELRINIX.PEIS.PEClient.ViewModel.Dict
{
    public class ItemMaintainViewModel : ViewModelBase
    {
        private readonly DepartmentCodeClientServices _departmentCodeClientServices;

        private readonly MedicalPlanClientServices _medicalPlanClientServices;

        private readonly PECodeDictClientServices _codeDictClientServices;

        /// <summary>
        /// Reads and replaces the relation rows that link a combination's ItemNumber (stored as
        /// CombinationNumber) to each member item's ItemNumber (stored as ProjectNumber).
        /// </summary>
        private readonly PEItemGroupRelaClientServices _combinationDetailedClientServices;

        private readonly LISContrastClientServices _lISContrastClientServices;

        /// <summary>
        /// Loads and saves the HIS mapping for an item number, which holds the charge item code and
        /// executing department, and is exposed through HISContrast.
        /// </summary>
        private readonly HISContrastClientServices _hISContrastClientServices;
        
        /// <summary>
        /// Room and department lookups fill BasicRoomList and BasicDeptList. Save uses both lists
        /// for its required-field checks and to copy names by Id.
        /// </summary>
        private readonly BasicRoomClientServices _basicRoomClientServices;
        
        private readonly BasicDeptClientServices _basicDeptClientServices;
        
        /// <summary>
        /// Each command property's getter builds a fresh DelegateCommand and stores it in one of
        /// these fields, so each field only holds the most recently created instance.
        /// </summary>
        private DelegateCommand<DepartmentCodeDTO> _detailedDeptCmd;
        private DelegateCommand _selectHisCombinationCmd;
        private DelegateCommand<PEItemCodeDTO> _detailedCombinationCmd;
        private DelegateCommand _addCombinationCmd;
        private DelegateCommand<PECodeDictDTO> _getProjectCodeDtoList;
        private DelegateCommand _saveCombinationCmd;
        private DelegateCommand _delCombinationCmd;
        private DelegateCommand<PEItemCodeDTO> _choiceProjectCodeCmd;
        private DelegateCommand _displayOrHideCombinationCmd;
        
        public ItemMaintainViewModel(
            DepartmentCodeClientServices departmentCodeClientServices,
            MedicalPlanClientServices medicalPlanClientServices,
            PEItemGroupRelaClientServices combinationDetailedClientServices,
            PECodeDictClientServices codeDictClientServices,
            LISContrastClientServices lISContrastClientServices,
            HISContrastClientServices hISContrastClientServices,
            BasicRoomClientServices basicRoomClientServices,
            BasicDeptClientServices basicDeptClientServices)
        {
            _departmentCodeClientServices = departmentCodeClientServices;
            _medicalPlanClientServices = medicalPlanClientServices;

            _combinationDetailedClientServices = combinationDetailedClientServices;
            _codeDictClientServices = codeDictClientServices;
            _lISContrastClientServices = lISContrastClientServices;
            _hISContrastClientServices = hISContrastClientServices;
            _basicRoomClientServices = basicRoomClientServices;
            _basicDeptClientServices = basicDeptClientServices;
            // Init is async void and is not awaited, so the constructor returns before the lookup
            // lists are loaded. Until then those collections keep their initial values, which is
            // null for the ones declared without an initializer.
            Init();
        }

        /// <summary>
        /// Loads every lookup the screen needs, in sequence, each await finishing before the next
        /// call starts.
        /// </summary>
        private async void Init()
        {
            // Starts with the Sign filter on, so GetCombinationList keeps only Sign "0" entries
            // until the toggle command flips it.
            DisplayOrHideCombination = false;
            var basicRoomDtos = await _basicRoomClientServices.GetBasicRoomDtos();
            BasicRoomList=new ObservableCollection<BasicRoomDTO>(basicRoomDtos);
            var basicDeptDtos = await _basicDeptClientServices.GetBasicDeptDtos();
            BasicDeptList=new ObservableCollection<BasicDeptDTO>(basicDeptDtos);

            // Departments are fetched by two separate calls, one for the searchable
            // DepartmentCodeList and one for the option list, both ordered by their numeric Sort
            // value. Only the option list has its DeptCode trimmed below.
            var codeDictDtoList = await _departmentCodeClientServices.GetAllDepartmentCode();
            DepartmentCodeList = new ObservableCollection<DepartmentCodeDTO>(
                codeDictDtoList.OrderBy(q=>q.Sort.ToInt()));
            
            codeDictDtoList = await _departmentCodeClientServices.GetAllDepartmentCode();
            DepartmentCodeOptionList = new ObservableCollection<DepartmentCodeDTO>(
                codeDictDtoList.OrderBy(q=>q.Sort.ToInt()));

            // Trimmed so option values compare equal to the trimmed DepartmentCode that
            // AddCombination and DetailedCombinationCmd store on items.
            foreach (var t in DepartmentCodeOptionList)
            {
                t.DeptCode = t.DeptCode.Trim();
            }

            // CodeDictList must be loaded before the three lookups below, because each of them
            // searches it.
            CodeDictList = await _codeDictClientServices.GetAllCodeDicts();
            SexList = GetPECodeDictDtoByPidPinyin("XB");
            CombinationType = GetPECodeDictDtoByPidPinyin("ZHLX");
            // A missing dictionary group makes the lookup return null, so an empty list is
            // substituted here. SexList and CombinationType take the result as it is.
            DeptTypeList=new ObservableCollection<PECodeDictDTO>(GetPECodeDictDtoByPidPinyin("KSLX") ?? new List<PECodeDictDTO>());
        }

        /// <summary>
        /// 根据拼音码查询数据字典
        /// </summary>
        public List<PECodeDictDTO> GetPECodeDictDtoByPidPinyin(string pinyin)
        {
            try
            {
                // The dictionary has two levels: a root entry has ParentId 0, and its children
                // point at the root's Id. For example, a root {Id 5, PinyinCode "XB", ParentId 0}
                // makes this return every entry with ParentId 5. If no root matches, the method
                // returns null.
                var codeDict = CodeDictList.FirstOrDefault(q => q.PinyinCode == pinyin && q.ParentId == 0);
                return codeDict == null ? null : (CodeDictList.Where(q=>q.ParentId==codeDict.Id).ToList());
            }
            catch (Exception)
            {
                // Any exception, such as one thrown when CodeDictList is null, yields an empty
                // list instead of null.
                return new List<PECodeDictDTO>();
            }
        }

        /// <summary>
        /// Selecting a department runs in a fixed order. AddCombination reads DepartmentCodeDto and
        /// derives the next item number from CombinationList, so both must already hold the new
        /// department's data before it runs.
        /// </summary>
        public DelegateCommand<DepartmentCodeDTO> DetailedDeptCmd
        {
            get
            {
                return _detailedDeptCmd = new DelegateCommand<DepartmentCodeDTO>
                (
                    async departmentCodeDto =>
                    {
                        DepartmentCodeDto = departmentCodeDto;
                        GetCombinationList();
                        // GetCombinationList loads the combinations of every department, so the
                        // list is narrowed here. The ?. operator makes items with no
                        // DepartmentCode simply not match.
                        CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList.Where(q => q.DepartmentCode?.Trim() == departmentCodeDto.DeptCode.Trim()).ToList());
                        AddCombination();
                        // AddCombination has already narrowed the single items to this department.
                        // This pass plus the Keep assignment leaves both candidate properties
                        // pointing at the same collection.
                        ProjectCodeDtoList = new ObservableCollection<PEItemCodeDTO>(ProjectCodeDtoList.Where(q => q.DepartmentCode?.Trim() == departmentCodeDto.DeptCode.Trim()).ToList());
                        ProjectCodeDtoListKeep = ProjectCodeDtoList;
                        // These assignments run their setters. Setting ProjectCodeSelect to null
                        // copies Keep back into ProjectCodeDtoList, and setting ItemListSelect to
                        // null reloads the department's combinations.
                        EntryName = null;
                        PinyinAbbreviation = null;
                        ProjectCodeSelect = null;
                        ItemListSelect = null;
                    }
                );
            }
        }

        /// <summary>
        /// Fills the item being edited from a HIS charge item chosen in a modal dialog. It does
        /// nothing when no item is being edited.
        /// </summary>
        public DelegateCommand SelectHisCombinationCmd
        {
            get
            {
                return _selectHisCombinationCmd = new DelegateCommand
                (
                    async () =>
                    {
                        if (ProjectCodeDto == null) return;
                        var selectHisCombinationView = new SelectHisCombinationView();
                        // The choice is read from the resolved view model after ShowDialog
                        // returns. ShowDialog blocks until the dialog closes, so the values are
                        // final by then.
                        var selectHisCombinationViewModel =ViewModelLocator.Resolve<SelectHisCombinationViewModel>();
                        selectHisCombinationView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        selectHisCombinationView.ShowDialog();
                        
                        // Both a confirmed selection and a non-null HisCombination are needed.
                        // Otherwise the draft item and the mapping are left untouched.
                        if (selectHisCombinationViewModel.IsSelect && selectHisCombinationViewModel.HisCombination!= null)
                        {
                           // Edits go into mapped copies. The copies are assigned back at the end,
                           // so the bound properties raise change notifications with new objects.
                           var  hISContrast=HISContrast.MapTo<HISContrastDTO>();

                            var projectCodeDto = ProjectCodeDto.MapTo<PEItemCodeDTO>();
                            projectCodeDto.EntryName =selectHisCombinationViewModel.HisCombination.ItemName;
                            projectCodeDto.PinyinAbbreviation = selectHisCombinationViewModel.HisCombination.SpellCode;
                            // PinyinAbbreviation must be set after EntryName, because the
                            // EntryName setter regenerates the pinyin. This order keeps the HIS
                            // spell code.
                            EntryName = selectHisCombinationViewModel.HisCombination.ItemName;
                            PinyinAbbreviation = selectHisCombinationViewModel.HisCombination.SpellCode;
                            projectCodeDto.UnitPrice = selectHisCombinationViewModel.HisCombination.Price.ToDecimal();
                            hISContrast.ChargeItemCode = selectHisCombinationViewModel.HisCombination.ItemCode;
                            hISContrast.ExecDeptCode=selectHisCombinationViewModel.HisCombination.DeptCode;
                            // Keys the mapping by the item's own number, which links the HIS
                            // charge code to this item.
                            hISContrast.ProjectNumber=projectCodeDto.ItemNumber;

                            HISContrast = hISContrast.MapTo<HISContrastDTO>();
                            ProjectCodeDto = projectCodeDto.MapTo<PEItemCodeDTO>();
                        }
                    }
                );
            }
        }

        /// <summary>
        /// Opens an existing item for editing. Its candidate list depends on its Combination value,
        /// its existing member links are ticked, and ticked candidates move to the top.
        /// </summary>
        public DelegateCommand<PEItemCodeDTO> DetailedCombinationCmd
        {
            get
            {
                return _detailedCombinationCmd = new DelegateCommand<PEItemCodeDTO>
                (
                    async projectCode =>
                    {
                        if (projectCode == null) return;

                        // For Combination "1", the candidates are the department's Combination "0"
                        // entries. For "2", they are the department's Combination "1" entries
                        // except this item, so an item cannot list itself. Any other value gets an
                        // empty candidate list.
                        if (projectCode.Combination == "1")
                        {
                            ProjectCodeDtoList =new ObservableCollection<PEItemCodeDTO>(
                                _medicalPlanClientServices.GetAllProjectCodeDtoList().Where(q => q.Combination == "0" && q.DepartmentCode?.Trim() == DepartmentCodeDto.DeptCode.Trim()).ToList());

                            ProjectCodeDtoListKeep = ProjectCodeDtoList;
                        }
                        else if (projectCode.Combination == "2")
                        {
                            ProjectCodeDtoList =new ObservableCollection<PEItemCodeDTO>(
                                _medicalPlanClientServices.GetAllProjectCodeDtoList().Where(q =>
                                    q.Combination == "1" &&
                                    q.DepartmentCode?.Trim() == DepartmentCodeDto.DeptCode.Trim() &&
                                    q.ItemNumber != projectCode.ItemNumber)
                                    .ToList());

                            ProjectCodeDtoListKeep = ProjectCodeDtoList;
                        }
                        else
                        {
                            ProjectCodeDtoList = new ObservableCollection<PEItemCodeDTO>();
                            ProjectCodeDtoListKeep = ProjectCodeDtoList;
                        }


                        // Trimmed so later comparisons and the saved value use the same form as
                        // the trimmed DeptCode used elsewhere.
                        projectCode.DepartmentCode = projectCode.DepartmentCode.Trim();
                        ProjectCodeDto = projectCode;
                        // The EntryName setter regenerates the pinyin, so the stored abbreviation
                        // is assigned right after to overwrite the generated one.
                        EntryName = projectCode.EntryName;
                        PinyinAbbreviation = projectCode.PinyinAbbreviation;

                        // Loaded per item number. SaveCombinationCmd later saves whatever this
                        // property holds.
                        HISContrast = await _hISContrastClientServices.GetHISContrast(projectCode.ItemNumber);

                        // Each stored link whose ProjectNumber matches a candidate's ItemNumber
                        // ticks that candidate. Links to items that are not among the candidates
                        // are ignored.
                        foreach (var combinationDetailed in
                            _combinationDetailedClientServices.GetCombinationDetails(projectCode.ItemNumber))
                        {
                            var peItemCodeDto = ProjectCodeDtoList.FirstOrDefault(
                                q => q.ItemNumber == combinationDetailed.ProjectNumber);

                            if (peItemCodeDto != null)
                            {
                                peItemCodeDto.IsChecked = true;
                            }
                        }

                        // OrderByDescending on a bool puts true first, and it keeps the existing
                        // order among equal values. For example, [A unticked, B ticked, C ticked]
                        // becomes [B, C, A]. Keep then points at the sorted collection.
                        ProjectCodeDtoList = new ObservableCollection<PEItemCodeDTO>(ProjectCodeDtoList.OrderByDescending(q => q.IsChecked));
                        ProjectCodeDtoListKeep = ProjectCodeDtoList;
                        
                        // Sends the item's SignTxt with the message token "ValidFlag" to any
                        // recipient registered for that token.
                        Messenger.Default.Send(projectCode.SignTxt, "ValidFlag");
                    }
                );
            }
        }

        public DelegateCommand AddCombinationCmd
        {
            get
            {
                return _addCombinationCmd = new DelegateCommand
                (
                    async () =>
                    {
                        // AddCombination dereferences DepartmentCodeDto, so the command does
                        // nothing when no department is selected.
                        if (DepartmentCodeDto == null) return;

                        AddCombination();
                    }
                );
            }
        }

        /// <summary>
        /// Rebuilds the candidate list when a dictionary entry is chosen. It uses the same rules as
        /// DetailedCombinationCmd but is keyed on DictCode, and it does not apply tick marks from
        /// stored links.
        /// </summary>
        public DelegateCommand<PECodeDictDTO> GetProjectCodeDtoList
        {
            get
            {
                return _getProjectCodeDtoList = new DelegateCommand<PECodeDictDTO>
                (
                    async codeDictDto =>
                    {
                        //根据检查单类型过滤项目
                        if (codeDictDto.DictCode == "1")
                        {
                            ProjectCodeDtoList = new ObservableCollection<PEItemCodeDTO>(
                                _medicalPlanClientServices.GetAllProjectCodeDtoList().Where(q => q.Combination == "0" && q.DepartmentCode?.Trim() == DepartmentCodeDto.DeptCode.Trim()).ToList());

                            ProjectCodeDtoListKeep = ProjectCodeDtoList;
                        }
                        else if (codeDictDto.DictCode == "2")
                        {
                            // Excludes the item being edited, so ProjectCodeDto must be set for
                            // this branch.
                            ProjectCodeDtoList = new ObservableCollection<PEItemCodeDTO>(
                                _medicalPlanClientServices.GetAllProjectCodeDtoList().Where(q =>
                                    q.Combination == "1" &&
                                    q.DepartmentCode?.Trim() == DepartmentCodeDto.DeptCode.Trim() &&
                                    q.ItemNumber != ProjectCodeDto.ItemNumber)
                                    .ToList());

                            ProjectCodeDtoListKeep = ProjectCodeDtoList;
                        }
                        else
                        {
                            ProjectCodeDtoList = new ObservableCollection<PEItemCodeDTO>();
                            ProjectCodeDtoListKeep = ProjectCodeDtoList;
                        }
                    }
                );
            }
        }

        /// <summary>
        /// Validates the draft, saves the item, replaces its member links and saves the HIS
        /// mapping. It then reloads the department's lists and starts a new draft.
        /// </summary>
        public DelegateCommand SaveCombinationCmd
        {
            get
            {
                return _saveCombinationCmd = new DelegateCommand
                (
                    async () =>
                    {
                        var combinationDetailedDTOs = new List<PEItemGroupRelaDTO>();
                        if (ProjectCodeDto == null) return;
                        // A room is required only when rooms exist to choose from, and a RoomId of
                        // 0 counts as unset. The department check below follows the same rule with
                        // DeptId.
                        if (ProjectCodeDto.RoomId == 0&& BasicRoomList.Count()>0)
                        {
                            NotificationExtensions.WarningNotificationWindow("提示", "采集地点不能为空");
                            return;
                        }
                        if (ProjectCodeDto.DeptId == 0&& BasicDeptList.Count()>0)
                        {
                            NotificationExtensions.WarningNotificationWindow("提示", "科室名称不能为空");
                            return;
                        }
                        if (ProjectCodeDto != null)
                        {
                            // Null or empty names are rejected. The edited name is kept in
                            // EntryName and is copied onto the DTO only at this point.
                            if (string.IsNullOrEmpty(EntryName))
                            {
                                NotificationExtensions.WarningNotificationWindow("提示", "名称不能为空");
                                return;
                            }

                            ProjectCodeDto.EntryName = EntryName;
                            ProjectCodeDto.PinyinAbbreviation = PinyinAbbreviation;
                            // Names are copied from the lookup lists by Id. An Id that is not in
                            // the list stores null.
                            ProjectCodeDto.RoomName = BasicRoomList.FirstOrDefault(q => q.Id== ProjectCodeDto.RoomId)?.Name;
                            ProjectCodeDto.DeptName = BasicDeptList.FirstOrDefault(q => q.Id== ProjectCodeDto.DeptId)?.DeptName;
                            await _medicalPlanClientServices.SaveProjectCodeDto(ProjectCodeDto);

                            //项目字典维护，才进行项目归类
                            foreach (var peItemCodeDto in ProjectCodeDtoListKeep.Where(q => q.IsChecked).ToList())
                            {
                                // Links are built from ProjectCodeDtoListKeep, not from the
                                // search-filtered ProjectCodeDtoList, so ticked candidates hidden
                                // by the current search text are still saved. Each link pairs this
                                // item's number with one member's number.
                                var combinationDetailedDTO = new PEItemGroupRelaDTO
                                {
                                    CombinationNumber = ProjectCodeDto.ItemNumber,
                                    ProjectNumber = peItemCodeDto.ItemNumber
                                };
                                combinationDetailedDTOs.Add(combinationDetailedDTO);
                            }
                            // Existing links are deleted before the new set is saved, so unticked
                            // members drop out. If nothing is ticked, the item ends up with no
                            // links.
                            await _combinationDetailedClientServices.DelCombinationDetails(ProjectCodeDto);
                            await _combinationDetailedClientServices.SaveCombinationDetails(
                                combinationDetailedDTOs);

                           
                            // Saves HISContrast as it stands, whether it was loaded, filled from
                            // HIS, or freshly created by AddCombination.
                            await _hISContrastClientServices.SaveHISContrast(HISContrast);
                            
                            // Reloads from the service and narrows both lists to the selected
                            // department. It then prepares a new draft so the next edit starts
                            // from a blank item.
                            GetCombinationList();
                            GetAllProjectCodeDtoList();
                            CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList.Where(q => q.DepartmentCode.Trim() == DepartmentCodeDto.DeptCode.Trim()).ToList());
                            ProjectCodeDtoList = new ObservableCollection<PEItemCodeDTO>(ProjectCodeDtoList.Where(q => q.DepartmentCode.Trim() == DepartmentCodeDto.DeptCode.Trim()).ToList());
                            ProjectCodeDtoListKeep = ProjectCodeDtoList;
                            AddCombination();
                            // Clears the candidate search text; the setter then copies Keep into
                            // ProjectCodeDtoList.
                            ProjectCodeSelect = null;
                            NotificationExtensions.SuccessNotificationWindow("提示", "保存成功");
                        }
                    }
                );
            }
        }

        /// <summary>
        /// Deletes the item being edited and its member links. It then refreshes the department's
        /// lists and opens a new draft, the same way a save does.
        /// </summary>
        public DelegateCommand DelCombinationCmd
        {
            get
            {
                return _delCombinationCmd = new DelegateCommand
                (
                    async () =>
                    {
                        if (ProjectCodeDto != null)
                        {
                            await _medicalPlanClientServices.DelProjectCodeDto(ProjectCodeDto);
                            await _combinationDetailedClientServices.DelCombinationDetails(ProjectCodeDto);
                            GetCombinationList();
                            GetAllProjectCodeDtoList();
                            CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList.Where(q => q.DepartmentCode.Trim() == DepartmentCodeDto.DeptCode.Trim()).ToList());
                            ProjectCodeDtoList = new ObservableCollection<PEItemCodeDTO>(ProjectCodeDtoList.Where(q => q.DepartmentCode.Trim() == DepartmentCodeDto.DeptCode.Trim()).ToList());
                            ProjectCodeDtoListKeep = ProjectCodeDtoList;
                            AddCombination();
                        }
                    }
                );
            }
        }

        /// <summary>
        /// Copies a row's tick state onto the matching Keep entry by ItemNumber, because save reads
        /// ticks from Keep. A row with no match is ignored.
        /// </summary>
        public DelegateCommand<PEItemCodeDTO> ChoiceProjectCodeCmd
        {
            get
            {
                return _choiceProjectCodeCmd = new DelegateCommand<PEItemCodeDTO>
                (
                    async peItemCodeDto =>
                    {
                        if (peItemCodeDto != null)
                        {
                            var projectCodeDto =
                                ProjectCodeDtoListKeep.FirstOrDefault(q => q.ItemNumber == peItemCodeDto.ItemNumber);

                            if (projectCodeDto != null)
                            {
                                projectCodeDto.IsChecked = peItemCodeDto.IsChecked;
                            }
                        }
                    }
                );
            }
        }

        /// <summary>
        /// Flips the Sign filter, then reloads the combination list for the selected department.
        /// </summary>
        public DelegateCommand DisplayOrHideCombinationCmd
        {
            get
            {
                return _displayOrHideCombinationCmd = new DelegateCommand
                (
                    async () =>
                    {
                        if (DisplayOrHideCombination)
                        {
                            DisplayOrHideCombination = false;
                        }
                        else
                        {
                            DisplayOrHideCombination = true;
                        }

                        GetCombinationList();
                        CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList
                            .Where(q => q.DepartmentCode?.Trim() == DepartmentCodeDto.DeptCode.Trim()).ToList());
                    }
                );
            }
        }

        /// <summary>
        /// Prepares a blank draft combination for the selected department. The draft gets the next
        /// free item number, a new HIS mapping bound to that number, and the department's single
        /// items as candidates.
        /// </summary>
        private async void AddCombination()
        {
            // The full item list, covering every Combination value, is used only to check
            // generated numbers against existing ones.
            var peItemCodeDtos = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllProjectCodeDtoList());
            GetAllProjectCodeDtoList();
            EntryName = null;
            ProjectCodeDtoList = new ObservableCollection<PEItemCodeDTO>(
                ProjectCodeDtoList.Where(q => q.DepartmentCode.Trim() == DepartmentCodeDto.DeptCode.Trim())
                    .ToList());

            var projectCodeDto = new PEItemCodeDTO();
            // The number is the largest numeric ItemNumber in CombinationList plus one. The
            // resulting int has no leading zero, so "0" is prefixed for department codes below 10.
            // For example, department "3" with combinations "0301" and "0305" gives 305 + 1, which
            // becomes "0306". If "0306" already exists in the full list, the loop steps on to
            // "0307".
            if (CombinationList.Count > 0)
            {
                if (DepartmentCodeDto.DeptCode.ToInt() < 10)
                {
                    projectCodeDto.ItemNumber = "0" + (CombinationList.Max(q=>q.ItemNumber.ToInt())+1);
                    var projectCode = peItemCodeDtos.FirstOrDefault(q => q.ItemNumber == projectCodeDto.ItemNumber);
                    //如果已经存在生成最大项目号+1 
                    while (projectCode != null)
                    {
                        projectCodeDto.ItemNumber = "0" + (projectCodeDto.ItemNumber.ToInt()+1);
                        projectCode = peItemCodeDtos.FirstOrDefault(q => q.ItemNumber == projectCodeDto.ItemNumber);
                    }
                }
                else
                {
                    // Department codes of 10 or more get no prefix, so a maximum of "1205" gives
                    // "1206". The same collision loop follows.
                    projectCodeDto.ItemNumber = (CombinationList.Max(q =>q.ItemNumber.ToInt()) + 1).ToString();
                    var projectCode = peItemCodeDtos.FirstOrDefault(q => q.ItemNumber == projectCodeDto.ItemNumber);
                    //如果已经存在生成最大项目号+1 
                    while (projectCode != null)
                    {
                        projectCodeDto.ItemNumber =(projectCodeDto.ItemNumber.ToInt()+1).ToString();
                        projectCode = peItemCodeDtos.FirstOrDefault(q => q.ItemNumber == projectCodeDto.ItemNumber);
                    }
                }
            }
            else
            {
                // When the department has no combinations yet, the number is the department code
                // followed by "01". For example, "3" gives "0301" and "12" gives "1201". This
                // first number is not checked against existing items.
                if (DepartmentCodeDto.DeptCode.ToInt() < 10)
                {
                    projectCodeDto.ItemNumber = "0"+$"{DepartmentCodeDto.DeptCode.Trim()}01";
                }
                else
                {
                    projectCodeDto.ItemNumber = $"{DepartmentCodeDto.DeptCode.Trim()}01";
                }
            }

            // A fresh mapping replaces the one from the previously edited item, so a save stores a
            // mapping for the new number.
            HISContrast = new HISContrastDTO();
            HISContrast.ProjectNumber = projectCodeDto.ItemNumber;
            projectCodeDto.LastReviser = LoginUserInstanceModel.UserId;
            projectCodeDto.LastModifiedDate = DateTime.Now;
            projectCodeDto.DepartmentCode = DepartmentCodeDto.DeptCode.Trim();
            // Every new draft gets Combination "1", so DetailedCombinationCmd later offers it the
            // department's Combination "0" entries as candidates.
            projectCodeDto.Combination = "1";
            projectCodeDto.Sex = "3";
            // Assigned last, so the bound view sees the finished draft in one change notification.
            ProjectCodeDto = projectCodeDto;
        }
        
        /// <summary>
        /// 获取所有组合项目
        /// </summary>
        public void GetCombinationList()
        {
            // With the flag off, only Sign "0" entries are kept. Either way the result spans every
            // department, and callers narrow it afterward.
            if (DisplayOrHideCombination)
            {
                CombinationList =
                    new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
            }
            else
            {
                CombinationList = new ObservableCollection<PEItemCodeDTO>(
                    _medicalPlanClientServices.GetAllCombinationListDto().Where(q => q.Sign == "0").ToList());
            }
        }

        /// <summary>
        /// 获取所有单项
        /// </summary>
        public void GetAllProjectCodeDtoList()
        {
            // Combination "0" entries form the pool of single items that can be offered as
            // members.
            ProjectCodeDtoList = new ObservableCollection<PEItemCodeDTO>(
                _medicalPlanClientServices.GetAllProjectCodeDtoList().Where(q => q.Combination == "0")
                    .ToList());
        }

        /// <summary>
        /// Refilters the candidates from ProjectCodeDtoListKeep on every call. Narrowing therefore
        /// never compounds, and clearing the text restores the full list.
        /// </summary>
        private void SelectProjectCode(string value)
        {
            if (value == null)
            {
                ProjectCodeDtoList = new ObservableCollection<PEItemCodeDTO>(ProjectCodeDtoListKeep);
                return;
            }

            // A row matches if its name contains the text (case-sensitive), its pinyin contains it
            // (case-insensitive), or its item number contains it. Rows with an empty name or empty
            // pinyin always match, and an empty search string matches every row. For example, "ab"
            // matches a row whose pinyin is "XABC".
            ProjectCodeDtoList = new ObservableCollection<PEItemCodeDTO>(ProjectCodeDtoListKeep.Where(
                q => (string.IsNullOrEmpty(q.EntryName) || q.EntryName.Contains(value)) ||
                     (string.IsNullOrEmpty(q.PinyinAbbreviation) ||
                      q.PinyinAbbreviation.ToUpper().Contains(value.ToUpper())) ||
                     q.ItemNumber.Contains(value)).ToList());
        }
        
        /// <summary>
        /// Reloads combinations from the service on every change. It then narrows them by
        /// department and by the search text, using the same matching rules as SelectProjectCode.
        /// </summary>
        private void SelectItemList(string value)
        {
            // Leaves the list unchanged when no department is selected.
            if (DepartmentCodeDto == null) return;

            GetCombinationList();

            CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList.Where(
                q => q.DepartmentCode.Trim() == DepartmentCodeDto.DeptCode.Trim()).ToList());

            if (value == null)
            {
                CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList.Where(
                    q => q.DepartmentCode.Trim() == DepartmentCodeDto.DeptCode.Trim()).ToList());
                return;
            }

            CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList.Where(
                q => (string.IsNullOrEmpty(q.EntryName) || q.EntryName.Contains(value)) ||
                     (string.IsNullOrEmpty(q.PinyinAbbreviation) ||
                      q.PinyinAbbreviation.ToUpper().Contains(value.ToUpper())) ||
                     q.ItemNumber.Contains(value)).ToList());
        }

        /// <summary>
        /// Refetches the departments in Sort order on every call. A null or whitespace-only search
        /// leaves the full list; otherwise only departments whose DeptName contains the trimmed
        /// text are kept.
        /// </summary>
        public async void SearchDept()
        {
            var codeDictDtoList = await _departmentCodeClientServices.GetAllDepartmentCode();
            DepartmentCodeList = new ObservableCollection<DepartmentCodeDTO>(
                codeDictDtoList.OrderBy(q=>q.Sort.ToInt()));
            if(SearchDeptName==null)return;

            if (!string.IsNullOrEmpty(SearchDeptName.Trim()))
            {
                DepartmentCodeList = new ObservableCollection<DepartmentCodeDTO>(DepartmentCodeList.Where(q => q.DeptName.Contains(SearchDeptName.Trim())));
            }
        }
        ///  <summary>
        /// 科室类型
        ///  </summary>
        private ObservableCollection<PECodeDictDTO> _deptTypeList=new ObservableCollection<PECodeDictDTO>();
        public ObservableCollection<PECodeDictDTO> DeptTypeList
        {
            get { return _deptTypeList; }
            set
            {
                _deptTypeList = value;
                RaisePropertyChanged("DeptTypeList");
            }
        }
        private ObservableCollection<DepartmentCodeDTO> _departmentCodeList;

        public virtual ObservableCollection<DepartmentCodeDTO> DepartmentCodeList
        {
            get { return _departmentCodeList; }
            set
            {
                _departmentCodeList = value;
                RaisePropertyChanged("DepartmentCodeList");
            }
        }
        private ObservableCollection<DepartmentCodeDTO> _departmentCodeOptionList;

        public virtual ObservableCollection<DepartmentCodeDTO> DepartmentCodeOptionList
        {
            get { return _departmentCodeOptionList; }
            set
            {
                _departmentCodeOptionList = value;
                RaisePropertyChanged("DepartmentCodeOptionList");
            }
        }
        /// <summary>
        /// 组合项目
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _combinationList;

        public virtual ObservableCollection<PEItemCodeDTO> CombinationList
        {
            get { return _combinationList; }
            set
            {
                _combinationList = value;
                RaisePropertyChanged("CombinationList");
            }
        }

        /// <summary>
        /// Holds the full candidate list for the current draft. ProjectCodeDtoList is the view
        /// filtered from it by search text, and save reads tick marks from here.
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _projectCodeDtoListKeep;

        public virtual ObservableCollection<PEItemCodeDTO> ProjectCodeDtoListKeep
        {
            get { return _projectCodeDtoListKeep; }
            set
            {
                _projectCodeDtoListKeep = value;
                RaisePropertyChanged("ProjectCodeDtoListKeep");
            }
        }
        /// <summary>
        /// The candidates shown to the user. Often this is the same collection as
        /// ProjectCodeDtoListKeep, until a search builds a new one.
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _projectCodeDtoList;

        public virtual ObservableCollection<PEItemCodeDTO> ProjectCodeDtoList
        {
            get { return _projectCodeDtoList; }
            set
            {
                _projectCodeDtoList = value;
                RaisePropertyChanged("ProjectCodeDtoList");
            }
        }
        /// <summary>
        /// The item being edited. It stays null until a department or a combination is chosen.
        /// </summary>
        private PEItemCodeDTO _projectCodeDto;

        public PEItemCodeDTO ProjectCodeDto
        {
            get { return _projectCodeDto; }
            set
            {
                _projectCodeDto = value;
                RaisePropertyChanged("ProjectCodeDto");
            }
        }
        private DepartmentCodeDTO _departmentCodeDto;

        public DepartmentCodeDTO DepartmentCodeDto
        {
            get { return _departmentCodeDto; }
            set
            {
                _departmentCodeDto = value;
                RaisePropertyChanged("DepartmentCodeDto");
            }
        }
        /// <summary>
        /// A flat list holding both levels of the code dictionary, searched by
        /// GetPECodeDictDtoByPidPinyin.
        /// </summary>
        private List<PECodeDictDTO> _codeDictList = new List<PECodeDictDTO>();

        public virtual List<PECodeDictDTO> CodeDictList
        {
            get { return _codeDictList; }
            set
            {
                _codeDictList = value;
                RaisePropertyChanged("CodeDictList");
            }
        }
        private List<PECodeDictDTO> _sexList = new List<PECodeDictDTO>();

        public virtual List<PECodeDictDTO> SexList
        {
            get { return _sexList; }
            set
            {
                _sexList = value;
                RaisePropertyChanged("SexList");
            }
        }
        private List<PECodeDictDTO> _combinationType = new List<PECodeDictDTO>();

        public List<PECodeDictDTO> CombinationType
        {
            get { return _combinationType; }
            set
            {
                _combinationType = value;
                RaisePropertyChanged("CombinationType");
            }
        }
        /// <summary>
        /// 检验检查
        /// </summary>
        private string _lisCode = "";

        public string LisCode
        {
            get { return _lisCode; }
            set
            {
                _lisCode = value;
                RaisePropertyChanged("LisCode");
            }
        }

        /// <summary>
        /// Starts as an empty mapping. AddCombination and DetailedCombinationCmd replace it.
        /// </summary>
        private HISContrastDTO _hISContrast = new HISContrastDTO();

        public HISContrastDTO HISContrast
        {
            get { return _hISContrast; }
            set
            {
                _hISContrast = value;
                RaisePropertyChanged("HISContrast");
            }
        }

        /// <summary>
        /// 名称
        /// </summary>
        private string _entryName;

        public string EntryName
        {
            get { return _entryName; }
            set
            {
                _entryName = value;
                // The pinyin is regenerated before the change is raised, so any name change
                // overwrites an abbreviation entered by hand.
                GeneratePinyin(value);
                RaisePropertyChanged("EntryName");
            }
        }
        
        /// <summary>
        /// Sets PinyinAbbreviation to the upper-cased pinyin of the name, cut to its first 6
        /// characters. For example, a 9-character result keeps only its first 6 characters.
        /// </summary>
        private void GeneratePinyin(string unitName)
        {
            PinyinAbbreviation = unitName.PinYin().ToUpper();
            if (PinyinAbbreviation.Length > 6)
            {
                PinyinAbbreviation = unitName.PinYin().ToUpper().Substring(0, 6);
            }
        }
        
        /// <summary>
        /// 拼音简码
        /// </summary>
        private string _pinyinAbbreviation;

        public string PinyinAbbreviation
        {
            get { return _pinyinAbbreviation; }
            set
            {
                _pinyinAbbreviation = value;
                RaisePropertyChanged("PinyinAbbreviation");
            }
        }

        private string _projectCodeSelect;

        public string ProjectCodeSelect
        {
            get { return _projectCodeSelect; }
            set
            {
                _projectCodeSelect = value;
                // Filters the candidates before raising the change, so the list is already updated
                // when bindings react.
                SelectProjectCode(value);
                RaisePropertyChanged("ProjectCodeSelect");
            }
        }

        private string _itemListSelect;

        public string ItemListSelect
        {
            get { return _itemListSelect; }
            set
            {
                _itemListSelect = value;
                SelectItemList(value);
                RaisePropertyChanged("ItemListSelect");
            }
        }

        private string _searchDeptName = "";

        public string SearchDeptName
        {
            get { return _searchDeptName; }
            set
            {
                _searchDeptName = value;
                RaisePropertyChanged("SearchDeptName");
                // SearchDept is async void, so the department list updates only after its fetch
                // completes, which can be after this setter returns.
                SearchDept();
            }
        }
        /// <summary>
        /// When false, GetCombinationList keeps only Sign "0" combinations. Init sets it to false.
        /// </summary>
        private bool _displayOrHideCombination;

        public bool DisplayOrHideCombination
        {
            get { return _displayOrHideCombination; }
            set
            {
                _displayOrHideCombination = value;
                RaisePropertyChanged("DisplayOrHideCombination");
            }
        }

        /// <summary>
        /// The rooms offered for an item. Save requires a RoomId only when this list is non-empty.
        /// </summary>
        private ObservableCollection<BasicRoomDTO> _basicRoomList;
        public ObservableCollection<BasicRoomDTO> BasicRoomList
        {
            get { return _basicRoomList; }
            set
            {
                _basicRoomList = value;
                RaisePropertyChanged("BasicRoomList");
            }
        }
        private ObservableCollection<BasicDeptDTO> _basicDeptList;
        public ObservableCollection<BasicDeptDTO> BasicDeptList
        {
            get { return _basicDeptList; }
            set
            {
                _basicDeptList = value;
                RaisePropertyChanged("BasicDeptList");
            }
        }
    }
}
