/*
 * Shared state and loading logic for the diagnostic desk. Choosing a person through
 * RegisterInfoDetailedCmd sets PECode and awaits ECG reception. GteItem then loads the
 * registration record and the per-combination summaries in department order, and SelectProject
 * loads the chosen combination's item details and examining doctor. These steps share PECode,
 * MedicalSummary, MedicalSummaryList and MedicalRecordDetail. The dialog commands read PECode or
 * MedicalSummary, and the diagnosis command writes back into the current summary.
 * ExompleAcquisition tests a numeric result against a rule, and GetMedicalAdvices maps an
 * automatic-diagnosis number to medical advice.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Core;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using VELRINIX.Infrastructure.Common.Calculate;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.View.PEAdministration;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    /// <summary>
    /// 诊断表：各部分共用的属性、加载与自动小结的辅助方法
    /// </summary>
    public partial class DiagnosticTableViewModel
    {
        #region 方法

        /// <summary>
        /// 加载体检者的登记信息、项目小结与项目明细（保留当前选中的组合）
        /// </summary>
        public async Task GteItem()
        {
            // Without a PECode nothing is loaded, and the current lists stay as they are.
            if (string.IsNullOrEmpty(PECode))
            {
                return;
            }

            // Both calls are awaited in turn, so the record is assigned before the summaries
            // arrive.
            RegisterInfoRecordDto = await _patientRegisterClientServices.GetRegisterInfoRecordDto(PECode);
            var medicalSummaries = await _medicalSummaryClientServices.GetMedicalSummaryListByIdPECode(PECode);
            // Built completely before it is assigned, so the property raises a single change once
            // the sorted list is ready.
            var medicalSummaryList = new ObservableCollectionCore<MedicalSummaryDTO>();
            // Sorted by DeptOrder. OrderBy is stable, so summaries with an equal order keep the
            // service's order.
            foreach (var medicalSummary in medicalSummaries.OrderBy(q => q.DeptOrder))
            {
                medicalSummaryList.Add(medicalSummary);
            }

            MedicalSummaryList = medicalSummaryList;
            // Keeps the selection across reloads. The summary with the current CombinationNumber
            // is chosen, else the first one, else an empty DTO, so SelectProject never receives
            // null. Example: if C2 is current and still present, C2 is selected again; an empty
            // list selects a blank summary.
            await SelectProject(MedicalSummaryList.FirstOrDefault(q => q.CombinationNumber == MedicalSummary?.CombinationNumber)
                                ?? MedicalSummaryList.FirstOrDefault() ?? new MedicalSummaryDTO());
        }

        /// <summary>
        /// 选中组合：加载其项目明细，显示其小结
        /// </summary>
        /// <param name="medicalSummary">组合的小结</param>
        private async Task SelectProject(MedicalSummaryDTO medicalSummary)
        {
            // Assigned first because the detail filter below reads
            // MedicalSummary.CombinationNumber.
            MedicalSummary = medicalSummary;
            // All of the person's details are fetched on every selection, and the filter then
            // keeps one combination.
            var medicalRecordDetails = await _medicalRecordDetailClientServices.GetMedicalRecordDetailListByIdPECode(PECode);
            // Keeps rows of this combination but drops the row whose ProjectNumber equals the
            // combination number. Example: rows (C1,C1), (C1,P1), (C1,P2) and (C2,P3) with C1
            // selected leave P1 and P2, ordered by DisplayOrder.
            MedicalRecordDetail = new ObservableCollection<MedicalRecordDetailDTO>(medicalRecordDetails
                .Where(q => q.CombinationCode == MedicalSummary.CombinationNumber && q.ProjectNumber != MedicalSummary.CombinationNumber)
                .OrderBy(q => q.DisplayOrder));
            // Takes the first non-null doctor name among the kept rows. If no row has one, the
            // logged-in user's name is used. An empty name counts as present.
            ExaminationDoctor = MedicalRecordDetail.FirstOrDefault(q => q.ExaminingDoctorName != null)?.ExaminingDoctorName
                                ?? LoginUserInstanceModel.UserName;
            // Broadcast only after the summary and its details are in place.
            Messenger.Default.Send(string.Empty, "txtSummary");
        }

        /// <summary>
        /// 接收体检者的心电图结果
        /// </summary>
        public async Task GetElectrocardiograme()
        {
            if (string.IsNullOrEmpty(PECode))
            {
                return;
            }

            // Only awaited for completion; this method reads nothing back from the call.
            await _dataReceivingClientServices.GetECGResult(PECode);
        }

        /// <summary>
        /// 数值结果是否满足自动诊断条件：结果 判断符 参考结果（如 7.2 &gt; 6.1）
        /// </summary>
        /// <param name="result">参考结果</param>
        /// <param name="resultJudgmentMark">判断符</param>
        /// <param name="value">检查结果</param>
        private bool ExompleAcquisition(string result, string resultJudgmentMark, string value)
        {
            // A non-decimal operand or a blank mark gives false without calling the calculator.
            if (!result.IsDecimal() || !value.IsDecimal() || string.IsNullOrWhiteSpace(resultJudgmentMark))
            {
                return false;
            }

            // Builds the expression with the examined value on the left, so value 7.2, mark > and
            // reference 6.1 give "7.2 > 6.1". Only a result that is the boolean true counts;
            // false, null or a non-boolean result give false.
            return Calculator.FormulaCalculate(value + " " + resultJudgmentMark + " " + result) is true;
        }

        /// <summary>
        /// 自动诊断编号对应的医学建议
        /// </summary>
        /// <param name="automaticNumber">自动诊断编号</param>
        private MedicalAdviceDTO GetMedicalAdvices(string automaticNumber)
        {
            // A null rule list, or no rule with this AutoNumbering, gives null advice.
            var automaticDiagnosisRetrieval = AutomaticDiagnosisRetrievalDtos?.FirstOrDefault(q => q.AutoNumbering == automaticNumber);
            // With a BasicNumber, advice is matched on the number as text, so "12" finds Number 12
            // but "012" does not; without a BasicNumber it is matched by Name. The search covers
            // MedicalAdvices, the full list, not MedicalAdvicesList.
            return automaticDiagnosisRetrieval == null
                ? null
                : string.IsNullOrEmpty(automaticDiagnosisRetrieval.BasicNumber)
                    ? MedicalAdvices?.FirstOrDefault(q => q.Name == automaticDiagnosisRetrieval.Name)
                    : MedicalAdvices?.FirstOrDefault(q => q.Number.ToString() == automaticDiagnosisRetrieval.BasicNumber);
        }

        #endregion

        #region 命令

        /// <summary>
        /// 自动小结
        /// </summary>
        public RelayCommand AutoSummaryCmd => _autoSummaryCmd ??= new RelayCommand(() => txtSummary_Click(null));

        /// <summary>
        /// 查看超声图像
        /// </summary>
        public RelayCommand ViewImages => _viewImages ??= new RelayCommand(() => PreviewMouseLeftAsync());

        /// <summary>
        /// 打开总检诊台（当前体检者）
        /// </summary>
        public RelayCommand OpenGeneralInspectionViewCmd => _openGeneralInspectionViewCmd ??= new RelayCommand(() => ADDMenus(PECode));

        /// <summary>
        /// 打开体检者的登记画面
        /// </summary>
        public RelayCommand<object> OpenRegisterCmd => _openRegisterCmd ??= new RelayCommand<object>(_ => ODAddMenus());

        /// <summary>
        /// 查看体检者的全部项目结果
        /// </summary>
        public RelayCommand AllProjectresultsCmd => _allProjectresultsCmd ??= new RelayCommand(() =>
        {
            if (string.IsNullOrEmpty(PECode))
            {
                return;
            }
            // The view is created, and the resolved AllProjectresultsModel receives the PECode
            // before ShowDialog, which blocks until the user closes the dialog.
            var view = new AllProjectresults();
            ViewModelLocator.Resolve<AllProjectresultsModel>().Init(PECode);
            view.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            view.ShowDialog();
        });

        /// <summary>
        /// 选择诊断，加入当前组合的小结及其建议
        /// </summary>
        public RelayCommand OpenSelectdiagnosisViewCmd => _openSelectdiagnosisViewCmd ??= new RelayCommand(async () =>
        {
            // Needs a current combination: its department code is passed to the picker's Init, and
            // its summary receives the choice.
            if (MedicalSummary == null)
            {
                return;
            }
            var view = new SelectdiagnosisView();
            var selectdiagnosisViewModel = ViewModelLocator.Resolve<SelectdiagnosisViewModel>();
            // Init is awaited so the picker's data is in place before the modal dialog opens.
            await selectdiagnosisViewModel.Init(MedicalSummary.DepartmentCode);
            view.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            view.ShowDialog();
            // Read after ShowDialog returns, that is, once the dialog is closed. A null selection
            // or a null name adds nothing.
            var medicalAdvice = selectdiagnosisViewModel.SelectMedicalAdvice;
            // The duplicate guard is a substring test, so an existing "ABC；" also blocks adding
            // "AB". A null Summary passes the test, and appending to null starts a new string.
            if (medicalAdvice?.Name != null && MedicalSummary.Summary?.Contains(medicalAdvice.Name) != true)
            {
                MedicalSummary.Summary += medicalAdvice.Name + "；";
                // The proposal grows by a bracketed heading line, the advice text and a blank
                // line.
                MedicalSummary.Proposal += "[" + medicalAdvice.Name + "]\n" + medicalAdvice.SuggestedContent + "\n\n";
                // Editing fields of the summary DTO does not pass through the MedicalSummary
                // setter, so the change is raised by hand before saving.
                RaisePropertyChanged(nameof(MedicalSummary));
                // The whole summary is saved right away, and then txtSummary is broadcast, as
                // after a selection.
                await _medicalSummaryClientServices.SaveMedicalSummaryDto(MedicalSummary);
                Messenger.Default.Send(string.Empty, "txtSummary");
            }
        });

        /// <summary>
        /// 选中组合
        /// </summary>
        public RelayCommand<MedicalSummaryDTO> SelectProjectCmd => _selectProjectCmd ??= new RelayCommand<MedicalSummaryDTO>(async medicalSummary =>
        {
            // Null and the current summary are ignored, so clicking the already selected
            // combination does not reload its details.
            if (medicalSummary != null && medicalSummary != MedicalSummary)
            {
                await SelectProject(medicalSummary);
            }
        });

        /// <summary>
        /// 选中体检者
        /// </summary>
        public RelayCommand<RegisterInfoSearchDTO> RegisterInfoDetailedCmd => _registerInfoDetailedCmd ??= new RelayCommand<RegisterInfoSearchDTO>(async registerInfoSearchDto =>
        {
            if (registerInfoSearchDto != null)
            {
                // PECode is set first because both loaders read it, and ECG reception finishes
                // before the summaries and details load.
                PECode = registerInfoSearchDto.PECode;
                await GetElectrocardiograme();
                await GteItem();
            }
        });

        #endregion

        #region 属性

        /// <summary>
        /// 检索体检号
        /// </summary>
        public virtual string SearchPECode
        {
            // Kept apart from PECode: nothing here loads data from it, and only PECode drives
            // GteItem and the commands.
            get { return _searchPECode; }
            set
            {
                // Like every property below, this setter raises PropertyChanged on each
                // assignment, even when the value is unchanged.
                _searchPECode = value;
                RaisePropertyChanged(() => SearchPECode);
            }
        }

        /// <summary>
        /// 体检号
        /// </summary>
        public virtual string PECode
        {
            get { return _pECode; }
            set
            {
                // Assigning PECode alone loads nothing; RegisterInfoDetailedCmd follows the
                // assignment with the loaders.
                _pECode = value;
                RaisePropertyChanged(() => PECode);
            }
        }

        /// <summary>
        /// 已选医学建议
        /// </summary>
        public virtual ObservableCollection<MedicalAdviceDTO> MedicalAdvicesList
        {
            get { return _medicalAdvicesList; }
            set
            {
                _medicalAdvicesList = value;
                RaisePropertyChanged(() => MedicalAdvicesList);
            }
        }

        /// <summary>
        /// 所有医学建议
        /// </summary>
        public virtual List<MedicalAdviceDTO> MedicalAdvices
        {
            get { return _medicalAdvices; }
            set
            {
                // GetMedicalAdvices searches this list. Changes inside the list are not announced;
                // only assigning a new list is.
                _medicalAdvices = value;
                RaisePropertyChanged(() => MedicalAdvices);
            }
        }

        /// <summary>
        /// 自动诊断
        /// </summary>
        public virtual List<AutomaticDiagnosisRetrievalDTO> AutomaticDiagnosisRetrievalDtos
        {
            get { return _automaticDiagnosisRetrievalDtos; }
            set
            {
                // GetMedicalAdvices matches these rules by AutoNumbering; a null list makes every
                // lookup return null.
                _automaticDiagnosisRetrievalDtos = value;
                RaisePropertyChanged(() => AutomaticDiagnosisRetrievalDtos);
            }
        }

        /// <summary>
        /// 自动诊断条件
        /// </summary>
        public virtual List<AutomaticDiagnosisStatisticsDTO> AutomaticDiagnosisStatistics
        {
            get { return _automaticDiagnosisStatistics; }
            set
            {
                _automaticDiagnosisStatistics = value;
                RaisePropertyChanged(() => AutomaticDiagnosisStatistics);
            }
        }

        /// <summary>
        /// 当前组合的项目明细
        /// </summary>
        public virtual ObservableCollection<MedicalRecordDetailDTO> MedicalRecordDetail
        {
            get { return _medicalRecordDetail; }
            set
            {
                // Replaced on every SelectProject call with the selected combination's rows.
                _medicalRecordDetail = value;
                RaisePropertyChanged(() => MedicalRecordDetail);
            }
        }

        /// <summary>
        /// 检查医生（姓名）
        /// </summary>
        public virtual string ExaminationDoctor
        {
            get { return _examinationDoctor; }
            set
            {
                // Set by SelectProject, either from the detail rows or from the logged-in user.
                _examinationDoctor = value;
                RaisePropertyChanged(() => ExaminationDoctor);
            }
        }

        /// <summary>
        /// 项目结果字典
        /// </summary>
        public virtual ObservableCollection<ProjectResultsDTO> ProjectResultsList
        {
            get { return _projectResultsList; }
            set
            {
                _projectResultsList = value;
                RaisePropertyChanged(() => ProjectResultsList);
            }
        }

        /// <summary>
        /// 当前组合的小结
        /// </summary>
        public virtual MedicalSummaryDTO MedicalSummary
        {
            get { return _medicalSummary; }
            set
            {
                // Only replacing the summary notifies. Edits to its fields need an explicit
                // RaisePropertyChanged, as the diagnosis command does.
                _medicalSummary = value;
                RaisePropertyChanged(() => MedicalSummary);
            }
        }

        /// <summary>
        /// 医学建议是否显示
        /// </summary>
        public virtual Visibility VisibilityMedicalAdvice
        {
            get { return _visibilityMedicalAdvice; }
            set
            {
                _visibilityMedicalAdvice = value;
                RaisePropertyChanged(() => VisibilityMedicalAdvice);
            }
        }

        /// <summary>
        /// 体检号输入框焦点
        /// </summary>
        public virtual bool IstxtPECode
        {
            get { return _istxtPECode; }
            set
            {
                _istxtPECode = value;
                RaisePropertyChanged(() => IstxtPECode);
            }
        }

        /// <summary>
        /// 数据字典
        /// </summary>
        public virtual List<PECodeDictDTO> CodeDictList
        {
            get { return _codeDictList; }
            set
            {
                _codeDictList = value;
                RaisePropertyChanged(() => CodeDictList);
            }
        }

        /// <summary>
        /// 项目编码
        /// </summary>
        public virtual List<PEItemCodeDTO> ProjectCodes
        {
            get { return _projectCodes; }
            set
            {
                _projectCodes = value;
                RaisePropertyChanged(() => ProjectCodes);
            }
        }

        /// <summary>
        /// 当前体检者的登记信息
        /// </summary>
        public virtual RegisterInfoDTO RegisterInfoRecordDto
        {
            get { return _registerInfoRecordDto; }
            set
            {
                // Filled by GteItem from the registration service for the current PECode.
                _registerInfoRecordDto = value;
                RaisePropertyChanged(() => RegisterInfoRecordDto);
            }
        }

        /// <summary>
        /// 选中的项目明细
        /// </summary>
        public virtual MedicalRecordDetailDTO MedicalRecordDetailDto
        {
            get { return _medicalRecordDetailDto; }
            set
            {
                _medicalRecordDetailDto = value;
                RaisePropertyChanged(() => MedicalRecordDetailDto);
            }
        }

        /// <summary>
        /// 结果判决标记字典
        /// </summary>
        public virtual List<PECodeDictDTO> ResultJudgmentMarkDict
        {
            get { return _resultJudgmentMarkDict; }
            set
            {
                _resultJudgmentMarkDict = value;
                RaisePropertyChanged(() => ResultJudgmentMarkDict);
            }
        }

        /// <summary>
        /// 科室字典
        /// </summary>
        public virtual List<DepartmentCodeDTO> DepartmentCodeList
        {
            get { return _departmentCodeList; }
            set
            {
                _departmentCodeList = value;
                RaisePropertyChanged(() => DepartmentCodeList);
            }
        }

        /// <summary>
        /// 结果判决标记
        /// </summary>
        public virtual ObservableCollection<string> ResultJudgmentMarkText
        {
            get { return _resultJudgmentMarkText; }
            set
            {
                _resultJudgmentMarkText = value;
                RaisePropertyChanged(() => ResultJudgmentMarkText);
            }
        }

        /// <summary>
        /// 体检医生姓名
        /// </summary>
        public virtual ObservableCollection<string> EmployeeStrs
        {
            get { return _employeeStrs; }
            set
            {
                _employeeStrs = value;
                RaisePropertyChanged(() => EmployeeStrs);
            }
        }

        /// <summary>
        /// 检索条件
        /// </summary>
        public virtual RegisterInfoDTO RegisterInfoSearchDto
        {
            get { return _registerInfoSearchDto; }
            set
            {
                // Separate from RegisterInfoRecordDto: this one holds search criteria, while that
                // one holds the loaded person's record.
                _registerInfoSearchDto = value;
                RaisePropertyChanged(() => RegisterInfoSearchDto);
            }
        }

        /// <summary>
        /// 已完成人数
        /// </summary>
        public virtual string Inspected
        {
            // The counts are held as text, not as numbers.
            get { return _inspected; }
            set
            {
                _inspected = value;
                RaisePropertyChanged(() => Inspected);
            }
        }

        /// <summary>
        /// 未完成人数
        /// </summary>
        public virtual string NotInspected
        {
            get { return _notInspected; }
            set
            {
                _notInspected = value;
                RaisePropertyChanged(() => NotInspected);
            }
        }

        /// <summary>
        /// 应检人数
        /// </summary>
        public virtual string AllInspect
        {
            get { return _allInspect; }
            set
            {
                _allInspect = value;
                RaisePropertyChanged(() => AllInspect);
            }
        }

        /// <summary>
        /// 显示的登记信息
        /// </summary>
        public virtual ObservableCollection<RegisterInfoSearchDTO> RegisterInfoSearchList
        {
            get { return _registerInfoSearchList; }
            set
            {
                _registerInfoSearchList = value;
                RaisePropertyChanged(() => RegisterInfoSearchList);
            }
        }

        /// <summary>
        /// 应检登记信息
        /// </summary>
        public virtual ObservableCollection<RegisterInfoSearchDTO> AllRegisterInfoSearchList
        {
            get { return _allRegisterInfoSearchList; }
            set
            {
                _allRegisterInfoSearchList = value;
                RaisePropertyChanged(() => AllRegisterInfoSearchList);
            }
        }

        /// <summary>
        /// 未完成登记信息
        /// </summary>
        public virtual ObservableCollection<RegisterInfoSearchDTO> NotInspectedRegisterInfoSearchList
        {
            get { return _notInspectedRegisterInfoSearchList; }
            set
            {
                _notInspectedRegisterInfoSearchList = value;
                RaisePropertyChanged(() => NotInspectedRegisterInfoSearchList);
            }
        }

        /// <summary>
        /// 已完成登记信息
        /// </summary>
        public virtual ObservableCollection<RegisterInfoSearchDTO> InspectedRegisterInfoSearchList
        {
            get { return _inspectedRegisterInfoSearchList; }
            set
            {
                _inspectedRegisterInfoSearchList = value;
                RaisePropertyChanged(() => InspectedRegisterInfoSearchList);
            }
        }

        /// <summary>
        /// 应检/已完成/未完成菜单
        /// </summary>
        public virtual ObservableCollection<string> InspectMenus
        {
            get { return _inspectMenus; }
            set
            {
                _inspectMenus = value;
                RaisePropertyChanged(() => InspectMenus);
            }
        }

        /// <summary>
        /// 体检者的项目小结
        /// </summary>
        public virtual ObservableCollectionCore<MedicalSummaryDTO> MedicalSummaryList
        {
            get { return _medicalSummaryList; }
            set
            {
                // GteItem assigns a freshly sorted collection here on each load.
                _medicalSummaryList = value;
                RaisePropertyChanged(() => MedicalSummaryList);
            }
        }

        /// <summary>
        /// HIS对照字典
        /// </summary>
        public virtual List<HISContrastDTO> HISContrast
        {
            get { return _hISContrast; }
            set
            {
                _hISContrast = value;
                RaisePropertyChanged(() => HISContrast);
            }
        }

        #endregion
    }
}
