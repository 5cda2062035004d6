/*
 * Runs the department dictionary screen. Init loads the departments in ToInt order of Sort, all
 * code dictionary entries and the employee list for the charge doctor choice. Picking a department
 * makes it the edited DepartmentCodeDto and fills DeptTypeList with the children of the top-level
 * "KSLX" dictionary entry. Adding builds a new DTO with the next department code. Save and delete
 * send DepartmentCodeDto to the service after a Yes confirmation and reload the list on success,
 * and every assignment to SearchDeptName reloads and filters the list by name.
 */
using System;
using System.Collections.Generic;
using DevExpress.Mvvm;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using System.Collections.ObjectModel;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using System.Linq;
using VELRINIX.PEIS.ClientInfrastructure.Extensions;
using System.Windows;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HR;
using VELRINIX.Infrastructure.Common.Extensions;
using DevExpress.Xpf.Core;
using System.Data;
using VELRINIX.PEIS.PEClient.Model.Dict;

namespace VELRINIX.PEIS.PEClient.ViewModel.Dict
{
    public class DeptDictViewModel : ViewModelBase
    {
        private readonly DepartmentCodeClientServices _departmentCodeClientServices;
        private readonly PECodeDictClientServices _codeDictClientServices;
        private readonly EmployeeClientServices _employeeClientServices;

        private DelegateCommand<DepartmentCodeDTO> _detailedDeptCmd;
        private DelegateCommand _addDeptCodeCmd;
        private DelegateCommand _saveDeptCodeCmd;
        private DelegateCommand _delDeptCodeCmd;


        /// <summary>
        /// Null until the first await in Init completes.
        /// </summary>
        private ObservableCollection<DepartmentCodeDTO> _departmentCodeList;

        private DepartmentCodeDTO _departmentCodeDto;

        //员工下拉框数据
        private ObservableCollection<HREmployeeDTO> _chargeDoctorList;

        /// <summary>
        /// Flat dictionary: top-level entries have ParentId 0, and children carry their parent's Id
        /// as ParentId.
        /// </summary>
        private List<PECodeDictDTO> _codeDictList = new List<PECodeDictDTO>();
        private ObservableCollection<PECodeDictDTO> _deptTypeList = new ObservableCollection<PECodeDictDTO>();

        /// <summary>
        /// Starts empty, so a search shows the full list.
        /// </summary>
        private string _searchDeptName = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        public DeptDictViewModel(DepartmentCodeClientServices departmentCodeClientServices,
            PECodeDictClientServices codeDictClientServices,
            EmployeeClientServices employeeClientServices)
        {
            _departmentCodeClientServices = departmentCodeClientServices;
            _codeDictClientServices = codeDictClientServices;
            _employeeClientServices = employeeClientServices;

            // Init is async void, so the constructor returns before the loads finish and the lists
            // can still be null or empty when first bound.
            Init();
        }
        /// <summary>
        /// 初始化
        /// </summary>
        private async void Init()
        {
            var list = await _departmentCodeClientServices.GetAllDepartmentCode();
            // Ordered by the ToInt value of Sort rather than by the text itself.
            DepartmentCodeList = new ObservableCollection<DepartmentCodeDTO>(list.OrderBy(q=>q.Sort.ToInt()));

            // Loaded whole; GetPECodeDictDtoByPidPinyin filters it in memory.
            CodeDictList = await _codeDictClientServices.GetAllCodeDicts() ;

            var employeeList = await _employeeClientServices.GetEmployee();

            ChargeDoctorList = new ObservableCollection<HREmployeeDTO>(employeeList);

        }
        /// <summary>
        /// 获取科室详细命令
        /// </summary>
        public DelegateCommand<DepartmentCodeDTO> DetailedDeptCmd
        {
            get
            {
                // Each read of this property builds a new command and overwrites the field.
                return _detailedDeptCmd = new DelegateCommand<DepartmentCodeDTO>(
                    async (departmentCodeDto) => {
                        // Trims ChargeDoctor on the passed object itself; the null-conditional
                        // keeps a null ChargeDoctor null.
                        departmentCodeDto.ChargeDoctor = departmentCodeDto.ChargeDoctor?.Trim();
                        // No copy is made, so edits go straight to the object passed in.
                        DepartmentCodeDto = departmentCodeDto;

                        // A null result, when no "KSLX" parent exists, becomes an empty list.
                        DeptTypeList = new ObservableCollection<PECodeDictDTO>(GetPECodeDictDtoByPidPinyin("KSLX") ?? new List<PECodeDictDTO>());
                    });
            }
        }

