/*
 * View model for a screen that edits medical advice entries grouped by department. Init runs from
 * the constructor. It loads the department codes into two collections: DepartmentCodeList stays as
 * loaded, and DepartmentList is rebuilt whenever the department search text changes. It also loads
 * the code dictionary, from which the disease-type and is-disease option lists are taken. Choosing
 * a department through DetailedDeptCmd sets DepartmentCodeDto, which every later advice query
 * filters on. The add, save and delete commands all work on DiseaseSituationDto, the advice
 * currently being edited. Setting either search text property reruns its search at once.
 */
using DevExpress.Mvvm;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.PEClient.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace VELRINIX.PEIS.PEClient.ViewModel.Dict
{
    public class DiagnosticAdviceSetViewModel : ViewModelBase
    {
        #region 服务及命令
        readonly DepartmentCodeClientServices _departmentCodeClientServices;
        private readonly MedicalAdvicesClientServices _medicalAdvicesClientServices;
        private readonly PECodeDictClientServices _codeDictClientServices;
        #region 绑定

        DelegateCommand<DepartmentCodeDTO> _detailedDeptCmd;
        DelegateCommand<MedicalAdviceDTO> _detailedDiagnosticAdviceSetCmd;
        DelegateCommand _addDiagnosticAdviceSetCmd;
        DelegateCommand _saveDiagnosticAdviceSetCmd;
        DelegateCommand _delDiagnosticAdviceSetCmd;
        /// <summary>
        /// Filled once in Init and never filtered, unlike DepartmentList, which SearchDept replaces
        /// on each search.
        /// </summary>
        ObservableCollection<DepartmentCodeDTO> _departmentCodeList;
        ObservableCollection<DepartmentCodeDTO> _departmentList;
        DepartmentCodeDTO _departmentCodeDto;
        List<MedicalAdviceDTO> _diseaseSituationList;
        MedicalAdviceDTO _diseaseSituationDto;
        List<PECodeDictDTO> _codeDictList = new List<PECodeDictDTO>();
        List<PECodeDictDTO> _diseaseTypeList = new List<PECodeDictDTO>();
        List<PECodeDictDTO> _isDiseaseList = new List<PECodeDictDTO>();
        /// <summary>
        /// Starts empty, not null, so a search run before the user types keeps the full department
        /// list.
        /// </summary>
        string _searchDeptName = "";
        string _diseaseSituationName = "";
        #endregion

        #endregion

        #region 构造函数 初始化   
        public DiagnosticAdviceSetViewModel(DepartmentCodeClientServices departmentCodeClientServices, MedicalAdvicesClientServices medicalAdvicesClientServices,
           PECodeDictClientServices codeDictClientServices)
        {
            _departmentCodeClientServices = departmentCodeClientServices;
            _medicalAdvicesClientServices = medicalAdvicesClientServices;
            _codeDictClientServices = codeDictClientServices;
            Init();
        }
        /// <summary>
        /// Being async void and called from the constructor, this returns to the constructor at its
        /// first await, so the bound lists are empty or null until the awaited calls finish.
        /// </summary>
        async void Init()
        {
            var deptCodesList = await _departmentCodeClientServices.GetAllDepartmentCode();
            // Rows are ordered by whatever ToInt gives for Sort, not by the raw Sort text.
            DepartmentCodeList = new ObservableCollection<DepartmentCodeDTO>(deptCodesList.OrderBy(q => q.Sort.ToInt()));
            foreach (var item in DepartmentCodeList)
            {
                // Codes are trimmed in place so that later equality tests and the codes copied
                // into new advices carry no padding.
                item.DeptCode = item.DeptCode.Trim();
            }
            // A second fetch feeds DepartmentList, the collection that SearchDept later swaps out.
            var deptCodesList1 = await _departmentCodeClientServices.GetAllDepartmentCode();
            DepartmentList = new ObservableCollection<DepartmentCodeDTO>(deptCodesList1.OrderBy(q => q.Sort.ToInt()));
            foreach (var item in DepartmentList)
            {
                item.DeptCode = item.DeptCode.Trim();
            }
            // CodeDictList must be assigned before the two lookups below, because
            // GetPECodeDictDtoByPidPinyin reads it.
            CodeDictList = await _codeDictClientServices.GetAllCodeDicts();
            DiseaseTypeList = GetPECodeDictDtoByPidPinyin("JBLX");
            IsDiseaseList = GetPECodeDictDtoByPidPinyin("SFJB");
        }

        /// <summary>
        /// Finds the root entry (ParentId 0) whose PinyinCode equals the argument and returns its
        /// direct children. For example, a root with Id 5 and PinyinCode "JBLX" yields every entry
        /// whose ParentId is 5. If no root matches, the result is null. If an exception occurs, for
        /// example because CodeDictList is null, the result is an empty list.
        /// </summary>
        public List<PECodeDictDTO> GetPECodeDictDtoByPidPinyin(string pinyin)
        {
            try
            {
                var codeDict = CodeDictList.FirstOrDefault(q => q.PinyinCode == pinyin && q.ParentId == 0);
                if (codeDict is null)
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
        #endregion

        #region 命令

        public DelegateCommand<DepartmentCodeDTO> DetailedDeptCmd
        {
            get
            {
                // Each read of the property builds a new command and stores it in the field, so
                // the field only holds the most recently created instance.
                return _detailedDeptCmd = new DelegateCommand<DepartmentCodeDTO>(async (departmentCodeDto) =>
                {
                    DepartmentCodeDto = departmentCodeDto;
                    // Reloads every advice from the service and then keeps only those whose
                    // trimmed DepartmentCode equals the selected department's trimmed code.
                    DiseaseSituationList = await _medicalAdvicesClientServices.GetMedicalAdvices();
                    DiseaseSituationList = DiseaseSituationList.Where(q => q.DepartmentCode.Trim() == DepartmentCodeDto.DeptCode.Trim()).ToList();
                    // Prepares a blank advice for the chosen department, copying the department
                    // code into both DepartmentCode and CategoryCode.
                    DiseaseSituationDto = new MedicalAdviceDTO { DepartmentCode = DepartmentCodeDto.DeptCode.Trim(), CategoryCode = DepartmentCodeDto.DeptCode.Trim() };
                    // A null name ends the command with only the department filter applied. A
                    // non-blank trimmed name also keeps only advices whose Name contains it.
                    if (DiseaseSituationName is null)
                    {
                        return;
                    }
                    if (!string.IsNullOrEmpty(DiseaseSituationName.Trim()))
                    {
                        DiseaseSituationList = DiseaseSituationList.Where(q => q.Name.Contains(DiseaseSituationName.Trim())).ToList();
                    }
                });
            }
        }
        public DelegateCommand<MedicalAdviceDTO> DetailedDiagnosticAdviceSetCmd
        {
            get
            {
                return _detailedDiagnosticAdviceSetCmd = new DelegateCommand<MedicalAdviceDTO>(async (diseaseSituationDto) =>
                {
                    if (diseaseSituationDto is null)
                    {
                        return;
                    }
                    // Trims the code on the object the user picked, which is changed in place
                    // rather than copied.
                    diseaseSituationDto.DepartmentCode = diseaseSituationDto.DepartmentCode.Trim();
                    DiseaseSituationDto = diseaseSituationDto;
                });
            }
        }
        public DelegateCommand AddDiagnosticAdviceSetCmd
        {
            get
            {
                return _addDiagnosticAdviceSetCmd = new DelegateCommand(async () =>
                {
                    // A new advice takes its codes from the selected department, so nothing
                    // happens until a department is chosen.
                    if (DepartmentCodeDto is null)
                    {
                        return;
                    }
                    DiseaseSituationDto = new MedicalAdviceDTO { DepartmentCode = DepartmentCodeDto.DeptCode.Trim(), CategoryCode = DepartmentCodeDto.DeptCode.Trim() };
                });
            }
        }
        public DelegateCommand SaveDiagnosticAdviceSetCmd
        {
            get
            {
                return _saveDiagnosticAdviceSetCmd = new DelegateCommand(async () =>
                {
                    // Sends whatever DiseaseSituationDto holds, whether a new blank advice or an
                    // edited existing one.
                    var result = await _medicalAdvicesClientServices.SaveMedicalAdvices(DiseaseSituationDto);
                    if (result.Success)
                    {
                        // SearchDiseaseSituation is async void and is not awaited, so the success
                        // notice can appear before the list refreshes.
                        SearchDiseaseSituation();
                        "提示".SuccessNotificationWindow("保存成功");
                    }
                    else
                    {
                        "提示".FailNotificationWindow("保存失败");
                    }
                });
            }
        }
        public DelegateCommand DelDiagnosticAdviceSetCmd
        {
            get
            {
                return _delDiagnosticAdviceSetCmd = new DelegateCommand(async () =>
                {
                    if (DiseaseSituationDto is null)
                    {
                        return;
                    }
                    // Once the delete has been awaited, the selection is cleared and the list is
                    // reloaded for the department. The name filter is not reapplied here, so every
                    // advice of the department is listed.
                    await _medicalAdvicesClientServices.DelMedicalAdvices(DiseaseSituationDto);
                    DiseaseSituationDto = null;
                    DiseaseSituationList = await _medicalAdvicesClientServices.GetMedicalAdvices();
                    DiseaseSituationList = DiseaseSituationList.Where(q => q.DepartmentCode.Trim() == DepartmentCodeDto.DeptCode.Trim()).ToList();
                    "提示".SuccessNotificationWindow("删除成功");
                });
            }
        }

        /// <summary>
        /// Reloads and trims all departments, then keeps only those whose DeptName contains the
        /// trimmed search text. A null or blank search text leaves the full list in place.
        /// </summary>
        public async void SearchDept()
        {
            var deptCodesList1 = await _departmentCodeClientServices.GetAllDepartmentCode();
            DepartmentList = new ObservableCollection<DepartmentCodeDTO>(deptCodesList1.OrderBy(q => q.Sort.ToInt()));
            foreach (var item in DepartmentList)
            {
                item.DeptCode = item.DeptCode.Trim();
            }
            if (SearchDeptName is null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(SearchDeptName.Trim()))
            {
                DepartmentList = new ObservableCollection<DepartmentCodeDTO>(DepartmentList.Where(q => q.DeptName.Contains(SearchDeptName.Trim())));
            }
        }
        public async void SearchDiseaseSituation()
        {
            // Without a selected department there is nothing to filter by, so the current list
            // stays as it is.
            if (DepartmentCodeDto is null)
            {
                return;
            }
            DiseaseSituationList = await _medicalAdvicesClientServices.GetMedicalAdvices();
            DiseaseSituationList = DiseaseSituationList.Where(q => q.DepartmentCode.Trim() == DepartmentCodeDto.DeptCode.Trim()).ToList();
            if (DiseaseSituationName is null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(DiseaseSituationName.Trim()))
            {
                DiseaseSituationList = DiseaseSituationList.Where(q => q.Name.Contains(DiseaseSituationName.Trim())).ToList();
            }
        }

        #endregion

        #region

        public virtual ObservableCollection<DepartmentCodeDTO> DepartmentCodeList
        {
            get
            {
                return _departmentCodeList;
            }
            set
            {
                _departmentCodeList = value;
                RaisePropertyChanged(nameof(DepartmentCodeList));
            }
        }
        public ObservableCollection<DepartmentCodeDTO> DepartmentList
        {
            get
            {
                return _departmentList;
            }
            set
            {
                _departmentList = value;
                RaisePropertyChanged(nameof(DepartmentList));
            }
        }
        /// <summary>
        /// The department chosen through DetailedDeptCmd. The save and search paths read its
        /// DeptCode, and so does the delete path after its own null check on the advice.
        /// </summary>
        public DepartmentCodeDTO DepartmentCodeDto
        {
            get
            {
                return _departmentCodeDto;
            }
            set
            {
                _departmentCodeDto = value;
                RaisePropertyChanged(nameof(DepartmentCodeDto));
            }
        }
        public virtual List<MedicalAdviceDTO> DiseaseSituationList
        {
            get
            {
                return _diseaseSituationList;
            }
            set
            {
                _diseaseSituationList = value;
                RaisePropertyChanged(nameof(DiseaseSituationList));
            }
        }
        /// <summary>
        /// The advice currently being edited. AddDiagnosticAdviceSetCmd and DetailedDeptCmd replace
        /// it with a blank one, and a delete sets it to null.
        /// </summary>
        public virtual MedicalAdviceDTO DiseaseSituationDto
        {
            get
            {
                return _diseaseSituationDto;
            }
            set
            {
                _diseaseSituationDto = value;
                RaisePropertyChanged(nameof(DiseaseSituationDto));
            }
        }
        public virtual List<PECodeDictDTO> CodeDictList
        {
            get
            {
                return _codeDictList;
            }
            set
            {
                _codeDictList = value;
                RaisePropertyChanged(nameof(CodeDictList));
            }
        }

        public virtual List<PECodeDictDTO> DiseaseTypeList
        {
            get
            {
                return _diseaseTypeList;
            }
            set
            {
                _diseaseTypeList = value;
                RaisePropertyChanged(nameof(DiseaseTypeList));
            }
        }
        public virtual List<PECodeDictDTO> IsDiseaseList
        {
            get
            {
                return _isDiseaseList;
            }
            set
            {
                _isDiseaseList = value;
                RaisePropertyChanged(nameof(IsDiseaseList));
            }
        }
        public virtual string SearchDeptName
        {
            get
            {
                return _searchDeptName;
            }
            set
            {
                _searchDeptName = value;
                RaisePropertyChanged(nameof(SearchDeptName));
                // Every assignment starts a new search without awaiting it, including assignments
                // of an unchanged value.
                SearchDept();
            }
        }
        public string DiseaseSituationName
        {
            get
            {
                return _diseaseSituationName;
            }
            set
            {
                _diseaseSituationName = value;
                RaisePropertyChanged(nameof(DiseaseSituationName));
                // Like SearchDeptName, each assignment starts an unawaited reload filtered by
                // department and then by this name.
                SearchDiseaseSituation();
            }
        }


        #endregion


    }

}
