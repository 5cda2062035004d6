/*
 * Drives an editor for medical plans: it loads employees and the code dictionary, lists plans
 * filtered by a search name, and splits the item catalogue between ProjectCodeList (available) and
 * SelectedItems (in the plan). Moving an item between the two lists through AddProjectCodeCmd or
 * CancelProjectCodeCmd also adds or removes a MedicalPlanDetailsDTO row and adjusts
 * MedicalPlanDto.Price by the item's unit price. MedicalPlanDto is the current plan that the add,
 * copy, detail, save and delete commands read or replace. Saving writes the plan, deletes its
 * stored details and writes one detail row per selected item. Several refreshes are started
 * without being awaited, so their results can arrive after the calling command has finished.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using GalaSoft.MvvmLight.Messaging;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HR;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.View.Dict;

namespace VELRINIX.PEIS.PEClient.ViewModel.Dict
{
    /// <summary>
    /// Holds the plan list, the item lists and the commands; each command property builds a new
    /// DelegateCommand on every read and stores it in its backing field.
    /// </summary>
    public class MedicalPlanViewModel:ViewModelBase
    {
        private readonly MedicalPlanClientServices _medicalPlanClientServices;
        private readonly EmployeeClientServices _employeeClientServices;
        private readonly PECodeDictClientServices _codeDictClientServices;
        private readonly DepartmentCodeClientServices _departmentCodeClientServices;

        /// <summary>
        /// The services are stored before Init runs because Init uses them; Init is not awaited, so
        /// the constructor returns while the employee and code dictionary loads are still pending.
        /// </summary>
        public MedicalPlanViewModel(MedicalPlanClientServices medicalPlanClientServices,EmployeeClientServices employeeClientServices, PECodeDictClientServices codeDictClientServices, DepartmentCodeClientServices departmentCodeClientServices)
        {
            _medicalPlanClientServices = medicalPlanClientServices;
            _employeeClientServices = employeeClientServices;
            _codeDictClientServices = codeDictClientServices;
            _departmentCodeClientServices = departmentCodeClientServices;
            Init();
        }

        /// <summary>
        /// Employees load first and the code dictionary second; the dictionary must be in
        /// CodeDictList before the XB and DJLX lookups, which read it. The plan list and item list
        /// refreshes are then started without waiting for them.
        /// </summary>
        private async void Init()
        {
            RegistrantList = await _employeeClientServices.GetEmployee();
            CodeDictList =await _codeDictClientServices.GetAllCodeDicts();
            SexList = GetPECodeDictDtoByPidPinyin("XB");
            // A missing DJLX parent gives null, which is replaced by an empty list so OrderBy has
            // a source; entries are sorted by Sort.
            RegisterType2Dtos = new ObservableCollection<PECodeDictDTO>((GetPECodeDictDtoByPidPinyin("DJLX") ?? new List<PECodeDictDTO>()).OrderBy(q => q.Sort));
            GetMedicalPlanCodes();
            GetProjectCodeList();
        }

        /// <summary>
        /// Finds the top-level entry (ParentId 0) whose PinyinCode matches and returns its direct
        /// children, e.g. a parent with Id 5 yields every entry with ParentId 5. Returns null when
        /// no such parent exists, and an empty list if the lookup throws, such as when CodeDictList
        /// is null.
        /// </summary>
        public List<PECodeDictDTO> GetPECodeDictDtoByPidPinyin(string pinyin)
        {
            try
            {
                var codeDict = CodeDictList.FirstOrDefault(q => q.PinyinCode == pinyin && q.ParentId == 0);
                if (codeDict == null) return null;
                return CodeDictList.Where(q =>
                 q.ParentId == codeDict.Id
                ).ToList();
            }
            catch (Exception)
            {
                return new List<PECodeDictDTO>();
            }
        }

        /// <summary>
        /// Rebuilds DepartmentCodeList and ProjectCodeList: items are filtered by
        /// SearchProjectCodeName when it has text, each item gets the name of the department whose
        /// trimmed code matches its own, and the list is narrowed to the selected department unless
        /// that department's name is 全部.
        /// </summary>
        private async Task GetProjectCodeList()
        {
            // Nothing is loaded while the current plan has no code.
            if (MedicalPlanDto.MedicalPlanCode == null) return;
            // With no department chosen yet, a department named 全部 is set, which the filter checks
            // below treat as no department filter; its DeptCode stays null.
            if (DepartmentCodeDto == null)
            {
                DepartmentCodeDto = new DepartmentCodeDTO();
                DepartmentCodeDto.DeptName = "全部";
            }
            // This entry is put at the top of the freshly loaded department list so that choosing
            // it through SelectDeptCmd clears the department filter.
            var departmentCodeDto = new DepartmentCodeDTO
            {
                DeptCode = "9999",
                DeptName = "全部"
            };
            // The department list is fetched again on every call, including every change of the
            // item search text.
            DepartmentCodeList = await _departmentCodeClientServices.GetAllDepartmentCode();
            DepartmentCodeList.Insert(0, departmentCodeDto);
            if (!string.IsNullOrEmpty(SearchProjectCodeName))
            {
                // Any exception in the search branch is swallowed, leaving ProjectCodeList as it
                // was last assigned.
                try
                {
                    var list = _medicalPlanClientServices.GetAllCombinationListDto();
                    // An item matches if any clause holds, and a clause whose field is empty
                    // counts as true, so an item with an empty EntryName matches every search.
                    // Only the pinyin clause ignores case: searching "ab" matches pinyin "XABY",
                    // while EntryName and ItemNumber must contain "ab" exactly.
                    ProjectCodeList = new ObservableCollection<PEItemCodeDTO>(list.Where(q => (!string.IsNullOrEmpty(q.EntryName) ? q.EntryName.Contains(SearchProjectCodeName) : true)
                                          || (!string.IsNullOrEmpty(q.PinyinAbbreviation) ? q.PinyinAbbreviation.ToUpper().Contains(SearchProjectCodeName.ToUpper()) : true)
                                          || q.ItemNumber.Contains(SearchProjectCodeName)
                     ).ToList());
                    foreach (var projectCode in ProjectCodeList)
                    {
                        // Department names are written onto the item objects by matching trimmed
                        // codes; items with no matching department keep their current
                        // DepartmentName.
                        var byItemsDto =
                            DepartmentCodeList.FirstOrDefault(q => q.DeptCode.Trim() == projectCode.DepartmentCode.Trim());
                        if (byItemsDto != null)
                        {
                            projectCode.DepartmentName = byItemsDto.DeptName;
                        }
                    }
                    // Items whose trimmed department code differs from the selected department's
                    // code are dropped.
                    if (DepartmentCodeDto.DeptName != "全部")
                    {
                        ProjectCodeList =
                            new ObservableCollection<PEItemCodeDTO>(ProjectCodeList.Where(q =>
                             q.DepartmentCode.Trim() == DepartmentCodeDto.DeptCode?.Trim()
                            ).ToList());
                    }

                }
                catch (Exception)
                {

                }
            }
            else
            {

                // Without search text the whole catalogue is used, then named and filtered by
                // department the same way as the search branch.
                ProjectCodeList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                foreach (var projectCode in ProjectCodeList)
                {
                    var byItemsDto =
                        DepartmentCodeList.FirstOrDefault(q => q.DeptCode.Trim() == projectCode.DepartmentCode.Trim());
                    if (byItemsDto != null)
                    {
                        projectCode.DepartmentName = byItemsDto.DeptName;
                    }
                }
                if (DepartmentCodeDto.DeptName != "全部")
                {
                    ProjectCodeList =
                   new ObservableCollection<PEItemCodeDTO>(ProjectCodeList.Where(q => q.DepartmentCode.Trim() == DepartmentCodeDto.DeptCode?.Trim()
                   ).ToList());
                }
            }
          
          
        }
        /// <summary>
        /// Refills MedicalPlanDtolist: with search text it keeps plans whose name contains the
        /// text, case-sensitive and in service order; without it, it lists every plan sorted by
        /// MedicalPlanCode converted with ToInt.
        /// </summary>
        private async void GetMedicalPlanCodes()
        {
            if (!string.IsNullOrEmpty(SearchMedicalPlanName))
            {
                // A failure while filtering, such as a plan with a null name, is swallowed and
                // leaves the previous list in place.
                try
                {
                    var dateum = _medicalPlanClientServices.GetMedicalPlanList();
                    MedicalPlanDtolist =
                        new ObservableCollection<MedicalPlanTypeDTO>(dateum.Where(q => q.MedicalPlanName.Contains(SearchMedicalPlanName))
                       );
                }
                catch (Exception)
                {

                }
            }
            else
            {
                MedicalPlanDtolist = new ObservableCollection<MedicalPlanTypeDTO>(_medicalPlanClientServices.GetMedicalPlanList().OrderBy(q => q.MedicalPlanCode.ToInt()));

            }

        }

        #region 命令

        /// <summary>
        /// Starts a new, empty plan: clears the selection and detail rows, assigns the next plan
        /// code, stamps the current user and time, and resets name and pinyin.
        /// </summary>
        public DelegateCommand AddMedicalPlanCmd => _addMedicalPlanCmd = new DelegateCommand(() =>
        {
            // This runs against the previous MedicalPlanDto because the new one is assigned later;
            // it is not awaited, so once past its await it can assign ProjectCodeList again after
            // this command's own assignment below.
            GetProjectCodeList();
            SelectedItems = new ObservableCollection<PEItemCodeDTO>();
            var medicalPlanDto = new MedicalPlanTypeDTO();
            MedicalPlanDetailsDtoList = new List<MedicalPlanDetailsDTO>();
            // Next code is "01" when no plan exists. Otherwise the largest code is found; below 9
            // the next number gets a leading zero, e.g. max "08" gives "09", and from 9 up it is
            // plain, e.g. max "09" gives "10".
            var query = _medicalPlanClientServices.GetMedicalPlanList();
            if (query.Count == 0)
            {
                medicalPlanDto.MedicalPlanCode = "01";
            }
            else if (query.Max(q => q.MedicalPlanCode).ToInt() < 9)
            {
                medicalPlanDto.MedicalPlanCode = "0" + (query.Max(q => q.MedicalPlanCode).ToInt() + 1);
            }
            else
            {
                // This branch takes the maximum of the converted numbers while the check above
                // takes the maximum of the code strings; with "09" and "10" both give 10, and the
                // result is "11".
                medicalPlanDto.MedicalPlanCode = (query.Max(q => q.MedicalPlanCode.ToInt()) + 1).ToString();
            }
            medicalPlanDto.LastReviser = LoginUserInstanceModel.UserId;
            // Null when the logged-in user id matches no employee job number.
            medicalPlanDto.LastReviserTxt = RegistrantList.FirstOrDefault(q => q.EmployeeJobNumber == LoginUserInstanceModel.UserId)?.EmployeeName;
            medicalPlanDto.LastModifiedDate = DateTime.Now;
            MedicalPlanDto = medicalPlanDto;
            // Setting MedicalPlanName regenerates the pinyin, so PinyinAbbreviation is cleared
            // after it.
            MedicalPlanName = null;
            PinyinAbbreviation = null;
            // The available list becomes the full catalogue, with no department names filled in
            // and no department filter applied.
            var enumerable = _medicalPlanClientServices.GetAllCombinationListDto();
            ProjectCodeList = new ObservableCollection<PEItemCodeDTO>(enumerable.ToList());

        });

        /// <summary>
        /// Gives the current plan the next free code using the same numbering as AddMedicalPlanCmd,
        /// appends (复制) to the edited name, and points every existing detail row at the new code,
        /// so a save writes the same items under that code.
        /// </summary>
        public DelegateCommand ReplicationAddMedicalPlanCmd => _replicationAddMedicalPlanCmd = new DelegateCommand(() =>
        {
            var medicalPlanDto = MedicalPlanDto;
            var query = _medicalPlanClientServices.GetMedicalPlanList();
            if (query.Count == 0)
            {
                medicalPlanDto.MedicalPlanCode = "01";
            }
            else if (query.Max(q => q.MedicalPlanCode).ToInt() < 9)
            {
                medicalPlanDto.MedicalPlanCode = "0" + (query.Max(q => q.MedicalPlanCode).ToInt() + 1);
            }
            else
            {
                medicalPlanDto.MedicalPlanCode = (query.Max(q => q.MedicalPlanCode.ToInt()) + 1).ToString();
            }
            medicalPlanDto.LastReviser = LoginUserInstanceModel.UserId;
            medicalPlanDto.LastReviserTxt = RegistrantList.FirstOrDefault(q => q.EmployeeJobNumber == LoginUserInstanceModel.UserId)?.EmployeeName;
            medicalPlanDto.LastModifiedDate = DateTime.Now;
            // Only the edited name changes here, which also regenerates the pinyin;
            // MedicalPlanDto.MedicalPlanName keeps the old name until SaveMedicalPlanCmd copies
            // MedicalPlanName into it.
            MedicalPlanName = medicalPlanDto.MedicalPlanName + "(复制)";
            MedicalPlanDto = medicalPlanDto;
            foreach (var medicalPlan in MedicalPlanDetailsDtoList)
            {
                medicalPlan.Code = MedicalPlanDto.MedicalPlanCode;
            }
            GetMedicalPlanCodes();
        });

        /// <summary>
        /// Opens an existing plan: resolves the reviser's name, makes the plan current, reloads the
        /// available items, then moves every item that has a stored detail row from ProjectCodeList
        /// into SelectedItems.
        /// </summary>
        public DelegateCommand<MedicalPlanTypeDTO> DetailedMedicalPlanCmd => _detailedMedicalPlanCmd = new DelegateCommand<MedicalPlanTypeDTO>(async (medicalPlanTypeDto) =>
        {
            SelectedItems = new ObservableCollection<PEItemCodeDTO>();
            medicalPlanTypeDto.LastReviserTxt = RegistrantList.FirstOrDefault(q => q.EmployeeJobNumber == medicalPlanTypeDto.LastReviser)?.EmployeeName;
            MedicalPlanDto = medicalPlanTypeDto;
            // Awaited so that ProjectCodeList is loaded before the detail rows are matched against
            // it.
            await GetProjectCodeList();
            // The name is set before the pinyin because the name setter regenerates
            // PinyinAbbreviation; the stored pinyin then replaces the generated one.
            MedicalPlanName = MedicalPlanDto.MedicalPlanName;
            PinyinAbbreviation = MedicalPlanDto.PinyinAbbreviation;
            MedicalPlanDetailsDtoList = _medicalPlanClientServices.GetProductByMedicalPlanCode(medicalPlanTypeDto.MedicalPlanCode);
            foreach (var medicalPlan in MedicalPlanDetailsDtoList)
            {
                // Detail rows whose item is not in ProjectCodeList, such as one outside the
                // selected department or search, stay in MedicalPlanDetailsDtoList but are not
                // selected, and a save writes rows only for SelectedItems.
                var one = ProjectCodeList.FirstOrDefault(q => q.ItemNumber == medicalPlan.ItemCode);
                if (one != null)
                {
                    SelectedItems.Add(one);
                    // A new collection is built and assigned for each moved item, raising a
                    // ProjectCodeList change each time.
                    var projectCodeDtos = new ObservableCollection<PEItemCodeDTO>(ProjectCodeList);
                    projectCodeDtos.Remove(one);
                    ProjectCodeList = projectCodeDtos;
                }
            }
        });

        /// <summary>
        /// Takes an item out of the plan: drops its detail row if present, subtracts its unit price
        /// from the plan price and puts the item back at the top of the available list. Example:
        /// price 300 and unit price 120 leave 180.
        /// </summary>
        public DelegateCommand<PEItemCodeDTO> CancelProjectCodeCmd => _cancelProjectCodeCmd = new DelegateCommand<PEItemCodeDTO>(async (projectCodeDto) =>
        {
            if (projectCodeDto == null) return;
            var one = MedicalPlanDetailsDtoList.FirstOrDefault(q => q.ItemCode == projectCodeDto.ItemNumber);
            if (one != null)
            {
                MedicalPlanDetailsDtoList.Remove(one);
            }
            var medicalPlanTypeDto = MedicalPlanDto;
            medicalPlanTypeDto.Price = medicalPlanTypeDto.Price.ToDecimal() - projectCodeDto.UnitPrice.ToDecimal();
            MedicalPlanDto = medicalPlanTypeDto;
            SelectedItems.Remove(projectCodeDto);
            ProjectCodeList.Insert(0, projectCodeDto);
        });

        /// <summary>
        /// Puts an item into the plan: unless a row for that item number already exists, creates a
        /// detail row with the current plan code, item number, department and display order; then
        /// adds the unit price, e.g. 180 plus 120 gives 300, and moves the item to the top of
        /// SelectedItems.
        /// </summary>
        public DelegateCommand<PEItemCodeDTO> AddProjectCodeCmd => _addProjectCodeCmd = new DelegateCommand<PEItemCodeDTO>(async (projectCodeDto) =>
        {
            if (projectCodeDto == null) return;
            var one = MedicalPlanDetailsDtoList.FirstOrDefault(q => q.ItemCode == projectCodeDto.ItemNumber);
            if (one == null)
            {
                one = new MedicalPlanDetailsDTO()
                {
                    Code = MedicalPlanDto.MedicalPlanCode,
                    ItemCode = projectCodeDto.ItemNumber,
                    DepartmentCode = projectCodeDto.DepartmentCode,
                    DisplayOrder = projectCodeDto.DisplayOrder
                };
                MedicalPlanDetailsDtoList.Add(one);
            }
            var medicalPlanTypeDto = MedicalPlanDto;
            medicalPlanTypeDto.Price = medicalPlanTypeDto.Price.ToDecimal() + projectCodeDto.UnitPrice.ToDecimal();
            MedicalPlanDto = medicalPlanTypeDto;
            SelectedItems.Insert(0, projectCodeDto);
            ProjectCodeList.Remove(projectCodeDto);
        });

        /// <summary>
        /// Copies the edited name and pinyin into the plan, checks that the name and package type
        /// are not null, asks for confirmation, then saves the plan and rewrites its detail rows.
        /// </summary>
        public DelegateCommand SaveMedicalPlanCmd => _saveMedicalPlanCmd = new DelegateCommand(async () =>
        {
            MedicalPlanDto.MedicalPlanName = MedicalPlanName;
            MedicalPlanDto.PinyinAbbreviation = PinyinAbbreviation;
            // Only null is rejected; an empty name passes this check.
            if (MedicalPlanDto.MedicalPlanName == null)
            {
                NotificationExtensions.WarningNotificationWindow("提示", "套餐名称不能为空");
                return;

            }
            if (MedicalPlanDto.PackageType == null)
            {
                NotificationExtensions.WarningNotificationWindow("提示", "适用性别不能为空");
                return;
            }

            if (
             DevExpress.Xpf.Core.DXMessageBox.Show($"是否保存{MedicalPlanDto.MedicalPlanName}?", "对话框标题",
                 System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Question) ==
             System.Windows.MessageBoxResult.OK
            )
            {
                await _medicalPlanClientServices.SaveMedicalPlans(MedicalPlanDto);
                // Stored details are deleted after the plan is saved and before the new rows are
                // written, so items no longer selected are not written again.
                await _medicalPlanClientServices.DelMedicalPlanDetails(MedicalPlanDto);
                var medicalPlanDetailsDtos = new List<MedicalPlanDetailsDTO>();
                // Each selected item's row is looked up by item number, and the list follows
                // SelectedItems order, which puts the most recently added items first.
                foreach (var selectedItem in SelectedItems)
                {
                    var one = MedicalPlanDetailsDtoList.FirstOrDefault(q => q.ItemCode == selectedItem.ItemNumber);
                    medicalPlanDetailsDtos.Add(one);
                }
                await _medicalPlanClientServices.SaveMedicalPlanDetails(medicalPlanDetailsDtos);
                // Refreshes the plan list so a new or renamed plan shows up.
                GetMedicalPlanCodes();
                NotificationExtensions.SuccessNotificationWindow("提示", "保存成功");
            }
        });

        /// <summary>
        /// After confirmation, deletes the current plan and its details, then resets the current
        /// plan, selection and detail rows and refreshes both lists.
        /// </summary>
        public DelegateCommand DelMedicalPlanCmd => _delMedicalPlanCmd = new DelegateCommand(async () =>
        {
            if (
            DevExpress.Xpf.Core.DXMessageBox.Show($"是否删除{MedicalPlanDto.MedicalPlanName}?", "对话框标题",
                System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Question) ==
            System.Windows.MessageBoxResult.OK
            )
            {
                // The name is kept here because MedicalPlanDto is replaced before the success
                // message is shown.
                var medicalPlanName = MedicalPlanDto.MedicalPlanName;
                await _medicalPlanClientServices.DelMedicalPlan(MedicalPlanDto);
                await _medicalPlanClientServices.DelMedicalPlanDetails(MedicalPlanDto);
                MedicalPlanDto = new MedicalPlanTypeDTO();
                GetMedicalPlanCodes();
                // Runs against the new, empty plan, so it returns early if that plan's code is
                // null.
                GetProjectCodeList();
                SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                MedicalPlanDetailsDtoList = new List<MedicalPlanDetailsDTO>();
                DevExpress.Xpf.Core.DXMessageBox.Show($"删除{medicalPlanName}成功", "对话框标题",
                    System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Information);
            }
        });

        /// <summary>
        /// Stores the chosen department and rebuilds the item list; choosing the 全部 entry shows
        /// items of every department.
        /// </summary>
        public DelegateCommand<DepartmentCodeDTO> SelectDeptCmd => _selectDeptCmd = new DelegateCommand<DepartmentCodeDTO>(async (departmentCodeDto) =>
        {
            DepartmentCodeDto = departmentCodeDto;
            GetProjectCodeList();
        });
        #endregion

        #region 属性变化

        public virtual List<DepartmentCodeDTO> DepartmentCodeList
        {
            get => _departmentCodeList;
            set
            {
                _departmentCodeList = value;
                RaisePropertyChanged("DepartmentCodeList");
            }
        }

        /// <summary>
        /// Each change re-runs the plan search.
        /// </summary>
        public virtual string SearchMedicalPlanName
        {
            get => _searchMedicalPlanName;
            set
            {
                _searchMedicalPlanName = value;
                RaisePropertyChanged("SearchMedicalPlanName");
                GetMedicalPlanCodes();
            }
        }

        /// <summary>
        /// Each change rebuilds the item list and reloads the departments through
        /// GetProjectCodeList without waiting for it.
        /// </summary>
        public virtual string SearchProjectCodeName
        {
            get => _searchProjectCodeName;
            set
            {
                _searchProjectCodeName = value;
                RaisePropertyChanged("SearchProjectCodeName");
                GetProjectCodeList();
            }
        }

        /// <summary>
        /// There is no equality check, so assigning the same plan still raises a change; the add
        /// and cancel commands rely on this to show the new price.
        /// </summary>
        public MedicalPlanTypeDTO MedicalPlanDto
        {
            get => _medicalPlanDto;
            set
            {
                _medicalPlanDto = value;

                RaisePropertyChanged("MedicalPlanDto");
            }
        }

        public virtual ObservableCollection<MedicalPlanTypeDTO> MedicalPlanDtolist
        {
            get => _medicalPlanDtolist;
            set
            {
                _medicalPlanDtolist = value;
                RaisePropertyChanged("MedicalPlanDtolist");
            }
        }

        /// <summary>
        /// Detail rows of the current plan; the add, cancel and save commands find rows in it by
        /// item number.
        /// </summary>
        public virtual List<MedicalPlanDetailsDTO> MedicalPlanDetailsDtoList
        {
            get => _medicalPlanDetailsDtoList;
            set
            {
                _medicalPlanDetailsDtoList = value;
                RaisePropertyChanged("MedicalPlanDetailsDtoList");
            }
        }

        public virtual ObservableCollection<PEItemCodeDTO> ProjectCodeList
        {
            get => _projectCodeList;
            set
            {
                _projectCodeList = value;
                RaisePropertyChanged("ProjectCodeList");
            }
        }

        public virtual ObservableCollection<PEItemCodeDTO> SelectedItems
        {
            get => _selectedItems;
            set
            {
                _selectedItems = value;
                RaisePropertyChanged("SelectedItems");
            }
        }

        /// <summary>
        /// Employees used to turn a reviser's job number into a display name.
        /// </summary>
        public List<HREmployeeDTO> RegistrantList {
            get => _registrantList;
            set {
                _registrantList = value;
                RaisePropertyChanged("RegistrantList");
            }
        }

        public virtual List<PECodeDictDTO> CodeDictList
        {
            get => _codeDictList;
            set
            {
                _codeDictList = value;
                RaisePropertyChanged("CodeDictList");
            }
        }

        public virtual List<PECodeDictDTO> SexList
        {
            get => _sexList;
            set
            {
                _sexList = value;
                RaisePropertyChanged("SexList");
            }
        }

        public virtual DepartmentCodeDTO DepartmentCodeDto
        {
            get => _departmentCodeDto;
            set
            {
                _departmentCodeDto = value;
                RaisePropertyChanged("DepartmentCodeDto");
            }
        }
        /// <summary>
        /// Setting the name rebuilds PinyinAbbreviation from it before the name change is raised.
        /// </summary>
        public string MedicalPlanName
        {
            get => _medicalPlanName;
            set
            {
                _medicalPlanName = value;
                GeneratePinyin(value);
                RaisePropertyChanged("MedicalPlanName");
            }
        }
        /// <summary>
        /// Upper-cases the PinYin result and keeps at most six characters, e.g. a result of
        /// "abcdefgh" becomes "ABCDEF".
        /// </summary>
        private void GeneratePinyin(string unitName)
        {
            PinyinAbbreviation = unitName.PinYin().ToUpper();
            if (PinyinAbbreviation.Length > 6)
            {
                PinyinAbbreviation = unitName.PinYin().ToUpper().Substring(0, 6);
            }
        }
        public string PinyinAbbreviation
        {
            get => _pinyinAbbreviation;
            set
            {
                _pinyinAbbreviation = value;
                RaisePropertyChanged("PinyinAbbreviation");
            }
        }

        public ObservableCollection<PECodeDictDTO> RegisterType2Dtos
        {
            get => _registerType2Dtos;
            set
            {
                _registerType2Dtos = value;
                RaisePropertyChanged("RegisterType2Dtos");
            }
        }

        #endregion

        #region 字段

        /// <summary>
        /// Backing fields for the commands; each is overwritten whenever its property is read.
        /// </summary>
        private DelegateCommand _addMedicalPlanCmd;
        private DelegateCommand _replicationAddMedicalPlanCmd;
        private DelegateCommand<MedicalPlanTypeDTO> _detailedMedicalPlanCmd;
        private DelegateCommand<PEItemCodeDTO> _cancelProjectCodeCmd;
        private DelegateCommand<PEItemCodeDTO> _addProjectCodeCmd;
        private DelegateCommand _saveMedicalPlanCmd;
        private DelegateCommand _delMedicalPlanCmd;
        private DelegateCommand<DepartmentCodeDTO> _selectDeptCmd;
        /// <summary>
        /// Starts as an empty plan so GetProjectCodeList can read its code during Init without a
        /// null check.
        /// </summary>
        private MedicalPlanTypeDTO _medicalPlanDto = new MedicalPlanTypeDTO();//当前选择体检套餐
        private ObservableCollection<MedicalPlanTypeDTO> _medicalPlanDtolist = new ObservableCollection<MedicalPlanTypeDTO>();
        private List<MedicalPlanDetailsDTO> _medicalPlanDetailsDtoList = new List<MedicalPlanDetailsDTO>();
        private ObservableCollection<PEItemCodeDTO> _projectCodeList = new ObservableCollection<PEItemCodeDTO>();
        private ObservableCollection<PEItemCodeDTO> _selectedItems = new ObservableCollection<PEItemCodeDTO>();

        private List<HREmployeeDTO> _registrantList = new List<HREmployeeDTO>();

        private List<PECodeDictDTO> _codeDictList = new List<PECodeDictDTO>();
        private List<PECodeDictDTO> _sexList = new List<PECodeDictDTO>();

        /// <summary>
        /// Null until GetProjectCodeList gets past its early return and loads the departments.
        /// </summary>
        private List<DepartmentCodeDTO> _departmentCodeList;//科室信息
        /// <summary>
        /// Null until a department is chosen or GetProjectCodeList sets the 全部 default.
        /// </summary>
        private DepartmentCodeDTO _departmentCodeDto;//科室信息

        private string _searchMedicalPlanName;
        private string _searchProjectCodeName;
        private string _medicalPlanName;
        private string _pinyinAbbreviation ;

        private ObservableCollection<PECodeDictDTO> _registerType2Dtos = new ObservableCollection<PECodeDictDTO>();//体检登记类型2
        #endregion
    }
}
