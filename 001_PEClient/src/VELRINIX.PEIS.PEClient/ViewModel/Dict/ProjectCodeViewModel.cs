/*
 * A WPF view model that edits examination item codes one department at a time, together with each
 * item's result options, reference values and LIS contrast record. Loading a department list and
 * the code dictionary starts in the constructor; choosing a department lists its items and
 * prepares a new draft item with the next free item number. Selecting an item loads its results,
 * reference values and LIS contrast, and the modal edit windows for results and reference values
 * work on the selected entries. Saving or deleting an item reloads the department's list and
 * starts a fresh draft. The selected department, item, result and reference value live in
 * properties that every command reads, so most commands do nothing until the matching selection
 * has been made.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.ClientInfrastructure.Extensions;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.View.Dict;
using MessageBox = System.Windows.MessageBox;

namespace VELRINIX.PEIS.PEClient.ViewModel.Dict
{
    /// <summary>
    /// Works through the injected client services and exposes bindable properties and
    /// DelegateCommands. Each property setter raises PropertyChanged with the property's name as a
    /// string, so renaming a property means changing that string too.
    /// </summary>
    public class ProjectCodeViewModel : ViewModelBase
    {
        /// <summary>
        /// Client services received through the constructor, one for each kind of record this
        /// screen loads or saves.
        /// </summary>
        private readonly DepartmentCodeClientServices _departmentCodeClientServices;
        private readonly MedicalPlanClientServices _medicalPlanClientServices;
        private readonly PECodeDictClientServices _codeDictClientServices;
        private readonly ProjectResultsClientServices _projectResultsClientServices;
        private readonly DiseaseSituationClientServices _diseaseSituationClientServices;
        private readonly MedicalAdvicesClientServices _medicalAdvicesClientServices;
        private readonly ItemReferenceValueClientServices _itemReferenceValueClientServices;
        private readonly LISContrastClientServices _lISContrastClientServices;

        public ProjectCodeViewModel(
            DepartmentCodeClientServices departmentCodeClientServices,
            MedicalPlanClientServices medicalPlanClientServices,
            PECodeDictClientServices codeDictClientServices,
            ProjectResultsClientServices projectResultsClientServices,
            DiseaseSituationClientServices diseaseSituationClientServices,
            MedicalAdvicesClientServices medicalAdvicesClientServices,
            ItemReferenceValueClientServices itemReferenceValueClientServices,
            LISContrastClientServices lISContrastClientServices)
        {
            this._departmentCodeClientServices = departmentCodeClientServices;
            this._medicalPlanClientServices = medicalPlanClientServices;
            this._codeDictClientServices = codeDictClientServices;
            this._projectResultsClientServices = projectResultsClientServices;
            this._diseaseSituationClientServices = diseaseSituationClientServices;
            this._medicalAdvicesClientServices = medicalAdvicesClientServices;
            this._itemReferenceValueClientServices = itemReferenceValueClientServices;
            this._lISContrastClientServices = lISContrastClientServices;
            // Init is async void and is not awaited, so the constructor returns before the
            // department and dictionary lists arrive; bindings see those lists fill in later.
            Init();
        }

        private async void Init()
        {
            var departments = await this._departmentCodeClientServices.GetAllDepartmentCode();
            // Sort is converted with ToInt so that departments come out in numeric order rather
            // than string order; for example, 10 sorts after 9.
            this.DepartmentCodeList = new ObservableCollection<DepartmentCodeDTO>(departments.OrderBy(q => q.Sort.ToInt()));
            this.CodeDictList = await this._codeDictClientServices.GetAllCodeDicts();
            // This must run after CodeDictList has been assigned, because the lookup searches that
            // list.
            this.SexList = GetPECodeDictDtoByPidPinyin("XB");
        }

        /// <summary>
        /// Finds the root dictionary entry (ParentId 0) whose PinyinCode matches and returns its
        /// direct children. For example, if the matching root has Id 5, the result is every entry
        /// with ParentId 5. A missing root gives null, and an exception during the search gives an
        /// empty list, so callers must handle both.
        /// </summary>
        public List<PECodeDictDTO> GetPECodeDictDtoByPidPinyin(string pinyin)
        {
            try
            {
                var codeDict = CodeDictList.FirstOrDefault(q => q.PinyinCode == pinyin && q.ParentId == 0);
                if (codeDict == null)
                {
                    return null;
                }
                return CodeDictList.Where(q => q.ParentId == codeDict.Id).ToList();
            }
            catch (Exception)
            {
                return new List<PECodeDictDTO>();
            }
        }

        #region 科室命令

        private DelegateCommand<DepartmentCodeDTO> _detailedDeptCmd;

        /// <summary>
        /// Runs when a department is chosen: it stores the department and then builds a new draft
        /// item for it. AddItemCode is async void and is not awaited, so the lines after it run
        /// before the draft and the item list are ready.
        /// </summary>
        public DelegateCommand<DepartmentCodeDTO> DetailedDeptCmd => _detailedDeptCmd =
            new DelegateCommand<DepartmentCodeDTO>(async departmentCodeDto =>
            {
                DepartmentCodeDto = departmentCodeDto;
                AddItemCode();
                // Clears the result selection and the results list left over from the previously
                // selected department's item.
                ProjectResultsDto = null;
                ItemResultsList = new ObservableCollection<ProjectResultsDTO>();
                // Setting this to null goes through the SearchProjectName setter, which filters
                // the full item list down to the newly selected department.
                SearchProjectName = null;
            });
        #endregion

        #region 详细信息
        private DelegateCommand<PEItemCodeDTO> _detailedPEItemCodeCmd;
        /// <summary>
        /// Makes the clicked item current and loads its related data. A null argument only clears
        /// the selected result, and the other selections stay as they were.
        /// </summary>
        public DelegateCommand<PEItemCodeDTO> DetailedPEItemCodeCmd => _detailedPEItemCodeCmd =
            new DelegateCommand<PEItemCodeDTO>(async (peItemCodeDto) =>
            {
                if (peItemCodeDto != null)
                {
                    ProjectCodeDto = peItemCodeDto;
                    EntryName = peItemCodeDto.EntryName;
                    // This assignment must come after EntryName, because the EntryName setter
                    // regenerates PinyinAbbreviation from the name; this order keeps the stored
                    // abbreviation instead.
                    PinyinAbbreviation = peItemCodeDto.PinyinAbbreviation;
                    // Both loads are async void and not awaited, so the two lists refresh in the
                    // background while the LIS contrast request below is awaited.
                    GetItemResultsList();
                    GetItemReferenceValueList();
                    LisContrast = await _lISContrastClientServices.GetLisContrast(peItemCodeDto.ItemNumber);
                    // When no LIS contrast has a PEItemCode yet, the current item's number is
                    // filled in, so that a later SaveLisContrast links the record to this item.
                    if (LisContrast.PEItemCode == null)
                        LisContrast.PEItemCode = peItemCodeDto.ItemNumber;
                }
                else
                {
                    ProjectResultsDto = null;
                }
            });
        #endregion

        /// <summary>
        /// Lists every non-combination item from all departments. Items whose Combination is "1"
        /// are left out, and the same filter appears wherever items are listed.
        /// </summary>
        public void GetAllProjectCodeDtoList()
        {
            PEItemCodeDtoList = new ObservableCollection<PEItemCodeDTO>(
                _medicalPlanClientServices.GetAllProjectCodeDtoList().Where(q => q.Combination != "1"));
        }

        /// <summary>
        /// Loads the items of the selected department and drops combination items.
        /// DepartmentCodeDto must not be null here, because its DeptCode is trimmed before the
        /// call.
        /// </summary>
        public async System.Threading.Tasks.Task GetProjectCodeDtoList()
        {
            var peItemCodeDtoList = await _medicalPlanClientServices.GetProjectCodeDtoList(DepartmentCodeDto.DeptCode.Trim());
            this.PEItemCodeDtoList = new ObservableCollection<PEItemCodeDTO>(peItemCodeDtoList);
            this.PEItemCodeDtoList = new ObservableCollection<PEItemCodeDTO>(this.PEItemCodeDtoList.Where(q => q.Combination != "1"));
        }

        #region 项目结果命令
        private DelegateCommand _addItemCodeCmd;

        /// <summary>
        /// Replaces ItemResultsList with the results stored for the current item, and does nothing
        /// when no item is selected.
        /// </summary>
        public async void GetItemResultsList()
        {
            if (ProjectCodeDto == null)
            {
                return;
            }
            var itemResultsList = await _projectResultsClientServices.GetProjectResults(ProjectCodeDto.ItemNumber);
            ItemResultsList = new ObservableCollection<ProjectResultsDTO>(itemResultsList);
        }

        /// <summary>
        /// Replaces ItemReferenceValueList with the reference values of the current item, and does
        /// nothing when no item is selected.
        /// </summary>
        public async void GetItemReferenceValueList()
        {
            if (ProjectCodeDto == null)
            {
                return;
            }
            var itemReferenceValueList = await _itemReferenceValueClientServices.GetItemReferenceValueList(ProjectCodeDto.ItemNumber);
            ItemReferenceValueList = new ObservableCollection<PEItemReferenceValueDTO>(itemReferenceValueList);
        }

        /// <summary>
        /// Starts a new draft item, but only after a department has been chosen, because
        /// AddItemCode builds the draft from the department's code.
        /// </summary>
        public DelegateCommand AddItemCodeCmd => _addItemCodeCmd = new DelegateCommand(async () =>
        {
            if (DepartmentCodeDto == null)
            {
                return;
            }
            AddItemCode();
        });


        private DelegateCommand<ProjectResultsDTO> _detailedItemResultsCmd;
        /// <summary>
        /// Makes the clicked result current and broadcasts its IsDiseaseTxt through the default
        /// Messenger with the token "IsDisease"; only recipients registered for that token receive
        /// it.
        /// </summary>
        public DelegateCommand<ProjectResultsDTO> DetailedItemResultsCmd => _detailedItemResultsCmd =
            new DelegateCommand<ProjectResultsDTO>(async (projectResultsDto) =>
            {
                if (projectResultsDto == null)
                {
                    return;
                }

                ProjectResultsDto = projectResultsDto;
                Messenger.Default.Send(projectResultsDto.IsDiseaseTxt, "IsDisease");
            });
        #endregion

        #region 添加项目结果命令
        private DelegateCommand _addProjectResultsCmd;

        public DelegateCommand AddProjectResultsCmd => _addProjectResultsCmd = new DelegateCommand(async () =>
        {
            // A draft made by AddItemCode gets an item number that is not yet in
            // PEItemCodeDtoList, so this lookup fails for it and the command stops there.
            if (ProjectCodeDto == null || PEItemCodeDtoList?.FirstOrDefault(q => q.ItemNumber == ProjectCodeDto.ItemNumber)
                == null) //如果是新的就不执行
            {
                return;
            }
            AddProjectResults();
        });
        /// <summary>
        /// Prepares a new result for the current item and opens the edit window for it. The results
        /// are reloaded first, so that the next display order is based on what is stored.
        /// </summary>
        private async void AddProjectResults()
        {
            ItemResultsList = new ObservableCollection<ProjectResultsDTO>(await _projectResultsClientServices.GetProjectResults(ProjectCodeDto.ItemNumber));
            var projectResultsDto = new ProjectResultsDTO();
            if (ItemResultsList.Count > 0)
            {
                // The new display order is one more than the current maximum. For example, orders
                // 1, 2 and 4 give "5", and an item with no results starts at "1".
                projectResultsDto.DisplayOrder =
                    (ItemResultsList.Max(q => q.DisplayOrder.ToInt()) + 1).ToString();
            }
            else
            {
                projectResultsDto.DisplayOrder = "1";
            }
            projectResultsDto.ProjectNumber = ProjectCodeDto.ItemNumber;
            ProjectResultsDto = projectResultsDto;

            //新增 机器输出结果选项
            var editView = new EditProjectResultsView();
            // The edit view model is resolved separately from the window and receives the new
            // result and the department through Init before the modal dialog opens.
            var vm = ViewModelLocator.Resolve<EditProjectResultsViewModel>();
            editView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            vm.Init(ProjectResultsDto, DepartmentCodeDto);
            editView.ShowDialog();
        }
        #endregion
        #region 修改项目结果
        private DelegateCommand _updateProjectResultsCmd;

        /// <summary>
        /// Opens the result edit window for the selected ProjectResultsDto; the same existence
        /// check as for adding keeps draft items out.
        /// </summary>
        public DelegateCommand UpdateProjectResultsCmd => _updateProjectResultsCmd = new DelegateCommand(async () =>
        {
            if (ProjectCodeDto == null || PEItemCodeDtoList?.FirstOrDefault(q => q.ItemNumber == ProjectCodeDto.ItemNumber)
                == null) //如果是新的就不执行
            {
                return;
            }

            var editView = new EditProjectResultsView();
            var vm = ViewModelLocator.Resolve<EditProjectResultsViewModel>();
            vm.Init(ProjectResultsDto, DepartmentCodeDto);
            editView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            editView.ShowDialog();
        });
        #endregion

        #region 删除项目结果命令

        private DelegateCommand _delProjectResultsCmd;

        /// <summary>
        /// Asks for confirmation first and only then checks whether a result is selected, so the
        /// prompt can appear even when there is nothing to delete.
        /// </summary>
        public DelegateCommand DelProjectResultsCmd => _delProjectResultsCmd = new DelegateCommand(async () =>
        {
            var result = VELRINIX.PEIS.ClientInfrastructure.Extensions.MessageBoxExtensions.DeleteWarn("确定删除？");
            if (result == MessageBoxResult.Yes)
            {
                if (ProjectResultsDto == null)
                {
                    return;
                }

                await _projectResultsClientServices.DelProjectResult(ProjectResultsDto);
                // Reloads the results list after the delete has completed, so that the removed
                // entry disappears.
                GetItemResultsList();
            }
        });
        #endregion
        #region 参考值
        private DelegateCommand _addReferenceValueCmd;

        public DelegateCommand AddReferenceValueCmd => _addReferenceValueCmd = new DelegateCommand(async () =>
        {
            if (ProjectCodeDto == null)
            {
                return;
            }
            AddReferenceValue();
        });
        private DelegateCommand _updateReferenceValueCmd;

        /// <summary>
        /// Opens the edit window for the selected reference value and reloads the list once the
        /// modal dialog closes.
        /// </summary>
        public DelegateCommand UpdateReferenceValueCmd => _updateReferenceValueCmd = new DelegateCommand(async () =>
        {
            if (ItemReferenceValue == null)
            {
                return;
            }
            var editView = new EditReferenceValueView();
            var vm = ViewModelLocator.Resolve<EditReferenceValueViewModel>();
            vm.Init(ItemReferenceValue);
            editView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            editView.ShowDialog();
            GetItemReferenceValueList();
        });

        /// <summary>
        /// Reloads the item's reference values, makes a new one with the next sort number, and
        /// edits it in the modal window. The list is reloaded again after the window closes to pick
        /// up what was saved.
        /// </summary>
        private async void AddReferenceValue()
        {
            ItemReferenceValueList = new ObservableCollection<PEItemReferenceValueDTO>(await _itemReferenceValueClientServices.GetItemReferenceValueList(ProjectCodeDto.ItemNumber));
            var peItemReferenceValueDto = new PEItemReferenceValueDTO();
            if (ItemReferenceValueList.Count > 0)
            {
                // The next sort number is one more than the highest existing Sort. For example,
                // sorts 1 and 3 give 4, and an empty list starts at 1.
                peItemReferenceValueDto.Sort =
                        (ItemReferenceValueList.Max(q => q.Sort.ToInt()) + 1);
            }
            else
            {
                peItemReferenceValueDto.Sort = 1;
            }
            peItemReferenceValueDto.ItemNumber = ProjectCodeDto.ItemNumber;
            ItemReferenceValue = peItemReferenceValueDto;

            var editView = new EditReferenceValueView();
            var vm = ViewModelLocator.Resolve<EditReferenceValueViewModel>();
            vm.Init(ItemReferenceValue); 
            editView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            editView.ShowDialog();
            GetItemReferenceValueList();
        }
        private DelegateCommand _saveReferenceValueCmd;

        /// <summary>
        /// Saves the selected reference value directly, without opening a window, and does nothing
        /// when none is selected.
        /// </summary>
        public DelegateCommand SaveReferenceValueCmd => _saveReferenceValueCmd = new DelegateCommand(async () =>
        {
            if (ItemReferenceValue != null)
            {
                // Before saving, the update time and the logged-in user's id and name are written
                // onto the value.
                ItemReferenceValue.UpdateTime = DateTime.Now;
                ItemReferenceValue.UpdatorId = LoginUserInstanceModel.UserId;
                ItemReferenceValue.UpdatorName = LoginUserInstanceModel.UserName;
                await _itemReferenceValueClientServices.SavePEItemReferenceValue(ItemReferenceValue);
                GetItemReferenceValueList();
            }
        });
        #endregion

        #region 参考值选择详细设置
        private DelegateCommand<PEItemReferenceValueDTO> _detailedReferenceValueCmd;

        public DelegateCommand<PEItemReferenceValueDTO> DetailedReferenceValueCmd => _detailedReferenceValueCmd =
            new DelegateCommand<PEItemReferenceValueDTO>(async (peItemReferenceValueDto) =>
            {
                // Only records the clicked reference value; the update, save and delete commands
                // act on this selection.
                ItemReferenceValue = peItemReferenceValueDto;
            });
        #endregion
        #region 删除 参考值
        private DelegateCommand _delReferenceValueCmd;

        public DelegateCommand DelReferenceValueCmd => _delReferenceValueCmd = new DelegateCommand(async () =>
        {
            var result = MessageBoxExtensions.DeleteWarn("确定删除？");
            if (result == MessageBoxResult.Yes)
            {
                if (ItemReferenceValue == null)
                {
                    return;
                }
                await _itemReferenceValueClientServices.DelpeItemReferenceValue(ItemReferenceValue);
                // The reload is async void and not awaited, so the success message can appear
                // before the list has refreshed.
                GetItemReferenceValueList();
                MessageBoxExtensions.Info("删除成功");
            }
        });
        #endregion
        #region 保存项目编码
        /// <summary>
        /// Builds a new, not yet saved item for the selected department and makes it current. Its
        /// number must be unique among all items, combinations included.
        /// </summary>
        private async void AddItemCode()
        {
            // Setting EntryName also regenerates PinyinAbbreviation through GeneratePinyin.
            EntryName = null;
            // This full list is not filtered by Combination, so the uniqueness check below also
            // avoids numbers used by combination items.
            var combinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllProjectCodeDtoList());
            // Refreshes PEItemCodeDtoList for the department, so the maximum below is taken over
            // the department's current non-combination items.
            await GetProjectCodeDtoList();
            var projectCodeDto = new PEItemCodeDTO();
            if (PEItemCodeDtoList.Count > 0)
            {
                // The new number is the department's highest numeric item number plus one. For
                // example, items "1001" and "1005" give "1006", and if "1006" already exists
                // anywhere in the full list the loop moves on to "1007".
                projectCodeDto.ItemNumber = (PEItemCodeDtoList.Max(q => q.ItemNumber.ToInt()) + 1).ToString();
                var peItemCodeDto = combinationList.FirstOrDefault(q => q.ItemNumber == projectCodeDto.ItemNumber);
                while (peItemCodeDto != null)
                {
                    projectCodeDto.ItemNumber = (projectCodeDto.ItemNumber.ToInt() + 1).ToString();
                    peItemCodeDto = combinationList.FirstOrDefault(q => q.ItemNumber == projectCodeDto.ItemNumber);
                }
            }
            else
            {
                // A department without items starts from its trimmed code followed by "0001". For
                // example, code "12" gives "120001", and if that is taken the loop tries "120002".
                projectCodeDto.ItemNumber = DepartmentCodeDto.DeptCode.Trim() + "0001";
                var peItemCodeDto = combinationList.FirstOrDefault(q => q.ItemNumber == projectCodeDto.ItemNumber);
                while (peItemCodeDto != null)
                {
                    projectCodeDto.ItemNumber = (projectCodeDto.ItemNumber.ToInt() + 1).ToString();
                    peItemCodeDto = combinationList.FirstOrDefault(q => q.ItemNumber == projectCodeDto.ItemNumber);
                }
            }

            // A new LIS contrast is created for the draft and linked to its number, so saving the
            // item also saves a matching contrast record.
            this.LisContrast = new LisContrastDTO();
            LisContrast.PEItemCode = projectCodeDto.ItemNumber;

            // The draft is stamped with the current user and time, gets the department's trimmed
            // code, and has Combination "0" and Sex "3" preset.
            projectCodeDto.LastReviser = LoginUserInstanceModel.UserId;
            projectCodeDto.LastModifiedDate = DateTime.Now;
            projectCodeDto.DepartmentCode = DepartmentCodeDto.DeptCode.Trim();
            projectCodeDto.Combination = "0";
            projectCodeDto.Sex = "3";
            ProjectCodeDto = projectCodeDto;
        }

        private DelegateCommand _saveItemCodeCmd;

        /// <summary>
        /// Saves the current item and its LIS contrast after confirmation, then refreshes the list
        /// and moves on to a fresh draft.
        /// </summary>
        public DelegateCommand SaveItemCodeCmd => _saveItemCodeCmd = new DelegateCommand(async () =>
        {
            var result = MessageBoxExtensions.Confrim("确定保存？");
            if (result == MessageBoxResult.Yes)
            {
                // The name is checked after the confirmation prompt, so a blank name warns and
                // returns without saving.
                if (string.IsNullOrEmpty(EntryName))
                {
                    NotificationExtensions.WarningNotificationWindow("提示", "名称不能为空");
                    return;
                }
                if (ProjectCodeDto != null)
                {
                    // The name and abbreviation are edited through separate properties, so they
                    // are copied into the item before it is sent.
                    ProjectCodeDto.EntryName = EntryName;
                    ProjectCodeDto.PinyinAbbreviation = PinyinAbbreviation;
                    await _medicalPlanClientServices.SaveProjectCodeDto(ProjectCodeDto);
                    await _lISContrastClientServices.SaveLisContrast(LisContrast);
                    // AddItemCode reloads the department list itself, so this first reload only
                    // matters for code that reads the list before that finishes.
                    await GetProjectCodeDtoList();
                    AddItemCode();
                    // Assigning an empty string runs the SearchProjectName setter, which rebuilds
                    // the list for the department without any search filter.
                    SearchProjectName = "";
                }
                
            }
        });
        #endregion
        #region  删除项目编码
        private DelegateCommand _delItemCodeCmd;

        /// <summary>
        /// Deletes the current item after confirmation, then reloads the department's items and
        /// replaces the selection with a new draft.
        /// </summary>
        public DelegateCommand DelItemCodeCmd => _delItemCodeCmd = new DelegateCommand(async () =>
        {
            var result = MessageBoxExtensions.DeleteWarn("确定删除？");
            if (result == MessageBoxResult.Yes)
            {
                if (ProjectCodeDto != null)
                {
                    await _medicalPlanClientServices.DelProjectCodeDto(ProjectCodeDto);
                    await GetProjectCodeDtoList();
                    AddItemCode();
                }
            }
        });
        #endregion

        /// <summary>
        /// Always fetches all departments again and then narrows them to names containing the
        /// trimmed search text. Null or whitespace-only text leaves the full sorted list.
        /// </summary>
        public async void SearchDept()
        {
            var departments = await this._departmentCodeClientServices.GetAllDepartmentCode();
            this.DepartmentCodeList = new ObservableCollection<DepartmentCodeDTO>(departments.OrderBy(q => q.Sort.ToInt()));

            if (SearchDeptName == null)
            {
                return;
            }
            // The comparison uses Contains on the name, which is case-sensitive.
            if (!string.IsNullOrEmpty(SearchDeptName.Trim()))
            {
                this.DepartmentCodeList = new ObservableCollection<DepartmentCodeDTO>(this.DepartmentCodeList.Where(q => q.DeptName.Contains(this.SearchDeptName.Trim())));
            }
        }

        #region 属性
        private ObservableCollection<PEItemCodeDTO> _peItemCodeDtoList;

        public virtual ObservableCollection<PEItemCodeDTO> PEItemCodeDtoList
        {
            get => _peItemCodeDtoList;
            set
            {
                _peItemCodeDtoList = value;
                RaisePropertyChanged("PEItemCodeDtoList");
            }
        }
        private ObservableCollection<DepartmentCodeDTO> _departmentCodeList;

        public virtual ObservableCollection<DepartmentCodeDTO> DepartmentCodeList
        {
            get => _departmentCodeList;
            set
            {
                _departmentCodeList = value;
                RaisePropertyChanged("DepartmentCodeList");
            }
        }

        private string _searchProjectName;

        /// <summary>
        /// Setting the search text rebuilds PEItemCodeDtoList from the full item list rather than
        /// from the list currently shown, so each search starts from all items.
        /// </summary>
        public string SearchProjectName
        {
            get => _searchProjectName;
            set
            {
                _searchProjectName = value;
                if (!string.IsNullOrEmpty(value))
                {
                    // With text but no department, the setter returns before raising
                    // PropertyChanged for SearchProjectName and leaves the list unchanged.
                    if (DepartmentCodeDto == null)
                    {
                        return;
                    }
                    PEItemCodeDtoList = new ObservableCollection<PEItemCodeDTO>(
                        _medicalPlanClientServices.GetAllProjectCodeDtoList().Where(q => q.Combination != "1"));
                    PEItemCodeDtoList = new ObservableCollection<PEItemCodeDTO>(PEItemCodeDtoList.Where(q =>
                        q.DepartmentCode?.Trim() == DepartmentCodeDto.DeptCode.Trim()).ToList());
                    // An item is kept when its name contains the text (case-sensitive), when its
                    // upper-cased abbreviation contains the upper-cased text, or when its
                    // abbreviation is empty. For example, "xt" matches the abbreviation "XTPT".
                    PEItemCodeDtoList = new ObservableCollection<PEItemCodeDTO>(PEItemCodeDtoList.Where(q =>
                        q.EntryName.Contains(value) || (string.IsNullOrEmpty(q.PinyinAbbreviation) || q.PinyinAbbreviation.ToUpper().Contains(value.ToUpper()))).ToList());
                }
                else
                {
                    // With no text, the list is reset to the department's items, or emptied when
                    // no department is selected.
                    PEItemCodeDtoList = new ObservableCollection<PEItemCodeDTO>(
                        _medicalPlanClientServices.GetAllProjectCodeDtoList().Where(q => q.Combination != "1"));
                    if (DepartmentCodeDto == null)
                    {
                        PEItemCodeDtoList = new ObservableCollection<PEItemCodeDTO>();
                    }
                    else
                    {
                        PEItemCodeDtoList = new ObservableCollection<PEItemCodeDTO>(PEItemCodeDtoList.Where(q =>
                               q.DepartmentCode?.Trim() == DepartmentCodeDto.DeptCode.Trim()).ToList());
                    }
                }

                RaisePropertyChanged("SearchProjectName");
            }
        }

        private DepartmentCodeDTO _departmentCodeDto;

        public DepartmentCodeDTO DepartmentCodeDto
        {
            get => _departmentCodeDto;
            set
            {
                _departmentCodeDto = value;
                RaisePropertyChanged("DepartmentCodeDto");
            }
        }

        private PEItemCodeDTO _projectCodeDto;

        public PEItemCodeDTO ProjectCodeDto
        {
            get => _projectCodeDto;
            set
            {
                _projectCodeDto = value;
                RaisePropertyChanged("ProjectCodeDto");
            }
        }
        private string _entryName;

        /// <summary>
        /// Every assignment, including those from AddItemCode and from item selection, overwrites
        /// PinyinAbbreviation with a value generated from the name.
        /// </summary>
        public string EntryName
        {
            get => _entryName;
            set
            {
                _entryName = value;
                GeneratePinyin(value);
                RaisePropertyChanged("EntryName");
            }
        }
        /// <summary>
        /// Stores the upper-cased pinyin of the name, cut to at most six characters. For example, a
        /// seven-letter result "ABCDEFG" becomes "ABCDEF".
        /// </summary>
        private void GeneratePinyin(string unitName)
        {
            this.PinyinAbbreviation = unitName.PinYin().ToUpper();

            if (this.PinyinAbbreviation.Length > 6)
            {
                this.PinyinAbbreviation = unitName.PinYin().ToUpper().Substring(0, 6);
            }
        }

        private string _pinyinAbbreviation;
        public string PinyinAbbreviation
        {
            get => _pinyinAbbreviation;
            set
            {
                _pinyinAbbreviation = value;
                RaisePropertyChanged("PinyinAbbreviation");
            }
        }

        /// <summary>
        /// Starts as an empty list, so GetPECodeDictDtoByPidPinyin can search it before Init has
        /// finished loading the dictionary.
        /// </summary>
        private List<PECodeDictDTO> _codeDictList = new List<PECodeDictDTO>();

        public virtual List<PECodeDictDTO> CodeDictList
        {
            get => _codeDictList;
            set
            {
                _codeDictList = value;
                RaisePropertyChanged("CodeDictList");
            }
        }

        private List<PECodeDictDTO> _sexList = new List<PECodeDictDTO>();

        public virtual List<PECodeDictDTO> SexList
        {
            get => _sexList;
            set
            {
                _sexList = value;
                RaisePropertyChanged("SexList");
            }
        }
        private ObservableCollection<ProjectResultsDTO> _itemResultsList;

        public virtual ObservableCollection<ProjectResultsDTO> ItemResultsList
        {
            get => _itemResultsList;
            set
            {
                _itemResultsList = value;
                RaisePropertyChanged("ItemResultsList");
            }
        }
        private ProjectResultsDTO _projectResultsDTO;

        public virtual ProjectResultsDTO ProjectResultsDto
        {
            get { return _projectResultsDTO; }
            set
            {
                _projectResultsDTO = value;
                RaisePropertyChanged("ProjectResultsDto");
            }
        }

        private ObservableCollection<PEItemReferenceValueDTO> _itemReferenceValueList;

        public ObservableCollection<PEItemReferenceValueDTO> ItemReferenceValueList
        {
            get => _itemReferenceValueList;
            set
            {
                _itemReferenceValueList = value;
                RaisePropertyChanged("ItemReferenceValueList");
            }
        }

        private PEItemReferenceValueDTO _itemReferenceValue;

        public PEItemReferenceValueDTO ItemReferenceValue
        {
            get => _itemReferenceValue;
            set
            {
                _itemReferenceValue = value;
                RaisePropertyChanged("ItemReferenceValue");
            }
        }

        private LisContrastDTO _lisContrast;

        public LisContrastDTO LisContrast
        {
            get => _lisContrast;
            set
            {
                _lisContrast = value;
                RaisePropertyChanged("LisContrast");
            }
        }

        /// <summary>
        /// Starts empty rather than null, so SearchDept lists all departments until some text has
        /// been typed.
        /// </summary>
        private string _searchDeptName = "";
        public string SearchDeptName
        {
            get => _searchDeptName;
            set
            {
                _searchDeptName = value;
                RaisePropertyChanged("SearchDeptName");

                // Each change of the search text triggers a new department fetch through
                // SearchDept, which is async void and is not awaited.
                this.SearchDept();
            }
        }
        #endregion
    }
}
