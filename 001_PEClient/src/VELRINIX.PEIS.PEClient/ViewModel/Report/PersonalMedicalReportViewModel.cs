/*
 * Backs the personal medical report screen: it loads report rows for a search DTO, filters them on
 * the client by unit and department, lists a chosen examinee's exam items, and exports the rows to
 * Excel. Each search calls InitOccupationalDiseaseSearch, which fetches rows for the current
 * RegisterInfoSearchDto and then resets that DTO and Unit. For that reason SearchCmdExecute reads
 * the unit and department first and applies them to the loaded ReportInformation afterwards.
 * Setting Unit loads that unit's batch number and department list. Export turns ReportInformation
 * into a DataTable by reflection and writes it with NPOI, one text cell per property.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.System;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using MessageBox = System.Windows.MessageBox;

namespace VELRINIX.PEIS.PEClient.ViewModel.Report
{
    /// <summary>
    /// 健康体查结果统计/个人体检报告
    /// </summary>
    public class PersonalMedicalReportViewModel : BaseViewModel
    {
        #region Initialization

        /// <summary>
        /// Client services passed in through the constructor; each remote load in this view model
        /// goes through one of them.
        /// </summary>
        private readonly PatientRegisterClientServices _patientRegisterClientServices;
        private readonly SysReportClientServices _sysReportClientServices;
        private readonly MedicalSummaryClientServices _medicalSummaryClientServices;
        private readonly PECodeDictClientServices _codeDictClientServices;
        private readonly PEItemCodeClientServices _projectCodeClientServices;
        private readonly UnitRecordClientServices _unitRecordClientServices;
        private readonly UnitDeptCodeClientServices _unitDeptCodeClientServices;
        private readonly UnitClientServices _unitClientServices;
        private readonly ReportInformationClientServices _reportInformationClientServices;

        /// <summary>
        /// Constructor
        /// </summary>
        public PersonalMedicalReportViewModel(PatientRegisterClientServices patientRegisterClientServices,
            SysReportClientServices sysReportClientServices, MedicalSummaryClientServices medicalSummaryClientServices,
            PEItemCodeClientServices projectCodeClientServices, PECodeDictClientServices codeDictClientServices,
            UnitClientServices unitClientServices, ReportInformationClientServices reportInformationClientServices, UnitRecordClientServices unitRecordClientServices, UnitDeptCodeClientServices unitDeptCodeClientServices)
        {
            _patientRegisterClientServices = patientRegisterClientServices;
            _sysReportClientServices = sysReportClientServices;
            _medicalSummaryClientServices = medicalSummaryClientServices;
            _projectCodeClientServices = projectCodeClientServices;
            _codeDictClientServices = codeDictClientServices;
            _unitClientServices = unitClientServices;

            // The nested archive and register DTOs are created empty so bindings, and
            // SearchCmdExecute's read of MedicalRegisterDto.Department, never meet a null parent.
            RegisterInfoSearchDto = new RegisterInfoDTO();
            RegisterInfoSearchDto.MedicalArchiveDto = new MedicalArchiveDTO();
            RegisterInfoSearchDto.MedicalRegisterDto = new MedicalRegisterDTO();
            // The date is formatted with a fixed 00:00:00 time and converted back, which drops the
            // time of day: at 14:30 the range runs from 00:00 today to 00:00 tomorrow.
            if (RegisterInfoSearchDto.StartDateTime == default(DateTime))
                RegisterInfoSearchDto.StartDateTime =
                    DateTime.Now.ToString("yyyy-MM-dd 00:00:00").ToDateTime();
            if (RegisterInfoSearchDto.EndDateTime == default(DateTime))
                RegisterInfoSearchDto.EndDateTime =
                    DateTime.Now.AddDays(1).ToString("yyyy-MM-dd 00:00:00").ToDateTime();
            _reportInformationClientServices = reportInformationClientServices;
            _unitRecordClientServices = unitRecordClientServices;
            _unitDeptCodeClientServices = unitDeptCodeClientServices;
            // Neither call is awaited, so the constructor returns before the first report rows and
            // the unit codes arrive; both properties raise change notifications when they are
            // filled.
            InitOccupationalDiseaseSearch();
            Init();
        }

        private async void Init()
        {
            UnitCodeList = await _unitClientServices.GetAllUnitCodes();
        }

        #endregion

        #region Property/Field

        /// <summary>
        /// Grid source. Every load and every filter assigns a new collection instead of editing
        /// this one, so the setter's notification is what refreshes the view.
        /// </summary>
        private ObservableCollection<ReportInformationDTO> _reportInformation = new ObservableCollection<ReportInformationDTO>();

        public virtual ObservableCollection<ReportInformationDTO> ReportInformation
        {
            get => _reportInformation;
            set
            {
                _reportInformation = value;
                RaisePropertyChanged(nameof(ReportInformation));
            }
        }

        /// <summary>
        /// 单位代码列表
        /// </summary>
        private List<UnitCodeDTO> _unitCodeList = new List<UnitCodeDTO>();

        public List<UnitCodeDTO> UnitCodeList
        {
            get => _unitCodeList;
            set
            {
                _unitCodeList = value;
                RaisePropertyChanged(nameof(UnitCodeList));
            }
        }

        /// <summary>
        /// Unit number selected in the search panel; SearchCmdExecute compares it to each row's
        /// UnitNumber.
        /// </summary>
        private string _unit;

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get => _unit;
            set
            {
                _unit = value;
                // SelectUnit is async void, so for a real unit the batch and department list
                // arrive after this setter returns. For null or "99999" its else branch has no
                // await and clears the department list at once.
                SelectUnit(value);
                RaisePropertyChanged(nameof(Unit));
            }
        }

        private string _batch;

        /// <summary>
        /// 批次号
        /// </summary>
        public string Batch
        {
            get => _batch;
            set
            {
                _batch = value;
                RaisePropertyChanged(nameof(Batch));
            }
        }

        /// <summary>
        /// Departments of the selected unit, refilled by SelectUnit.
        /// </summary>
        private List<UnitDeptCodeDTO> _unitDeptCodeDTOList = new List<UnitDeptCodeDTO>();

        /// <summary>
        /// 单位科室
        /// </summary>
        public virtual List<UnitDeptCodeDTO> UnitDeptCodeList
        {
            get => _unitDeptCodeDTOList;
            set
            {
                _unitDeptCodeDTOList = value;
                RaisePropertyChanged(nameof(UnitDeptCodeList));
            }
        }

        /// <summary>
        /// Criteria sent to the report service. InitOccupationalDiseaseSearch replaces the whole
        /// instance after every successful load.
        /// </summary>
        private RegisterInfoDTO _registerInfoSearchDto = new RegisterInfoDTO();

        /// <summary>
        /// 搜索条件
        /// </summary>
        public virtual RegisterInfoDTO RegisterInfoSearchDto
        {
            get => _registerInfoSearchDto;
            set
            {
                _registerInfoSearchDto = value;
                RaisePropertyChanged(nameof(RegisterInfoSearchDto));
            }
        }

        /// <summary>
        /// Items shown for the selected examinee, possibly narrowed by SearchSelectedItemsCmd.
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _selectedItems = new ObservableCollection<PEItemCodeDTO>();

        /// <summary>
        /// 项目代码列表
        /// </summary>
        public virtual ObservableCollection<PEItemCodeDTO> SelectedItems
        {
            get => _selectedItems;
            set
            {
                _selectedItems = value;
                RaisePropertyChanged(nameof(SelectedItems));
            }
        }

        private ObservableCollection<ReportInformationDTO> _reportInformations = new ObservableCollection<ReportInformationDTO>();

        /// <summary>
        /// 信息
        /// </summary>
        public virtual ObservableCollection<ReportInformationDTO> ReportInformations
        {
            get => _reportInformations;
            set
            {
                _reportInformations = value;
                RaisePropertyChanged(nameof(ReportInformations));
            }
        }

        #endregion

        #region ICommand & Actions

        private RelayCommand _searchCmd;

        public RelayCommand SearchCmd
        {
            // Created once on first read. The async lambda lets the command return while the
            // search is still running.
            get { return _searchCmd ?? (_searchCmd = new RelayCommand(async () => { await SearchCmdExecute(); })); }
        }

        /// <summary>
        /// 查询按钮事件
        /// </summary>
        private async Task SearchCmdExecute()
        {
            // Both values are captured before the reload because InitOccupationalDiseaseSearch
            // resets RegisterInfoSearchDto and sets Unit to null. Reading them afterwards would
            // always find them empty.
            var unit = Unit;
            var department = RegisterInfoSearchDto.MedicalRegisterDto.Department;
            // The service query uses the criteria as entered. Unit and department are then applied
            // here on the client to the returned rows.
            await InitOccupationalDiseaseSearch();
            if (unit != null && unit != "")
            {
                // Keeps only rows whose UnitNumber equals the captured unit. Rows with no
                // UnitNumber are dropped in the first pass.
                ReportInformation = new ObservableCollection<ReportInformationDTO>(ReportInformation.Where(q => q.UnitNumber != null).ToList());
                ReportInformation = new ObservableCollection<ReportInformationDTO>(ReportInformation.Where(q => q.UnitNumber == unit).ToList());
            }

            // Same two-pass narrowing by department, applied after any unit filter, so both
            // conditions must hold.
            if (department != null &&
                department != "")
            {
                ReportInformation =
                    new ObservableCollection<ReportInformationDTO>(
                        ReportInformation.Where(q => q.Department != null).ToList());
                ReportInformation =
                    new ObservableCollection<ReportInformationDTO>(
                        ReportInformation.Where(q =>
                            q.Department == department)
                            .ToList());
            }
        }
        /// <summary>
        /// Loads the batch number and department list for a unit. Null and "99999" take the else
        /// branch, which only empties the list. Any exception from the service calls is swallowed,
        /// leaving Batch and UnitDeptCodeList as they were.
        /// </summary>
        public async void SelectUnit(string uintNumber)
        {
            try
            {
                if (uintNumber != "99999" && uintNumber != null)
                {
                    var bacth = await _unitRecordClientServices.GetUnitRecordCode(uintNumber);
                    //体检单位登记号
                    Batch = bacth?.UnitRecordNo.ToString();

                    UnitDeptCodeList =
                        await _unitDeptCodeClientServices.GetUnitDeptCode(uintNumber);
                }
                else
                {
                    UnitDeptCodeList = new List<UnitDeptCodeDTO>();
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// 导出excel
        /// </summary>
        public RelayCommand ExportCmd
        {
            // A new command instance is returned on each read of this property.
            get { return new RelayCommand(Export); }
        }

        private async void Export()
        {
            // Mapped into a List<ReportInformationDTO> so ToDataTable's T is that type, giving one
            // column per public property.
            var dateTable =
                ToDataTable(ReportInformation.MapToList<ReportInformationDTO>());
            System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog
            {
                Description = @"请选择文件导出的路径"
            };
            if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var folderPath = folderDialog.SelectedPath;
                // The file name is fixed, so its .xlsx extension selects the XSSF workbook in
                // TableToExcel. A file already at that path is overwritten because FileMode.Create
                // is used.
                TableToExcel(dateTable, folderPath+@"\导出.xlsx");
                MessageBox.Show(@"导出成功");
            }

        }
        /// <summary>
        /// 初始化
        /// </summary>
        public async Task InitOccupationalDiseaseSearch()
        {
            // Shows the busy indicator around the load, then resets the search criteria.
            var mainWindowViewModel = ViewModelLocator.MainWindowViewModel;

            mainWindowViewModel.WaitIndicator(true, "数据加载中");
            try
            {
                // Task.Run moves the service call off the UI thread. RegisterInfoSearchDto is read
                // inside the lambda, when the call is made.
                ReportInformation = await Task.Run(async () =>
                {
                    return new ObservableCollection<ReportInformationDTO>(
                        await _reportInformationClientServices.ReportInformationDTO(RegisterInfoSearchDto));
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                // On failure the method returns before the reset below, so the user's criteria
                // stay in place. The finally block still hides the indicator.
                return;
            }
            finally
            {
                mainWindowViewModel.WaitIndicator(false, "数据加载中");
            }

            // Works on a copy and then replaces the property, so bindings see a new instance.
            // Archive and register criteria are cleared and the range returns to today through
            // tomorrow at midnight.
            var registerInfoSearchDto = RegisterInfoSearchDto.MapTo<RegisterInfoDTO>();
            registerInfoSearchDto.MedicalArchiveDto = new MedicalArchiveDTO();
            registerInfoSearchDto.MedicalRegisterDto = new MedicalRegisterDTO();
            registerInfoSearchDto.StartDateTime =
                DateTime.Now.ToString("yyyy-MM-dd 00:00:00").ToDateTime();
            registerInfoSearchDto.EndDateTime =
                DateTime.Now.AddDays(1).ToString("yyyy-MM-dd 00:00:00").ToDateTime();

            RegisterInfoSearchDto = registerInfoSearchDto;
            // Triggers SelectUnit(null), which clears UnitDeptCodeList. Batch keeps its last
            // value.
            Unit = null;
        }

        /// <summary>
        /// 转datetable
        /// </summary>
        /// <param name="items"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        private DataTable ToDataTable<T>(List<T> items)
        {
            try
            {
                // Builds one column per public instance property and one row per item, in property
                // order. Any exception yields an empty table, and an export of it gives a workbook
                // with only an empty sheet.
                var tb = new DataTable(typeof(T).Name);

                var props = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);

                foreach (var prop in props)
                {
                    Type t = GetCoreType(prop.PropertyType);
                    // DataTable columns cannot use Nullable<T>, so GetCoreType unwraps it: a
                    // DateTime? property becomes a DateTime column.
                    tb.Columns.Add(prop.Name, t);
                }

                foreach (var item in items)
                {
                    var values = new object[props.Length];

                    for (var i = 0; i < props.Length; i++)
                    {
                        values[i] = props[i].GetValue(item, null);
                    }

                    tb.Rows.Add(values);
                }
                return tb;
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }

        /// <summary>
        /// Returns the underlying type of a Nullable&lt;T&gt;, for example int? gives int.
        /// Reference types such as string, and plain value types, come back unchanged.
        /// </summary>
        public Type GetCoreType(Type t)
        {
            if (t != null && IsNullable(t))
            {
                if (!t.IsValueType)
                {
                    return t;
                }
                else
                {
                    return Nullable.GetUnderlyingType(t);
                }
            }
            else
            {
                return t;
            }
        }

        public static bool IsNullable(Type t)
{
    // True for every reference type and for Nullable<T>. It is false for plain value types such as
    // int or DateTime.
    return !t.IsValueType || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>);
}
        /// <summary>
        /// to excel
        /// </summary>
        /// <param name="dt">datatable</param>
        /// <param name="file">导出路径(包括文件名与扩展名)</param>
        public void TableToExcel(DataTable dt, string file)
        {
            IWorkbook workbook;
            // The extension decides the format regardless of case: .xlsx gives an XSSF workbook,
            // .xls an HSSF one. Any other extension returns without writing a file.
            string fileExt = Path.GetExtension(file).ToLower();
            if (fileExt == ".xlsx")
            {
                workbook = new XSSFWorkbook();
            }
            else if (fileExt == ".xls")
            {
                workbook = new HSSFWorkbook();
            }
            else
            {
                workbook = null;
            }
            if (workbook == null)
            {
                return;
            }
            // An empty table name falls back to "Sheet1", as happens for the empty table
            // ToDataTable returns on error.
            ISheet sheet = string.IsNullOrEmpty(dt.TableName) ? workbook.CreateSheet("Sheet1") : workbook.CreateSheet(dt.TableName);
            //表头
            IRow row = sheet.CreateRow(0);
            for (int j = 0; j < dt.Columns.Count; j++)
            {
                ICell cell = row.CreateCell(j);
                cell.SetCellValue(dt.Columns[j].ColumnName);
            }
            //数据
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                IRow row1 = sheet.CreateRow(i + 1);
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    ICell cell = row1.CreateCell(j);
                    // Every value is written as text through ToString, so numbers and dates are
                    // stored as strings in the sheet.
                    cell.SetCellValue(dt.Rows[i][j].ToString());
                }
            }
            //转为字节数组
            MemoryStream stream = new MemoryStream();
            // The workbook is serialized in memory first. The bytes are then written to the file,
            // which is created or truncated.
            workbook.Write(stream);
            var buf = stream.ToArray();
            using (FileStream fs = new FileStream(file, FileMode.Create, FileAccess.Write))
            {
                fs.Write(buf, 0, buf.Length);
                fs.Flush();
            }
        }
        /// <summary>
        /// Converts a cell to a .NET value by its type. Blank and null cells give null. Formula
        /// cells, and any type not listed, give the formula text prefixed with "=".
        /// </summary>
        private static object GetValueType(ICell cell)
        {
            if (cell == null)
                return null;
            switch (cell.CellType)
            {
                case CellType.Blank: //BLANK:
                    return null;
                case CellType.Boolean: //BOOLEAN:
                    return cell.BooleanCellValue;
                case CellType.Numeric: //NUMERIC:
                    return cell.NumericCellValue;
                case CellType.String: //STRING:
                    return cell.StringCellValue;
                case CellType.Error: //ERROR:
                    return cell.ErrorCellValue;
                case CellType.Formula: //FORMULA:
                default:
                    return "=" + cell.CellFormula;
            }
        }

        /// <summary>
        /// 批次查询按钮
        /// </summary>
        private RelayCommand<string> _searchSelectedItemsCmd;

        public RelayCommand<string> SearchSelectedItemsCmd
        {
            get
            {
                // Filters the full item list kept in _selectedItemsKeep, not the currently shown
                // SelectedItems, so each new search text starts from all items. The match on
                // EntryName is a case-sensitive substring test.
                return _searchSelectedItemsCmd ?? (_searchSelectedItemsCmd = new RelayCommand<string>(
                               (SelectedItemsName) =>
                               {
                                   SelectedItems = new ObservableCollection<PEItemCodeDTO>(_selectedItemsKeep
                                       .Where(q => q.EntryName.Contains(SelectedItemsName)).ToList());
                               }));
            }
        }

        /// <summary>
        /// Full item list for the selected examinee; it is the source for SearchSelectedItemsCmd
        /// and is replaced on each selection.
        /// </summary>
        private List<PEItemCodeDTO> _selectedItemsKeep = new List<PEItemCodeDTO>();

        private RelayCommand<ReportInformationDTO> _reportInformationDetailedCmd;

        /// <summary>
        /// 选中体检者：其体检项目
        /// </summary>
        public RelayCommand<ReportInformationDTO> ReportInformationDetailedCmd => _reportInformationDetailedCmd ??= new RelayCommand<ReportInformationDTO>(async reportInformation =>
        {
            // A null selection, such as a cleared grid, leaves the item list unchanged.
            if (reportInformation != null)
            {
                // Two dependent calls: first the summaries for the examinee's PECode, then the
                // item codes for those summaries. Both the kept list and the shown list are then
                // set to the result.
                var medicalSummaries = await _medicalSummaryClientServices.GetMedicalSummaryListByIdPECode(reportInformation.PECode);
                _selectedItemsKeep = await _projectCodeClientServices.GetProjectCodes(medicalSummaries);
                SelectedItems = new ObservableCollection<PEItemCodeDTO>(_selectedItemsKeep);
            }
        });

        private ObservableCollection<RegisterInfoSearchDTO> _registerInfoSearchDtoList = new ObservableCollection<RegisterInfoSearchDTO>();

        public virtual ObservableCollection<RegisterInfoSearchDTO> RegisterInfoSearchDtoList
        {
            get { return _registerInfoSearchDtoList; }
            set
            {
                _registerInfoSearchDtoList = value;
                RaisePropertyChanged(nameof(RegisterInfoSearchDtoList));
            }
        }

        #endregion
    }
}
