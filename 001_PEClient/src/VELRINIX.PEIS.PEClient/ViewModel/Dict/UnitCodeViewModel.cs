/*
 * Drives the screen for managing examination units, their departments and their examination
 * batches, with every read and write going through the four injected client services. Picking a
 * unit fills the department and batch lists for it. Picking a department or batch loads it into an
 * editable draft. Add commands build drafts with the next free code, and save and delete commands
 * confirm with a dialog, call the service and reload the affected list. Property setters raise
 * change notifications, and the name setters also regenerate pinyin codes, so the order in which
 * name and code are assigned decides which value wins. The search text, unit list and current
 * unit, department and batch are shared state read by most commands.
 */
using System;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using UnitClientServices = VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit.UnitClientServices;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.Model;

namespace VELRINIX.PEIS.PEClient.ViewModel.Dict
{
    /// <summary>
    /// View model bound to the unit dictionary view. The unit list, the selected unit and the
    /// department and batch drafts all live here as bindable properties.
    /// </summary>
    public class UnitCodeViewModel : ViewModelBase
    {
        /// <summary>
        /// Service for the unit records themselves; used to list, save and delete units and to
        /// derive the next unit number.
        /// </summary>
        readonly UnitClientServices _unitClientServices;
        /// <summary>
        /// Service for departments; queried by unit number to fill the department list and to find
        /// the highest department code.
        /// </summary>
        readonly UnitDeptCodeClientServices _unitDeptCodeClientServices;
        /// <summary>
        /// Service for batches; returns both every batch of a unit and the unit's current open
        /// batch.
        /// </summary>
        readonly UnitRecordClientServices _unitRecordClientServices;
        /// <summary>
        /// Service for registrations; only used to count registrations in a batch that have not
        /// finished the general inspection.
        /// </summary>
        readonly PatientRegisterClientServices _patientRegisterClientServices;
        public UnitCodeViewModel(UnitClientServices unitClientServices, 
            UnitDeptCodeClientServices unitDeptCodeClientServices,
            UnitRecordClientServices unitRecordClientServices,
            PatientRegisterClientServices patientRegisterClientServices)
        {
            _unitClientServices = unitClientServices;
            _unitDeptCodeClientServices = unitDeptCodeClientServices;
            _unitRecordClientServices = unitRecordClientServices;
            _patientRegisterClientServices = patientRegisterClientServices;
            // Starts the first load of the unit list. The method is async void, so the constructor
            // returns before the list arrives and UnitSearchList stays null until then.
            GetAllUnitCodes();
        }
        /// <summary>
        /// Refreshes UnitSearchList from the full unit list and sets panel visibility by hospital.
        /// It is called from the constructor and again each time SearchUnitName changes.
        /// </summary>
        private async void GetAllUnitCodes()
        {
            // Only the two listed hospital values change IsODVisibility; for any other hospital it
            // keeps its previous value, which is the default Visibility.Visible before the first
            // assignment.
            if (LoginUserInstanceModel.Hospital== "SITEALPHA")
            {
                IsODVisibility = Visibility.Collapsed;
            }
            else if (LoginUserInstanceModel.Hospital == "SITEBETA")
            {
                IsODVisibility =  Visibility.Visible;
            }
            // With search text set, the list is narrowed to units whose name contains that text,
            // using a case-sensitive ordinal substring match. Without search text the whole list
            // is shown.
            if (!string.IsNullOrEmpty(SearchUnitName))
            {
                // In this branch an exception from the service or the filter is caught and
                // ignored, so the previous list stays on screen.
                try
                {
                    var unit = await _unitClientServices.GetAllUnitCodes();
                    UnitSearchList = new ObservableCollection<UnitCodeDTO>(
                        unit.Where(q => q.UnitName.Contains(SearchUnitName)));
                }
                catch (Exception ex) { }

            }
            else
            {
                var unit = await _unitClientServices.GetAllUnitCodes();
                UnitSearchList = new ObservableCollection<UnitCodeDTO>(unit);

            }
        }

