/*
 * Backs a screen that builds groups of examination items for a unit. The user picks a unit from a
 * searchable list, the unit's record number is looked up into Batch, and the unit's groups for
 * that batch are listed. Selecting a group loads its detail rows and rebuilds CombinationList, the
 * pool of Sign "0" combination items minus those already in the group, so adding or deleting a
 * detail moves an item between the two lists. Copy commands open modal dialogs whose checked items
 * replace the details. Save writes the group, then its details, then reloads the list, and several
 * commands return early until a unit is chosen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Mvvm;
using VELRINIX.Infrastructure.Common;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.View.Dict;

namespace VELRINIX.PEIS.PEClient.ViewModel.Dict
{
    /// <summary>
    /// View model for unit grouping. Every command property builds a new DelegateCommand on each
    /// read and stores it in its backing field.
    /// </summary>
    public class UnitGrouViewModel : ViewModelBase
    {
        private readonly UnitClientServices _unitClientServices;
        private readonly UnitRecordClientServices _unitRecordClientServices;
        private readonly UnitGroupClientServices _unitGroupClientServices;
        private readonly UnitGroupDetailsClientServices _unitGroupDetailsClientServices;

        /// <summary>
        /// Source of the combination item catalog. GetAllCombinationListDto is called without await
        /// wherever the pool is rebuilt.
        /// </summary>
        private readonly MedicalPlanClientServices _medicalPlanClientServices;
        private readonly PECodeDictClientServices _codeDictClientServices;
        private DelegateCommand<UnitCodeDTO> _getUnitGrousCmd;
        private DelegateCommand _copyGrouCmd;
        private DelegateCommand _copyMedicalPlanCmd;
        private DelegateCommand<UnitGroupDTO> _unitGroupDetailedCmd;
        private DelegateCommand<UnitGroupDetailsDTO> _delDetailsCmd;
        private DelegateCommand<PEItemCodeDTO> _addDetailsCmd;
        private DelegateCommand _addNewCmd;
        private DelegateCommand _saveCmd;
        private DelegateCommand _delCmd;
        /// <summary>
        /// Record number of the selected unit, null when the unit has no record. New groups are
        /// stamped with it and the group list is filtered by it.
        /// </summary>
        private string Batch;
        private string _searchUnitName;
        private UnitCodeDTO _unitDto;
        private string _searchItemsList;
        private UnitGroupDTO _unitGroupDto;
        private ObservableCollection<UnitCodeDTO> _unitSearchList;
        private ObservableCollection<UnitGroupDTO> _unitGroupList;
        private ObservableCollection<UnitGroupDetailsDTO> _unitGroupDetails;
        /// <summary>
        /// Pool of items that can still be added to the current group. It is rebuilt from the
        /// catalog with only Sign "0" entries, and items already in UnitGroupDetails are taken out.
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _combinationCodeList = new ObservableCollection<PEItemCodeDTO>();

        /// <summary>
        /// Full catalog without the Sign filter, so DelDetailsCmd can find an item it removes from
        /// the details even if the pool never held it.
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _combinationCodeKeepList =
            new ObservableCollection<PEItemCodeDTO>();

        /// <summary>
        /// Only ever set to false in this class, at the start of the matching copy command.
        /// </summary>
        private bool _isAddCopyMedicalPlan;
        private bool _isAddcopyGrou;
        private List<PECodeDictDTO> _sexList = new List<PECodeDictDTO>();
        private List<PECodeDictDTO> _maritalStatusList = new List<PECodeDictDTO>();
        /// <summary>
        /// Flat dictionary where root entries have ParentId 0 and child entries point at a root's
        /// Id.
        /// </summary>
        private List<PECodeDictDTO> _codeDictList = new List<PECodeDictDTO>();
        private ObservableCollection<PECodeDictDTO> _registerType2Dtos = new ObservableCollection<PECodeDictDTO>();

        /// <summary>
        /// 单位分组
        /// </summary>
        /// <param name="unitClientServices"></param>
        /// <param name="unitRecordClientServices"></param>
        /// <param name="unitGroupClientServices"></param>
        /// <param name="unitGroupDetailsClientServices"></param>
        /// <param name="medicalPlanClientServices"></param>
        /// <param name="codeDictClientServices"></param>
        public UnitGrouViewModel(UnitClientServices unitClientServices, UnitRecordClientServices unitRecordClientServices,
            UnitGroupClientServices unitGroupClientServices, UnitGroupDetailsClientServices unitGroupDetailsClientServices,
            MedicalPlanClientServices medicalPlanClientServices, PECodeDictClientServices codeDictClientServices)
        {
            _unitClientServices = unitClientServices;
            _unitRecordClientServices = unitRecordClientServices;
            _unitGroupClientServices = unitGroupClientServices;
            _unitGroupDetailsClientServices = unitGroupDetailsClientServices;
            _codeDictClientServices = codeDictClientServices;
            _medicalPlanClientServices = medicalPlanClientServices;
            // Init is async void, so the constructor returns before the dictionary lists are
            // loaded. Until then the bound lists keep their empty initial values.
            Init();
        }

        private async void Init()
        {
            // Each rebuild of the pool fetches the catalog and then narrows it to Sign "0". The
            // two assignments raise the change notification twice.
            CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
            CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList.Where(q=>q.Sign == "0").ToList());

            // The three lookups below read CodeDictList, so they must come after this await.
            CodeDictList = await _codeDictClientServices.GetAllCodeDicts();
            SexList = GetPECodeDictDtoByPidPinyin("XB");
            MaritalStatusList = GetPECodeDictDtoByPidPinyin("HYZK");
            RegisterType2Dtos = new ObservableCollection<PECodeDictDTO>(GetPECodeDictDtoByPidPinyin("DJLX")
                .OrderBy(q => q.Sort));
            // SearchUnitName is still null here, so the else branch loads every unit except the
            // one numbered "99999".
            GetAllUnitCodes();
        }

         

        /// <summary>
        /// Finds the root entry whose PinyinCode matches and whose ParentId is 0, then returns that
        /// root's children. For example, a root with Id 5 yields every entry with ParentId 5. It
        /// returns an empty list when no root matches or when any exception is thrown.
        /// </summary>
        public List<PECodeDictDTO> GetPECodeDictDtoByPidPinyin(string pinyin)
        {
            try
            {
                var codeDict = CodeDictList.FirstOrDefault(q => q.PinyinCode == pinyin && q.ParentId == 0);
                if (codeDict == null)
                    return new List<PECodeDictDTO>();
                return CodeDictList.Where(q => q.ParentId == codeDict.Id).ToList();
            }
            catch (Exception)
            {
                return new List< PECodeDictDTO>();
            }
        }

        /// <summary>
        /// Refreshes UnitSearchList. With search text, it keeps units whose UnitName contains the
        /// text (a case-sensitive match). In that branch an exception returns early and leaves the
        /// previous list in place.
        /// </summary>
        private async void GetAllUnitCodes()
        {
            if (!string.IsNullOrEmpty(SearchUnitName))
            {
                try
                {
                    // The unit numbered "99999" is left out of the search results in both
                    // branches.
                    var unitCodeAll = (await _unitClientServices.GetAllUnitCodes()).Where(q=>q.UnitNumber != "99999");
                   
                    UnitSearchList = new ObservableCollection<UnitCodeDTO>( unitCodeAll.Where(q => q.UnitName.Contains(SearchUnitName)));
                }
                catch (Exception)
                {
                    return;
                }
                 
            }
            else
            {
                var unitCodeAll = (await _unitClientServices.GetAllUnitCodes());
                UnitSearchList = new ObservableCollection<UnitCodeDTO>(unitCodeAll.Where(q=>q.UnitNumber != "99999"));
               
            }
        }

        /// <summary>
        /// Same shape as GetAllUnitCodes, but the search branch here does not leave out unit
        /// "99999".
        /// </summary>
        private async void GetUnitGrous()
        {
            if (!string.IsNullOrEmpty(SearchUnitName))
            {
                try
                {
                    var unitCodeAll = (await _unitClientServices.GetAllUnitCodes());
                    UnitSearchList = new ObservableCollection<UnitCodeDTO>(unitCodeAll.Where(q => q.UnitName.Contains(SearchUnitName)));
                }
                catch (Exception)
                {
                    return;
                }

            }
            else
            {
                var unitCodeAll = (await _unitClientServices.GetAllUnitCodes());
                UnitSearchList = new ObservableCollection<UnitCodeDTO>(unitCodeAll.Where(q=>q.UnitNumber !="99999"));

            }
        }

        /// <summary>
        /// Runs when a unit is selected, and expects a non-null unit. Batch is set before
        /// AddUnitGrous is called, so the blank group it builds carries the same batch that filters
        /// the list below. AddUnitGrous is not awaited and runs alongside the group fetch.
        /// </summary>
        public DelegateCommand<UnitCodeDTO> GetUnitGrousCmd
        { 
            get
            {
                return _getUnitGrousCmd=new DelegateCommand<UnitCodeDTO>(async unitCodeDto =>
                {
                    UnitDto = unitCodeDto;
                    var unitRecordDto = await _unitRecordClientServices.GetUnitRecordCode(unitCodeDto.UnitNumber);
                    Batch = unitRecordDto?.UnitRecordNo;
                    AddUnitGrous();
                    var unitGroupAll = await _unitGroupClientServices.GetAllUnitGroup(unitCodeDto.UnitNumber);
                    UnitGroupList = new ObservableCollection<UnitGroupDTO>(unitGroupAll.Where(q => q.UnitRecordNo == Batch));
                });
            }
        }

 
        /// <summary>
        /// Opens the copy-group dialog only when a unit is chosen. Its selections are read from the
        /// resolved CopyGrouViewModel instance after ShowDialog returns. Init is called on that
        /// instance before the dialog is shown.
        /// </summary>
        public DelegateCommand CopyGrouCmd
        {
            get
            {
                return _copyGrouCmd=new DelegateCommand( async () =>
                {
                    IsAddCopyGrou = false;
                    if (UnitDto == null)
                        return;
                    var frmCopyCombination = new CopyGrouView();
                    var copyMedicalPlanViewModel = ViewModelLocator.Resolve<CopyGrouViewModel>();
                    copyMedicalPlanViewModel.Init();
                    frmCopyCombination.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                    frmCopyCombination.ShowDialog();
                    if (copyMedicalPlanViewModel.PEItemCodeDtos != null)
                    {

                        // The pool is reset to the full Sign "0" list before the copied items are
                        // taken out of it.
                        CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());

                        CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList.Where(q => q.Sign == "0").ToList());

                        // Deferred query: Count() and the foreach below each enumerate the
                        // dialog's list again.
                        var peItemBaseCode = copyMedicalPlanViewModel.PEItemCodeDtos.Where(q => q.IsChecked);
                        if (peItemBaseCode.Count() > 0)
                        {
                            // Copied items replace the existing details rather than adding to
                            // them. For example, with A and B checked, the details become exactly
                            // [A, B] and the pool loses A and B.
                            UnitGroupDetails = new ObservableCollection<UnitGroupDetailsDTO>();
                            foreach (var peItemCodeDto in peItemBaseCode)
                            {
                                // The rows take their group and unit numbers from the current
                                // UnitGroupDto, so a group must already be set, for example by
                                // AddUnitGrous.
                                UnitGroupDetails.Add(new UnitGroupDetailsDTO
                                {
                                    FollowUpNumber = UnitGroupDto.GroupNumber,
                                    UnitNumber = UnitGroupDto.UnitNumber,
                                    PEItems = peItemCodeDto.ItemNumber,
                                    DepartmentNumber = peItemCodeDto.DepartmentCode,
                                    ProjectType = "2",
                                    EntryName = peItemCodeDto.EntryName,
                                    Sign = peItemCodeDto.Sign
                                });

                                // An item missing from the pool, such as one whose Sign is not
                                // "0", gives null here. Remove(null) then returns false and leaves
                                // the pool unchanged.
                                var item = CombinationList.FirstOrDefault(q => q.ItemNumber == peItemCodeDto.ItemNumber);
                                CombinationList.Remove(item);
                            }
                        }
                        // Checks every item in the dialog's list, checked or not. The OK/Cancel
                        // result is not used.
                        if (copyMedicalPlanViewModel.PEItemCodeDtos.Where(q => q.Sign == "1").ToList().Count > 0)
                        {
                            System.Windows.Forms.MessageBox.Show("选择的项目中有无效项目", "对话框标题", System.Windows.Forms.MessageBoxButtons.OKCancel,
                                System.Windows.Forms.MessageBoxIcon.Question);
                        }
                    } 
                });
            }
        }

        /// <summary>
        /// Same flow as CopyGrouCmd, using the medical plan dialog and its view model.
        /// </summary>
        public DelegateCommand CopyMedicalPlanCmd
        {
            get
            {
                return _copyMedicalPlanCmd=new DelegateCommand(async () =>
                {
                    IsAddCopyMedicalPlan = false;
                    if (UnitDto == null)
                        return;
                    var frmCopyCombination = new CopyMedicalPlanView();
                    var copyMedicalPlanViewModel = ViewModelLocator.Resolve<CopyMedicalPlanViewModel>();
                    copyMedicalPlanViewModel.Init();
                    frmCopyCombination.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                    frmCopyCombination.ShowDialog();
                    if (copyMedicalPlanViewModel.PEItemCodeDtos != null)
                    {

                        CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());

                        CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList.Where(q => q.Sign == "0").ToList());

                        var peItemBaseCode = copyMedicalPlanViewModel.PEItemCodeDtos.Where(q => q.IsChecked);
                        if (peItemBaseCode.Count() > 0)
                        {
                            UnitGroupDetails = new ObservableCollection<UnitGroupDetailsDTO>();
                            foreach (var peItemCodeDto in peItemBaseCode)
                            {
                                UnitGroupDetails.Add(new UnitGroupDetailsDTO
                                {
                                    FollowUpNumber = UnitGroupDto.GroupNumber,
                                    UnitNumber = UnitGroupDto.UnitNumber,
                                    PEItems = peItemCodeDto.ItemNumber,
                                    DepartmentNumber = peItemCodeDto.DepartmentCode,
                                    ProjectType = "2",
                                    EntryName = peItemCodeDto.EntryName,
                                    Sign = peItemCodeDto.Sign
                                });

                                var item = CombinationList.FirstOrDefault(q => q.ItemNumber == peItemCodeDto.ItemNumber);
                                CombinationList.Remove(item);
                            }
                        }
                    }
                    // This check sits outside the null guard above, so it repeats the null test
                    // before reading the list.
                    if (copyMedicalPlanViewModel.PEItemCodeDtos != null && copyMedicalPlanViewModel.PEItemCodeDtos.Where(q => q.Sign == "1").ToList().Count > 0)
                    {
                        System.Windows.Forms.MessageBox.Show("选择的项目中有无效项目", "对话框标题", System.Windows.Forms.MessageBoxButtons.OKCancel,
                            System.Windows.Forms.MessageBoxIcon.Question);
                    }
                });
            }
        }

        /// <summary>
        /// Loads the chosen group's details, and marks each detail against the pool. For each
        /// detail, the pool is searched by PEItems with whitespace trimmed. A match is removed from
        /// the pool and its Sign is copied onto the detail. With no match, the detail gets Sign
        /// "1". For example, details X (in the pool) and Y (in the catalog with Sign "1") end up
        /// with Signs "0" and "1", and the warning below is shown.
        /// </summary>
        public DelegateCommand<UnitGroupDTO> UnitGroupDetailedCmd
        {
            get
            {
                return _unitGroupDetailedCmd=new DelegateCommand<UnitGroupDTO>(async unitGroupDto =>
                {
                    if (unitGroupDto == null)
                        return;
                    // CombinationKeepList is refreshed here with the unfiltered catalog.
                    CombinationKeepList =
                        new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());

                    CombinationList = new ObservableCollection<PEItemCodeDTO>(
                        _medicalPlanClientServices.GetAllCombinationListDto());

                    CombinationList = new ObservableCollection<PEItemCodeDTO>(
                        CombinationList.Where(q => q.Sign == "0").ToList());

                    // UnitGroupDto is set before the details are fetched, so later adds and saves
                    // use this group.
                    UnitGroupDto = unitGroupDto;
                    var unitGroupDetailsAll = await _unitGroupDetailsClientServices.GetAllUnitGroupDetails(unitGroupDto.GroupNumber);
                    UnitGroupDetails = new ObservableCollection<UnitGroupDetailsDTO>(unitGroupDetailsAll);
                    foreach (var unitGroupDetail in UnitGroupDetails)
                    {
                        var peItemCode = CombinationList.FirstOrDefault(q => q.ItemNumber == unitGroupDetail.PEItems.Trim());

                        if(peItemCode !=null)
                        {
                            CombinationList.Remove(peItemCode);
                            unitGroupDetail.Sign = peItemCode.Sign;
                        }
                        else
                        {
                            unitGroupDetail.Sign = "1";

                        }
                    }

                   // The pool is replaced by a new collection built from MapToList's output.
                   var peItemCodeDtos = CombinationList.MapToList<PEItemCodeDTO>();
                    CombinationList=new ObservableCollection<PEItemCodeDTO>(peItemCodeDtos);

                    // Shown if any detail was marked Sign "1" in the loop above. Such details also
                    // block SaveCmd.
                    if (UnitGroupDetails.FirstOrDefault(q => q.Sign == "1") != null)
                    {
                     

                        System.Windows.Forms.MessageBox.Show("选择的项目中有无效项目", "对话框标题", System.Windows.Forms.MessageBoxButtons.OKCancel,
                            System.Windows.Forms.MessageBoxIcon.Question);
                    }
                });
            }
        }

        /// <summary>
        /// Removes a detail and returns its item to the pool. The detail is matched on PEItems as
        /// stored, and only the first match is removed. The item is looked up in the full catalog
        /// by trimmed code and goes back to the pool only if its Sign is "0". It is appended at the
        /// end, not placed by DisplayOrder.
        /// </summary>
        public DelegateCommand<UnitGroupDetailsDTO> DelDetailsCmd
        {
            get
            {
                return _delDetailsCmd=new DelegateCommand<UnitGroupDetailsDTO>(async unitGroupDetail =>
                {
                    if (unitGroupDetail == null)
                        return;
                    CombinationKeepList =
                        new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                    var unitGroup = UnitGroupDetails.FirstOrDefault(q => q.PEItems == unitGroupDetail.PEItems);
                    if (unitGroup != null)
                        UnitGroupDetails.Remove(unitGroup);
                    var peItem=CombinationKeepList.FirstOrDefault(q => q.ItemNumber == unitGroupDetail.PEItems.Trim());
                    if(peItem !=null && peItem.Sign == "0")
                        CombinationList.Add(peItem);

                });
            }
        }

        /// <summary>
        /// Adds a pool item as a detail of the current group and moves it out of the pool. The
        /// argument must be non-null, because its Sign is read first.
        /// </summary>
        public DelegateCommand<PEItemCodeDTO> AddDetailsCmd
        {
            get
            {
                return _addDetailsCmd=new DelegateCommand<PEItemCodeDTO>(async peItemCodeDTO =>
                {
                    // A Sign "1" item asks for confirmation, and Cancel stops the add. Even after
                    // OK, the item is added only if it is found in CombinationList by ItemNumber.
                    if (peItemCodeDTO.Sign == "1")
                    {
                        System.Windows.Forms.DialogResult dr = MessageBox.Show("选择的项目中有无效项目", "对话框标题",
                            MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                        if (dr == DialogResult.Cancel)
                        {
                            return;
                        }
                    }

                    if (UnitGroupDto == null)
                        return;
                    var peItem = CombinationList.FirstOrDefault(q => q.ItemNumber == peItemCodeDTO.ItemNumber);

                    // The new detail copies group, unit, department and name from the pool entry.
                    // Sign is not set here.
                    if(peItem != null)
                        UnitGroupDetails.Add(new UnitGroupDetailsDTO
                        {
                            FollowUpNumber = UnitGroupDto.GroupNumber,
                            UnitNumber = UnitGroupDto.UnitNumber,
                            PEItems = peItem.ItemNumber,
                            ProjectType = "2",
                            DepartmentNumber = peItem.DepartmentCode,
                            EntryName = peItem.EntryName
                        });


                    if (peItem != null)
                        CombinationList.Remove(peItem);
                });
            }
        }

        /// <summary>
        /// Starts a blank group for the selected unit. The clear below runs before AddUnitGrous
        /// finishes, because it is not awaited. AddUnitGrous clears the details again after its own
        /// await.
        /// </summary>
        public DelegateCommand AddNewCmd
        {
            get
            {
                return _addNewCmd= new DelegateCommand( async () =>
                {
                    AddUnitGrous();
                    UnitGroupDetails = new ObservableCollection<UnitGroupDetailsDTO>();
                });
            }
        }

        /// <summary>
        /// Validation runs in order: first a group with a name, then a non-null detail collection,
        /// then no detail with Sign "1". An empty detail collection passes. The group is saved
        /// before its details, each awaited in turn. The list is then reloaded from UnitDto, which
        /// is set when a unit was selected.
        /// </summary>
        public DelegateCommand SaveCmd
        {
            get
            {
                return _saveCmd=new DelegateCommand(async () =>
                {
                    if (UnitGroupDto == null || string.IsNullOrEmpty(UnitGroupDto.GroupName))
                    {
                        Extensions.NotificationExtensions.WarningNotificationWindow("提示", "保存失败，保存内容为空");
                        return;
                    }

                    if(UnitGroupDetails== null)
                    {
                        Extensions.NotificationExtensions.WarningNotificationWindow("提示", "保存失败，保存内容为空");
                        return;
                    }

                    if (UnitGroupDetails.Where(q => q.Sign == "1").ToList().Count > 0)
                    {
                        Extensions.NotificationExtensions.FailNotificationWindow("提示", "保存失败，保存的项目中有无效项目");
                        return;
                    }
                    await _unitGroupClientServices.SaveUnitGroup(UnitGroupDto);
                    await _unitGroupDetailsClientServices.SaveUnitGroupDetails(UnitGroupDetails.MapToList<UnitGroupDetailsDTO>());
                    var unitRecordDtoAll = await _unitGroupClientServices.GetAllUnitGroup(UnitDto.UnitNumber);
                    UnitGroupList = new ObservableCollection<UnitGroupDTO>(unitRecordDtoAll.Where(q => q.UnitRecordNo == this.Batch));
                });
            }
        }

        /// <summary>
        /// Deletes the current UnitGroupDto and starts a new blank group in its place (not
        /// awaited). It then reloads the unit's groups for the current batch.
        /// </summary>
        public DelegateCommand DelCmd
        {
            get
            {
                return _delCmd=new DelegateCommand(async () =>
                {
                    if (UnitDto == null)
                        return;
                    await _unitGroupClientServices.DelUnitGroup(UnitGroupDto);
                    this.AddUnitGrous();
                    var unitRecordDtoAll = await _unitGroupClientServices.GetAllUnitGroup(UnitDto.UnitNumber);
                    UnitGroupList = new ObservableCollection<UnitGroupDTO>(unitRecordDtoAll.Where(q => q.UnitRecordNo == this.Batch));
                });
            }
        }

        /// <summary>
        /// Builds a blank group for the selected unit and resets the details and the pool. It is
        /// async void, so callers continue before it finishes.
        /// </summary>
        public async void AddUnitGrous()
        {
            if (UnitDto == null)
                return;
            var unitGroupDto = new UnitGroupDTO();
            System.Collections.Generic.List<UnitGroupDTO> unitGroupAll =
                await _unitGroupClientServices.GetAllUnitGroup(UnitDto.UnitNumber);

            // UnitDto is checked again after the await, because it may change while the fetch is
            // pending.
            if (UnitDto == null) return;

            // The next number comes from every group of the unit, not just the current batch.
            // Example: groups "1024001" and "1024003" give "1024004". A unit "1024" with no groups
            // starts at "1024001".
            if (unitGroupAll.Count > 0)
            {
                var maxNum = unitGroupAll.Max(q => q.GroupNumber.ToInt());
                unitGroupDto.GroupNumber = (maxNum + 1).ToString();
            }
            else
            {
                unitGroupDto.GroupNumber = UnitDto.UnitNumber + "001";
            }

            // Stamps the logged-in user, the current time, the unit and Batch. MaritalStatus
            // starts as null.
            unitGroupDto.LastReviser = LoginUserInstanceModel.UserName;
            unitGroupDto.LastModifiedDate = DateTime.Now;
            unitGroupDto.UnitNumber = UnitDto.UnitNumber;
            unitGroupDto.UnitRecordNo = Batch;
            unitGroupDto.MaritalStatus = null;
            UnitGroupDto = unitGroupDto;
            UnitGroupDetails = new ObservableCollection<UnitGroupDetailsDTO>();

            CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
            CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList.Where(q => q.Sign == "0").ToList());
        }

        /// <summary>
        /// Filters the pool by search text. The argument must be non-null, because Length is read
        /// before the try.
        /// </summary>
        public async System.Threading.Tasks.Task SearchProjectCode(string searchName)
        {
            if (searchName.Length > 0)
            {
                try
                {
                    // With text but no unit, it returns without touching the pool.
                    if (UnitDto == null)
                        return;
                    
                    CombinationKeepList =
                        new ObservableCollection<PEItemCodeDTO>(
                            _medicalPlanClientServices.GetAllCombinationListDto());
                    // The pool is ordered by DisplayOrder descending, limited to Sign "0", then
                    // matched on EntryName, pinyin abbreviation (case-insensitive through ToUpper)
                    // or ItemNumber. An empty EntryName or abbreviation counts as a match. For
                    // example, "xz" matches abbreviation "XZGN", and an item with an empty
                    // EntryName always stays.
                    CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationKeepList.OrderByDescending(q => q.DisplayOrder));
                    CombinationList = new ObservableCollection<PEItemCodeDTO>(
                        CombinationList.Where(q => q.Sign == "0").ToList());
                        CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList.Where(q =>
                        (
                    (!string.IsNullOrEmpty(q.EntryName)?(q.EntryName.Contains(searchName)):true)
                || (!string.IsNullOrEmpty(q.PinyinAbbreviation) ? q.PinyinAbbreviation.ToUpper().Contains(searchName.ToUpper()) : true)
                || q.ItemNumber.Contains(searchName)
                        )).ToList());

                    // Items already in the details are taken out, matching PEItems as stored. Any
                    // exception returns early and leaves the pool as far as it got.
                    if (UnitGroupDetails == null || UnitGroupDetails.Count <= 0)
                        return;

                    foreach (var unitGroupDetail in UnitGroupDetails)
                    {
                        var peItemCode =
                            CombinationList.FirstOrDefault(q => q.ItemNumber == unitGroupDetail.PEItems);

                        if (peItemCode != null)
                            CombinationList.Remove(peItemCode);
                    }
                }
                catch (Exception )
                {
                    return;
                }
            }
            else
            {
                // Empty text resets the pool without checking UnitDto, and leaves
                // CombinationKeepList unchanged.
                CombinationList = new ObservableCollection<PEItemCodeDTO>(
                    _medicalPlanClientServices.GetAllCombinationListDto().Where(q => q.Sign == "0").OrderByDescending(q => q.DisplayOrder));

                if (UnitGroupDetails == null)
                    return;

                foreach (var unitGroupDetail in UnitGroupDetails)
                {
                    var peItemCode =
                        CombinationList.FirstOrDefault(q => q.ItemNumber == unitGroupDetail.PEItems);

                    if (peItemCode != null)
                        CombinationList.Remove(peItemCode);
                }
            }
        }

        /// <summary>
        /// Each change refreshes UnitSearchList before the change notification is raised.
        /// </summary>
        public string SearchUnitName
        {
            get
            {
                return _searchUnitName;
            }
            set
            {
                _searchUnitName=value;
                this.GetAllUnitCodes();
                RaisePropertyChanged(() => SearchUnitName);
            }
        }

        public UnitCodeDTO UnitDto
        {
            get { return _unitDto; }
            set
            {
                _unitDto=value;
                RaisePropertyChanged(() => UnitDto);
            }
        }

        /// <summary>
        /// SearchProjectCode is started without awaiting, and its Task is not observed.
        /// </summary>
        public string SearchItemsList
        {
            get { return _searchItemsList; }
            set
            {
                _searchItemsList=value;
                SearchProjectCode(value);
                RaisePropertyChanged(() => SearchItemsList);
            }
        }

        public UnitGroupDTO UnitGroupDto
        {
            get { return _unitGroupDto; }
            set
            {
                _unitGroupDto = value;
                RaisePropertyChanged(() => UnitGroupDto);
            }
        }

        public ObservableCollection< UnitCodeDTO> UnitSearchList
        {
            get { return _unitSearchList; }
            set { _unitSearchList=value;
                RaisePropertyChanged(() => UnitSearchList);
            }
        }

        public ObservableCollection< UnitGroupDTO> UnitGroupList
        {
            get { return _unitGroupList; }
            set
            {
                _unitGroupList=value;
                RaisePropertyChanged(() => UnitGroupList);
            }
        }

        public ObservableCollection<UnitGroupDetailsDTO> UnitGroupDetails
        {
            get { return _unitGroupDetails; }
            set
            {
                _unitGroupDetails=value;
                RaisePropertyChanged(() => UnitGroupDetails);
            }
        }

        /// <summary>
        /// 组合项目
        /// </summary>
        public virtual ObservableCollection<PEItemCodeDTO> CombinationList
        {
            // Bound as the list of items that can be added. Commands replace it wholesale or add
            // and remove single items.
            get { return _combinationCodeList; }
            set
            {
                _combinationCodeList = value;
                RaisePropertyChanged("CombinationList");
            }
        }

        /// <summary>
        /// 组合项目
        /// </summary>
        public virtual ObservableCollection<PEItemCodeDTO> CombinationKeepList
        {
            // Replaced with the unfiltered catalog by UnitGroupDetailedCmd, DelDetailsCmd and
            // SearchProjectCode.
            get { return _combinationCodeKeepList; }
            set
            {
                _combinationCodeKeepList = value;
                RaisePropertyChanged("CombinationKeepList");
            }
        }
        public bool IsAddCopyMedicalPlan
        {
            get { return _isAddCopyMedicalPlan; }
            set
            {
                _isAddCopyMedicalPlan = value;
                RaisePropertyChanged("IsAddCopyMedicalPlan");
            } 
        }

        public bool IsAddCopyGrou
        {
             get { return _isAddcopyGrou; }
            set
            {
                _isAddcopyGrou = value;
                RaisePropertyChanged("IsAddCopyGrou");
            }
        }

        /// <summary>
        /// Filled by Init from the dictionary children of a root looked up by pinyin code.
        /// </summary>
        public virtual List<PECodeDictDTO> SexList
        {
            get { return _sexList; }
            set
            {
                _sexList = value;
                RaisePropertyChanged("SexList");
            }
        }
        public List<PECodeDictDTO> MaritalStatusList
        {
            get { return _maritalStatusList; }
            set
            {
                _maritalStatusList = value;
                RaisePropertyChanged("MaritalStatusList");
            }
        }

        /// <summary>
        /// Lookup source for GetPECodeDictDtoByPidPinyin. It is empty until Init's await completes.
        /// </summary>
        public List<PECodeDictDTO> CodeDictList
        {
            get { return _codeDictList; }
            set
            {
                _codeDictList = value;
                RaisePropertyChanged("CodeDictList");
            }
        }

        /// <summary>
        /// Dictionary children sorted by Sort ascending, set once by Init.
        /// </summary>
        public ObservableCollection<PECodeDictDTO> RegisterType2Dtos
        {
            get { return _registerType2Dtos; }
            set
            {
                _registerType2Dtos = value;
                RaisePropertyChanged("RegisterType2Dtos");
            }
        }

    }
}