        /// <summary>
        /// 获取对应的codeDict信息
        /// </summary>
        /// <param name="pinyin"></param>
        public List<PECodeDictDTO> GetPECodeDictDtoByPidPinyin(string pinyin)
        {
            try
            {
                // Finds the top-level entry whose PinyinCode equals the key; only its direct
                // children are returned, not deeper levels.
                var codeDict = CodeDictList.FirstOrDefault(q => q.PinyinCode == pinyin && q.ParentId == 0);
                if (codeDict == null)
                {
                    // Null when no such parent exists, so callers must handle it, as
                    // DetailedDeptCmd does with ??.
                    return null;
                }

                return CodeDictList.Where(q => q.ParentId == codeDict.Id).ToList();
            }
            catch (Exception)
            {
                // Any exception, such as FirstOrDefault throwing on a null CodeDictList, gives an
                // empty list instead of null.
                return new List<PECodeDictDTO>();
            }

        }

        /// <summary>
        /// 新增科室
        /// </summary>
        public DelegateCommand AddDeptCodeCmd
        {
            get
            {
                return _addDeptCodeCmd = new DelegateCommand(
                    async () => {

                        // AddDeptCode is async void and not awaited, so the command returns before
                        // the new DTO is set.
                        AddDeptCode();
                    });
            }
        }
        /// <summary>
        /// 保存科室
        /// </summary>
        public DelegateCommand SaveDeptCodeCmd
        {
            get
            {
                return _saveDeptCodeCmd = new DelegateCommand(
                    async () => {
                        if (MessageBoxExtensions.Confrim("确定要保存科室信息吗？") == MessageBoxResult.Yes)
                        {
                            // Sends whatever DepartmentCodeDto currently holds, either a picked
                            // department or one built by AddDeptCode.
                            var result = await _departmentCodeClientServices.SaveDeptCode(DepartmentCodeDto);
                            if (result.Success)
                            {
                                MessageBoxExtensions.Info("保存成功");
                                // Reloading makes the list show the saved record and its sort
                                // position; DepartmentCodeDto still refers to the object that was
                                // sent.
                                var list = await _departmentCodeClientServices.GetAllDepartmentCode();
                                DepartmentCodeList = new ObservableCollection<DepartmentCodeDTO>(list.OrderBy(q => q.Sort.ToInt()));
                            }
                            else
                            {
                                MessageBoxExtensions.Error("保存失败");
                            }
                        }                       
                    });
            }
        }
        /// <summary>
        /// 删除科室
        /// </summary>
        public DelegateCommand DelDeptCodeCmd
        {
            get
            {
                return _delDeptCodeCmd = new DelegateCommand(
                    async () => {
                        if (MessageBoxExtensions.Confrim("确定要删除科室信息吗？") == MessageBoxResult.Yes)
                        {
                            // Deletes the record held in DepartmentCodeDto after the Yes
                            // confirmation.
                            var result = await _departmentCodeClientServices.DelDeptCode(DepartmentCodeDto);
                            if (result.Success)
                            {
                                MessageBoxExtensions.Info("删除成功");
                                var list = await _departmentCodeClientServices.GetAllDepartmentCode();
                                // After the reload, DepartmentCodeDto still refers to the deleted
                                // record.
                                DepartmentCodeList = new ObservableCollection<DepartmentCodeDTO>(list.OrderBy(q => q.Sort.ToInt()));
                            }
                            else
                            {
                                MessageBoxExtensions.Error("删除失败");
                            }
                        }                        
                    });
            }
        }