        /// <summary>
        /// Backing field that is overwritten on every read of DetailedCmd, because the property
        /// builds a new command each time it is read.
        /// </summary>
        private DelegateCommand<UnitCodeDTO> _detailedCmd;
        /// <summary>
        /// 体检单位详细
        /// </summary>
        public DelegateCommand<UnitCodeDTO> DetailedCmd => _detailedCmd = new DelegateCommand<UnitCodeDTO>(async unitCodeDto =>
        {
             // The unit is stored before AddUnitDept runs, because AddUnitDept reads
             // UnitDto.UnitNumber to build the department draft.
             UnitDto= unitCodeDto;
             AddUnitDept();
             if (UnitDto == null)
             {
                 UnitName = null;
                 PinyinAbbreviation = null;
             }
             else
             {
                 UnitName = UnitDto.UnitName;
                 // PinyinAbbreviation is set after UnitName on purpose. The UnitName setter
                 // regenerates the code, and this line then replaces the generated value with the
                 // stored one.
                 PinyinAbbreviation = UnitDto.PinyinAbbreviation;
             }
             // A null selection stops here, after the edit fields have been cleared, so the
             // department and batch lists keep their old contents.
             if (unitCodeDto == null)
                 return;
             var unitDept = await _unitDeptCodeClientServices.GetUnitDeptCode(unitCodeDto.UnitNumber);
             UnitDeptSearchList = new ObservableCollection<UnitDeptCodeDTO>(unitDept);
             var unitRecordCodeDtos = await _unitRecordClientServices.GetUnitRecordCodes(unitCodeDto.UnitNumber);
             UnitRecordSearchList=new ObservableCollection<UnitRecordDTO>(unitRecordCodeDtos);
             // Clears the batch selection so that a batch from the previously selected unit is not
             // left in the editor.
             UnitRecordDto = null;
        });
        private DelegateCommand _addUnitCmd;
        /// <summary>
        /// 新增体检单位
        /// </summary>
        public DelegateCommand AddUnitCmd => _addUnitCmd = new DelegateCommand(async () =>
        {
            var unitCodeDto = new UnitCodeDTO();
            // The next unit number is the highest existing number other than "99999", plus one.
            // Numbers are compared as strings by Max, then converted with ToInt. Example: with
            // "10001" and "10005" present the new number is "10006". If no other unit exists, Max
            // returns null and the number falls back to "10001".
            var maxUnitNumber = (await _unitClientServices.GetAllUnitCodes()).Where(q => q.UnitNumber != "99999")
                .ToList().Max(q => q.UnitNumber);
            if (maxUnitNumber!=null)
            {
                unitCodeDto.UnitNumber = (maxUnitNumber.ToInt()+1).ToString();
            }
            else
            {
                unitCodeDto.UnitNumber = "10001";
            }
            // UnitName is cleared so the form starts empty. The draft is only local until
            // SaveUnitCmd stores it, so department and batch commands will reject it until the
            // list is reloaded.
            UnitDto = unitCodeDto; UnitName = null;
            AddUnitDept();
            UnitRecordDto = new UnitRecordDTO();
            UnitDeptSearchList = new ObservableCollection<UnitDeptCodeDTO>();
            UnitRecordSearchList=new ObservableCollection<UnitRecordDTO>();
        });
        private DelegateCommand _saveUnitCmd;
        /// <summary>
        /// 保存体检单位
        /// </summary>
        public DelegateCommand SaveUnitCmd => _saveUnitCmd = new DelegateCommand(async ()=>
        {
            // Checks run in this order: a unit must be selected, then it needs a name, then a
            // pinyin code. Each failed check shows a message and stops.
            if (UnitDto == null)
                return;
            if (string.IsNullOrEmpty(UnitName))
            {
                DXMessageBox.Show("单位名称不能为空"+UnitDto.UnitName, "对话框标题", MessageBoxButton.OKCancel, MessageBoxImage.Information);
                return;
            }
            // The name is copied into the DTO before the pinyin check, so the DTO keeps the edited
            // name even when the pinyin check stops the save.
            UnitDto.UnitName= UnitName;
            if (string.IsNullOrEmpty(PinyinAbbreviation))
            {

                DXMessageBox.Show("拼音码不能为空"+UnitDto.UnitName, "对话框标题", MessageBoxButton.OKCancel, MessageBoxImage.Information);
                return;
            }
            UnitDto.PinyinAbbreviation = PinyinAbbreviation;
            if (DXMessageBox.Show("是否保存" + UnitDto.UnitName + "?", "对话框标题", MessageBoxButton.OKCancel,
                MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                await _unitClientServices.SaveUnit(UnitDto);
                DXMessageBox.Show("保存单位:" + UnitDto.UnitName + "成功", "对话框标题", MessageBoxButton.OKCancel, MessageBoxImage.Information);
                // Reloading the unit list after saving lets the "unit already saved" checks in the
                // department and batch commands find the new unit.
                var unit = await _unitClientServices.GetAllUnitCodes();
                UnitSearchList = new ObservableCollection<UnitCodeDTO>(unit);
            }
        });

        private DelegateCommand _delUnitCmd;
        /// <summary>
        /// 删除体检单位
        /// </summary>
        public DelegateCommand DelUnitCmd => _delUnitCmd = new DelegateCommand( async () =>
        {
            if (UnitDto==null)
                return;
            if (DXMessageBox.Show("是否删除" + UnitDto.UnitName + "?", "对话框标题", MessageBoxButton.OKCancel,
                MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                try
                {
                    // On success and on failure alike, the unit list is reloaded afterwards so it
                    // matches what the service now holds.
                    await _unitClientServices.DelUnit(UnitDto);
                    DXMessageBox.Show("保存单位:" + UnitDto.UnitName + "成功", "对话框标题", MessageBoxButton.OKCancel, MessageBoxImage.Information);
                    var unit = await _unitClientServices.GetAllUnitCodes();
                    UnitSearchList = new ObservableCollection<UnitCodeDTO>(unit);
                }
                catch (Exception e)
                {
                    DXMessageBox.Show("删除单位:" + UnitDto.UnitName + "失败", "对话框标题", MessageBoxButton.OKCancel, MessageBoxImage.Error);
                    var unit = await _unitClientServices.GetAllUnitCodes();
                    UnitSearchList = new ObservableCollection<UnitCodeDTO>(unit);
                }
            }

        });

        /// <summary>
        /// Backing field; like the other command fields it is replaced on each read of its
        /// property.
        /// </summary>
        private DelegateCommand<UnitDeptCodeDTO> _detailedUintDeptCmd;

        /// <summary>
        /// 体检单位部门详细
        /// </summary>
        public DelegateCommand<UnitDeptCodeDTO> DetailedUintDeptCmd => _detailedUintDeptCmd =
            new DelegateCommand<UnitDeptCodeDTO>(
                async unitDeptCodeDto =>
                {
                    // Loads the chosen department into the edit fields. The code is assigned after
                    // the name so that the stored code replaces the one DeptName's setter
                    // generates.
                    UnitDeptDto = unitDeptCodeDto;
                    if (UnitDeptDto == null)
                    {
                        DeptName = null;
                        DeptPinyinAbbreviation = null;
                    }
                    else
                    {
                        DeptName = UnitDeptDto.DeptName;
                        DeptPinyinAbbreviation=UnitDeptDto.PinyinAbbreviation;
                    }
                    
                });

        private DelegateCommand _addUnitDeptCmd;

        /// <summary>
        /// 新增体检单位部门
        /// </summary>
        public DelegateCommand AddUnitDeptCmd => _addUnitDeptCmd = new DelegateCommand(
            async () =>
            {
                // Without a selected unit there is no unit number to build a department code from,
                // so the command does nothing.
                if (UnitDto == null)
                    return;
                await AddUnitDept();
            });

        /// <summary>
        /// Clears the department edit fields and builds a new department draft for UnitDto. The
        /// draft's code is derived from the codes the service already holds for that unit. UnitDto
        /// must not be null.
        /// </summary>
        private async Task AddUnitDept()
        {
            DeptName = null;DeptPinyinAbbreviation = null;
            var unitDeptDto = new UnitDeptCodeDTO();
            unitDeptDto.UnitNumber = UnitDto.UnitNumber;
            // Max over the unit's department codes compares them as strings and returns null when
            // the unit has no departments.
            var maxDeptCode = (await _unitDeptCodeClientServices.GetUnitDeptCode(UnitDto.UnitNumber)).Max(q => q.DeptCode);
            if (maxDeptCode!=null)
            {
                // Example: with a highest code of "1000103" the next code is "1000104".
                unitDeptDto.DeptCode = (maxDeptCode.ToInt()+1).ToString();
            }
            else
            {
                // The first department of a unit gets its unit number followed by "01"; for unit
                // "10001" that is "1000101".
                unitDeptDto.DeptCode = UnitDto.UnitNumber + "01";
            }
            UnitDeptDto = unitDeptDto;
        }

        private DelegateCommand _saveUnitDeptCmd;

        /// <summary>
        /// 保存体检单位部门
        /// </summary>
        public DelegateCommand SaveUnitDeptCmd => _saveUnitDeptCmd = new DelegateCommand(
            async () =>
            {
                // Checks run in this order: a draft must exist, then it needs a name, then a
                // pinyin code, and its unit must be in the loaded unit list. Each failed check
                // shows a message and stops.
                if (UnitDeptDto == null)
                    return;
                if (string.IsNullOrEmpty(DeptName))
                {
                    DXMessageBox.Show("部门名称不能为空" + UnitDto.UnitName, "对话框标题", MessageBoxButton.OKCancel, MessageBoxImage.Information);
                    return;
                }
                UnitDeptDto.DeptName = DeptName;
                if (string.IsNullOrEmpty(DeptPinyinAbbreviation))
                {

                    DXMessageBox.Show("拼音码不能为空" + UnitDto.UnitName, "对话框标题", MessageBoxButton.OKCancel, MessageBoxImage.Information);
                    return;
                }
                UnitDeptDto.PinyinAbbreviation = DeptPinyinAbbreviation;
                // A unit counts as saved only if it is in UnitSearchList. That list is filtered
                // while SearchUnitName has text, so a saved unit hidden by the filter is also
                // rejected here.
                if (UnitSearchList.FirstOrDefault(q => q.UnitNumber == UnitDto.UnitNumber) == null)
                {
                    DXMessageBox.Show("单位还未保存,无法新增部门", "对话框标题", MessageBoxButton.OKCancel, MessageBoxImage.Question);
                    return;
                }

                if (UnitDeptDto == null || UnitDeptDto.DeptName==null)
                    return;
                if (DXMessageBox.Show("是否保存" + UnitDeptDto.DeptName + "?", "对话框标题", MessageBoxButton.OKCancel,
                    MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    // After saving, the department list is reloaded using the draft's own unit
                    // number.
                    await _unitDeptCodeClientServices.SaveUnitDept(UnitDeptDto);
                    var unitDeptCodeDtos = await _unitDeptCodeClientServices.GetUnitDeptCode(UnitDeptDto.UnitNumber);
                    UnitDeptSearchList = new ObservableCollection<UnitDeptCodeDTO>(unitDeptCodeDtos);
                }

            });
        private DelegateCommand _delUnitDeptCmd;

        /// <summary>
        /// 删除体检单位部门
        /// </summary>
        public DelegateCommand DelUnitDeptCmd => _delUnitDeptCmd = new DelegateCommand(
            async () =>
            {
                // Only a department that has a name can be deleted; the blank draft from
                // AddUnitDept has none.
                if (UnitDeptDto == null || UnitDeptDto.DeptName == null)
                    return;
                if (DXMessageBox.Show("是否删除" + UnitDeptDto.DeptName + "?", "对话框标题", MessageBoxButton.OKCancel,
                    MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    try
                    {
                        // The list is reloaded whether the delete succeeds or throws, so it always
                        // matches what the service now holds.
                        await _unitDeptCodeClientServices.DelUnitDept(UnitDeptDto);
                        var unitDeptCodeDtos = await _unitDeptCodeClientServices.GetUnitDeptCode(UnitDeptDto.UnitNumber);
                        UnitDeptSearchList = new ObservableCollection<UnitDeptCodeDTO>(unitDeptCodeDtos);
                    }
                    catch (Exception ex)
                    {
                        var unitDeptCodeDtos = await _unitDeptCodeClientServices.GetUnitDeptCode(UnitDeptDto.UnitNumber);
                        UnitDeptSearchList = new ObservableCollection<UnitDeptCodeDTO>(unitDeptCodeDtos);
                    }
                }

            });

        private DelegateCommand<UnitRecordDTO> _detailedRecordCmd;

        /// <summary>
        /// 体检批次详细
        /// </summary>
        public DelegateCommand<UnitRecordDTO> DetailedRecordCmd => _detailedRecordCmd = new DelegateCommand<UnitRecordDTO>(
            async unitRecordDto =>
            {
                // Just selects the batch for editing; nothing is fetched from the service.
                UnitRecordDto = unitRecordDto;
            });

        /// <summary>
        /// Backing field for the command that closes the unit's open batch.
        /// </summary>
        private DelegateCommand _completeRecordCmd;

        /// <summary>
        /// 完成批次
        /// </summary>
        public DelegateCommand CompleteRecordCmd => _completeRecordCmd = new DelegateCommand(
            async () =>
            {
                // Checks run in this order: a unit must be selected and it must appear in the
                // loaded unit list.
                if (UnitDto==null)
                    return;
                if (UnitSearchList.FirstOrDefault(q => q.UnitNumber == UnitDto.UnitNumber) == null)
                {
                    DXMessageBox.Show("单位还未保存,无法完成批次", "对话框标题", MessageBoxButton.OKCancel, MessageBoxImage.Question);
                    return;
                }
                if (UnitDto == null)
                    return;
                // GetUnitRecordCode returns the unit's open batch. A null UnitRecordNo means there
                // is no open batch, so there is nothing to complete.
                var unitRecord = await _unitRecordClientServices.GetUnitRecordCode(UnitDto.UnitNumber);
                if (unitRecord.UnitRecordNo == null)
                    return;
                var medicalRegisterDtos = await _patientRegisterClientServices.GetRecordByUnitRecordNo(unitRecord.UnitRecordNo);
                // Keeps only registrations whose IsGeneralInspection converts to 0, and their
                // count is shown in the prompt. The user can complete the batch anyway.
                medicalRegisterDtos = medicalRegisterDtos.Where(q => q.IsGeneralInspection.ToInt() == 0).ToList();
                if (DXMessageBox.Show("还有" + medicalRegisterDtos.Count.ToString() + "人未完成总检,是否完成该批次?", "对话框标题", MessageBoxButton.OKCancel,
                    MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    // Completion sets CompletionNotes to 1 and stamps EndTime with the local time.
                    // It then saves the batch and reloads the batch list.
                    unitRecord.CompletionNotes = 1;
                    unitRecord.EndTime = DateTime.Now;
                    await _unitRecordClientServices.SaveUnitRecordCode(unitRecord);
                    var unitRecordCodeDtos = await _unitRecordClientServices.GetUnitRecordCodes(UnitDto.UnitNumber);
                    UnitRecordSearchList = new ObservableCollection<UnitRecordDTO>(unitRecordCodeDtos);
                    DXMessageBox.Show("完成批次成功" , "对话框标题", MessageBoxButton.OKCancel, MessageBoxImage.Information);
                }
            });
        /// <summary>
        /// Backing field for the command that drafts a new batch.
        /// </summary>
        private DelegateCommand _addRecordCmd;

        /// <summary>
        /// 新增体检批次
        /// </summary>
        public DelegateCommand AddRecordCmd => _addRecordCmd = new DelegateCommand(
            async () =>
            {
                if (UnitDto == null)
                    return;
                if (UnitSearchList.FirstOrDefault(q => q.UnitNumber == UnitDto.UnitNumber)==null)
                {
                    DXMessageBox.Show("单位还未保存,无法新增批次","对话框标题",MessageBoxButton.OKCancel,MessageBoxImage.Question);
                    return;
                }
                // Both the open batch and the full batch history are fetched. The first blocks a
                // new batch, and the second is used to number it.
                var unitRecord = await _unitRecordClientServices.GetUnitRecordCode(UnitDto.UnitNumber);
                var unitRecordCode = await _unitRecordClientServices.GetUnitRecordCodes(UnitDto.UnitNumber);
                // Only one batch per unit may be open. A non-null UnitRecordNo on the open batch
                // stops the command.
                if (unitRecord.UnitRecordNo!=null)
                {
                    DXMessageBox.Show("还有批次未结束,无法新增批次", "对话框标题", MessageBoxButton.OKCancel, MessageBoxImage.Question);
                    return;
                }
                
                if (DXMessageBox.Show("是否开启新的批次?", "对话框标题", MessageBoxButton.OKCancel,
                    MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    // The new batch starts open, with CompletionNotes 0 and StartTime set to now.
                    // It is only a draft in UnitRecordDto until SaveRecordCmd stores it.
                    UnitRecordDTO unitRecordDto = new UnitRecordDTO();
                    unitRecordDto.CompletionNotes = 0;
                    unitRecordDto.StartTime = DateTime.Now;
                    //判断一下该单位之前是否存在单位批次记录
                    if (unitRecordCode.Count>0)
                    {
                        // The new batch number is the highest existing number plus one, and the
                        // examination count is the highest count plus one. Example: with
                        // "10001002" as the highest number and 2 as the highest count, the new
                        // batch gets "10001003" and count 3.
                        unitRecordDto.UnitRecordNo = (((unitRecordCode.Max(q => q.UnitRecordNo)).ToInt())+1).ToString();
                        unitRecordDto.TimesOfPhysicalExamination =
                            unitRecordCode.Max(q => q.TimesOfPhysicalExamination)+1;
                    }
                    else
                    {
                        // A unit's first batch gets its unit number followed by "001", for unit
                        // "10001" that is "10001001", and its count starts at 1.
                        unitRecordDto.UnitRecordNo = UnitDto.UnitNumber + "001";
                        unitRecordDto.TimesOfPhysicalExamination = 1;
                    }
                    unitRecordDto.UnitNumber = UnitDto.UnitNumber;
                    UnitRecordDto = unitRecordDto;
                }
            });

        private DelegateCommand _saveRecordCmd;

        /// <summary>
        /// 保存体检批次
        /// </summary>
        public DelegateCommand SaveRecordCmd => _saveRecordCmd = new DelegateCommand(
            async () =>
            {
                // Checks run in this order: a batch draft and a unit must exist, the examination
                // count must not render as an empty string, and the unit must appear in the loaded
                // list.
                if (UnitRecordDto == null || UnitDto == null)
                    return;
                if (string.IsNullOrEmpty(UnitRecordDto.TimesOfPhysicalExamination.ToString()))
                {
                    DXMessageBox.Show("体检次数不能为空" + UnitDto.UnitName, "对话框标题", MessageBoxButton.OKCancel, MessageBoxImage.Information);
                    return;
                }
                if (UnitSearchList.FirstOrDefault(q => q.UnitNumber == UnitDto.UnitNumber) == null)
                {
                    DXMessageBox.Show("单位还未保存,无法保存批次", "对话框标题", MessageBoxButton.OKCancel, MessageBoxImage.Question);
                    return;
                }
                if (UnitDto == null)
                    return;
                if (DXMessageBox.Show("是否保存?", "对话框标题", MessageBoxButton.OKCancel,
                    MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    try
                    {
                        // Save errors are caught and their message is shown to the user. The batch
                        // list is reloaded only after a successful save.
                        await _unitRecordClientServices.SaveUnitRecordCode(UnitRecordDto);
                        DXMessageBox.Show("保存批次成功", "对话框标题", MessageBoxButton.OKCancel, MessageBoxImage.Information);
                        var unitRecordCodeDtos = await _unitRecordClientServices.GetUnitRecordCodes(UnitDto.UnitNumber);
                        UnitRecordSearchList = new ObservableCollection<UnitRecordDTO>(unitRecordCodeDtos);
                    }
                    catch (Exception e)
                    {
                        DXMessageBox.Show("保存失败"+e.Message, "对话框标题", MessageBoxButton.OKCancel, MessageBoxImage.Information);
                    }

                }
            });

        private string _searchUnitName;
        /// <summary>
        /// Search text for the unit list; every assignment starts a new, un-awaited reload through
        /// GetAllUnitCodes.
        /// </summary>
        public string SearchUnitName
        {
            get => _searchUnitName; 
            set
            {
                _searchUnitName = value;
                RaisePropertyChanged(()=>SearchUnitName);
                GetAllUnitCodes();
            }
        }

        /// <summary>
        /// Units shown in the list, filtered by SearchUnitName when it has text. The
        /// add-department, save-department, add-batch, save-batch and complete-batch commands also
        /// read it to tell whether a unit has been saved.
        /// </summary>
        private ObservableCollection<UnitCodeDTO> _unitSearchList;
        /// <summary>
        /// 体检单位列表
        /// </summary>
        public ObservableCollection<UnitCodeDTO> UnitSearchList
        {
            get => _unitSearchList; 
            set
            {
                _unitSearchList = value;
                RaisePropertyChanged(() => UnitSearchList);
            }
        }

        /// <summary>
        /// Currently selected unit or unsaved new-unit draft. The department and batch commands
        /// read their unit number from it.
        /// </summary>
        private UnitCodeDTO _unitDto;
        /// <summary>
        /// 体检单位编码
        /// </summary>
        public UnitCodeDTO UnitDto
        {
            get => _unitDto;
            set
            {
                _unitDto = value;
                RaisePropertyChanged(()=>UnitDto);
            }
        }

        /// <summary>
        /// Name being edited for the current unit; it is copied into UnitDto only when SaveUnitCmd
        /// passes validation.
        /// </summary>
        private string _unitName;
        /// <summary>
        /// 体检单位名称
        /// </summary>
        public string UnitName
        {
            get => _unitName;
            set
            {
                _unitName = value;
                // Regenerates PinyinAbbreviation before notifying, so bound views see the new name
                // and its new code together.
                GeneratePinyin(UnitName);
                RaisePropertyChanged(() => UnitName);
            }
        }

        /// <summary>
        /// Builds the unit pinyin code by uppercasing the PinYin result and keeping at most 6
        /// characters. Example: a result of "ABCDEFGH" becomes "ABCDEF", and "ABC" stays as it is.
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
        /// 生成部门拼音
        /// </summary>
        /// <param name="deptName"></param>
        private void GenerateDeptPinyin(string deptName)
        {
            // Same rule as for units: uppercase, and cut to the first 6 characters when longer.
            DeptPinyinAbbreviation = deptName.PinYin().ToUpper();
            if (DeptPinyinAbbreviation.Length > 6)
            {
                DeptPinyinAbbreviation = deptName.PinYin().ToUpper().Substring(0, 6);
            }
        }
        /// <summary>
        /// Unit pinyin code; it can be typed directly or be overwritten whenever UnitName is set.
        /// </summary>
        private string _pinyinAbbreviation;
        /// <summary>
        /// 体检单位拼音码
        /// </summary>
        public string PinyinAbbreviation
        {
            get => _pinyinAbbreviation;
            set
            {
                _pinyinAbbreviation = value;
                RaisePropertyChanged(() => PinyinAbbreviation);
            }
        }

        /// <summary>
        /// Departments of the selected unit; replaced after a unit is selected and after each
        /// department save or delete.
        /// </summary>
        private ObservableCollection<UnitDeptCodeDTO> _unitDeptSearchList;
        /// <summary>
        /// 体检单位部门列表
        /// </summary>
        public ObservableCollection<UnitDeptCodeDTO> UnitDeptSearchList
        {
            get => _unitDeptSearchList;
            set
            {
                _unitDeptSearchList = value;
                RaisePropertyChanged(()=>UnitDeptSearchList);
            }
        }

        /// <summary>
        /// Backing field for a visibility flag that only GetAllUnitCodes sets, based on the
        /// logged-in hospital.
        /// </summary>
        private Visibility _isODVisibility;
        /// <summary>
        /// 是否显示单位体检科目管理
        /// </summary>
        public Visibility IsODVisibility 
        {
            get => _isODVisibility;
            set
            {
                _isODVisibility = value;
                RaisePropertyChanged(()=>IsODVisibility);
            }
        }
        
        /// <summary>
        /// Department being edited, either one picked from the list or a new draft from
        /// AddUnitDept.
        /// </summary>
        private UnitDeptCodeDTO _unitDeptDto;
        /// <summary>
        /// 体检单位部门编码
        /// </summary>
        public UnitDeptCodeDTO UnitDeptDto
        {
            get => _unitDeptDto;
            set
            {
                _unitDeptDto = value;
                RaisePropertyChanged(()=>UnitDeptDto);
            }
        }

        /// <summary>
        /// Department name being edited; it is copied into UnitDeptDto only when SaveUnitDeptCmd
        /// passes its name check.
        /// </summary>
        private string _deptName;

        /// <summary>
        /// 部门名称
        /// </summary>
        public string DeptName
        {
            get => _deptName;
            set
            {
                _deptName = value;
                // Setting the name regenerates DeptPinyinAbbreviation, which overwrites any code
                // entered before it.
                GenerateDeptPinyin(DeptName);
                RaisePropertyChanged(()=>DeptName);
            }
        }

        /// <summary>
        /// Department pinyin code; it is checked for emptiness before a department save.
        /// </summary>
        private string _deptPinyinAbbreviation;
        /// <summary>
        /// 部门名称拼音码
        /// </summary>
        public string DeptPinyinAbbreviation
        {
            get => _deptPinyinAbbreviation;
            set
            {
                _deptPinyinAbbreviation = value;
                RaisePropertyChanged(()=>DeptPinyinAbbreviation);
            }
        }

        /// <summary>
        /// Batches of the selected unit; replaced after a unit is selected and after a batch is
        /// saved or completed.
        /// </summary>
        private ObservableCollection<UnitRecordDTO> _unitRecordSearchList;
        /// <summary>
        /// 体检批次列表
        /// </summary>
        public ObservableCollection<UnitRecordDTO> UnitRecordSearchList
        {
            get => _unitRecordSearchList;
            set
            {
                _unitRecordSearchList = value;
                RaisePropertyChanged(()=>UnitRecordSearchList);
            }
        }

        /// <summary>
        /// Batch being edited: null after a unit is picked, blank after a new unit, or a picked or
        /// newly drafted batch.
        /// </summary>
        private UnitRecordDTO _unitRecordDto;
        /// <summary>
        /// 体检批次编码
        /// </summary>
        public UnitRecordDTO UnitRecordDto
        {
            get => _unitRecordDto;
            set
            {
                _unitRecordDto = value;
                RaisePropertyChanged(()=>UnitRecordDto);
            }
        }
    }
}