        /// <summary>
        /// 新增科室
        /// </summary>
        private async void AddDeptCode() 
        {
            // Reloads first so that the new code is computed from the service's current list.
            var list = await _departmentCodeClientServices.GetAllDepartmentCode();
            DepartmentCodeList = new ObservableCollection<DepartmentCodeDTO>(list.OrderBy(q => q.Sort.ToInt()));                              

            DepartmentCodeDTO departmentCodeDto;

            departmentCodeDto = new DepartmentCodeDTO(); 
            // Next code is the highest ToInt value of DeptCode plus one: codes "3", "7" and "12"
            // give "13", and an empty list gives 0 + 1 = "1".
            departmentCodeDto.DeptCode= (DepartmentCodeList.Select(q => q.DeptCode.ToInt()).DefaultIfEmpty(0).Max() + 1).ToString();

            // The new record is stamped with the logged-in user and the current time.
            departmentCodeDto.LastReviser = LoginUserInstanceModel.UserId;
            departmentCodeDto.LastModifiedDate = DateTime.Now;

            // The new record is not added to DepartmentCodeList; it appears there only after a
            // successful save reloads the list.
            DepartmentCodeDto = departmentCodeDto;          
        }

        public async void SearchDept()
        {
            // Reloads from the service on every call, because the SearchDeptName setter calls this
            // on each change.
            var list = await _departmentCodeClientServices.GetAllDepartmentCode();
            DepartmentCodeList = new ObservableCollection<DepartmentCodeDTO>(list.OrderBy(q => q.Sort.ToInt()));

            // A null search leaves the full list shown.
            if (SearchDeptName==null)
            {
                return;
            }
            // Empty or whitespace-only text also leaves the full list shown.
            if (!string.IsNullOrEmpty(SearchDeptName.Trim()))
            {
                // Case-sensitive substring match on the trimmed text: "Card" matches "Cardiology"
                // but not "cardiology".
                DepartmentCodeList = new ObservableCollection<DepartmentCodeDTO>(DepartmentCodeList.Where(q=>q.DeptName.Contains(SearchDeptName.Trim())));
            }          
        }

        //科室列表
        public virtual ObservableCollection<DepartmentCodeDTO> DepartmentCodeList
        {
            get { return _departmentCodeList; }
            set
            {
                _departmentCodeList = value;
                RaisePropertyChanged("DepartmentCodeList");
            }
        }

        public DepartmentCodeDTO DepartmentCodeDto
        {
            get { return _departmentCodeDto; }
            set
            {
                _departmentCodeDto = value;
                RaisePropertyChanged("DepartmentCodeDto");
            }
        }

        public virtual List<PECodeDictDTO> CodeDictList
        {
            get { return _codeDictList; }
            set
            {
                _codeDictList = value;
                RaisePropertyChanged("CodeDictList");
            }
        }


        public virtual ObservableCollection<PECodeDictDTO> DeptTypeList
        {
            get { return _deptTypeList; }
            set
            {
                _deptTypeList = value;
                RaisePropertyChanged("DeptTypeList");
            }
        }

        public string SearchDeptName
        {
            get { return _searchDeptName; }
            set
            {
                // Each assignment, even of the same value, raises the notification and then starts
                // a new reload and filter.
                _searchDeptName = value;
                RaisePropertyChanged("SearchDeptName");

                //执行搜索
                SearchDept();
            }
        }

        public ObservableCollection<HREmployeeDTO> ChargeDoctorList
        {
            get { return _chargeDoctorList; }
            set
            {
                _chargeDoctorList = value;
                RaisePropertyChanged("ChargeDoctorList");
            }
        }


    }
}
