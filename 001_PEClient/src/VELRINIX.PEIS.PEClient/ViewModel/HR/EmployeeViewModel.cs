/*
 * Drives a WPF employee maintenance screen: it lists employees, filters them, edits one employee's
 * details, department rights and signature image, and saves or deletes them through client
 * services. Init fills the dictionaries and the unfiltered employee list. Selecting a row runs
 * EmployeeDetailCmd, which loads that employee into EmployeeDto, the name fields, Picture and the
 * checked flags of DepartmentCodeList. SaveCmd and DelCmd act on whatever EmployeeDto holds, keyed
 * by its job number. Changing any of the three search properties reloads the full list from the
 * service and filters it in memory.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DevExpress.Mvvm;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using GalaSoft.MvvmLight;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HR;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Picture;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.System;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.DTO.BookingSystem.PE.System;
using VELRINIX.PEIS.DTO.BookingSystem.Picture;
using VELRINIX.PEIS.PEClient.Model;
using VELRINIX.PEIS.PEClient.Model.Dict;

namespace VELRINIX.PEIS.PEClient.ViewModel.HR
{
    /// <summary>
    /// Every list and edit field is a bindable property that raises change notification on set, so
    /// replacing a collection wholesale is how the view gets refreshed.
    /// </summary>
    public class EmployeeViewModel : BaseViewModel
    {
        /// <summary>
        /// Reads, saves and deletes the employee records themselves; the list is always re-fetched
        /// in full from here rather than patched locally.
        /// </summary>
        private readonly EmployeeClientServices _employeeClientServices;

        private readonly DepartmentCodeClientServices _departmentCodeClientServices;
       
        /// <summary>
        /// Used only by Init, to load the code dictionary that the sex and position lists are cut
        /// from.
        /// </summary>
        private readonly PECodeDictClientServices _codeDictClientServices;

        /// <summary>
        /// Holds the departments an employee is granted, stored as rows keyed by job number.
        /// </summary>
        private readonly UserPowerDeptClientServices _userPowerDeptClientServices;

        /// <summary>
        /// Holds at most one signature image per job number as far as this class is concerned:
        /// saving deletes the old one first.
        /// </summary>
        private readonly EmployeeAutographClientServices _employeeAutographClientServices;

        /// <summary>
        /// Used only by Init, for the borrowed department list.
        /// </summary>
        private readonly BasicDeptClientServices _basicDeptClientServices;
        
        //页面查询点击列表某一个员工，将数据给到右侧员工详情
        private DelegateCommand<HREmployeeDTO> _employeeDetailCmd;

        //清空员工详情右侧输入框的数据
        private DelegateCommand _addNewCmd;

        //删除员工，清空该员工的权限部门、员工签名数据
        private DelegateCommand _delCmd;


        /// <summary>
        /// Each command is built on first read of its property and cached, so the view always binds
        /// to the same instance.
        /// </summary>
        private DelegateCommand _saveCmd;

        //员工详情点击保存
        public DelegateCommand SaveCmd
        {
            get
            {
                return _saveCmd ?? (_saveCmd = new DelegateCommand(async () =>
                {
                    // A new employee is not saved until the job number field has been filled,
                    // because every write below is keyed by it.
                    if (EmployeeDto == null || EmployeeDto.EmployeeJobNumber == null) return;
                    

                    // The name fields are bound to view model properties, not to the DTO, so they
                    // must be copied back before saving.
                    EmployeeDto.EmployeeName = EmployeeName;
                    EmployeeDto.PinyinAbbreviation = PinyinAbbreviation;
                    //保存员工信息
                    await _employeeClientServices.SaveEmployeeDto(EmployeeDto);

                    //删除用户职能
                    await _userPowerDeptClientServices.DelUserPowerDept(EmployeeDto.EmployeeJobNumber);
                    //添加用户职能
                    if (DepartmentCodeList.Where(q => q.IsChecked).Count() > 0)
                    {
                        // Rights are replaced, not merged: the delete just above cleared every row
                        // for this job number, so this rebuilds the set from the checked
                        // departments; with nothing checked the employee ends with no rows.
                        var t = new List<UserPowerDeptDTO>();
                        foreach (var item in DepartmentCodeList.Where(q => q.IsChecked))
                        {

                            var userPowerDept = new UserPowerDeptDTO()
                            {
                                EmployeeJobNumber = EmployeeDto.EmployeeJobNumber,
                                DeptCode = item.DeptCode,
                                DeptName = item.DeptName,
                            };
                            t.Add(userPowerDept);
                        }

                        await _userPowerDeptClientServices.SaveUserPowerDept(t);
                    }

                    //删除数据库中员工签名
                    await _employeeAutographClientServices.DelEmployeeAutographDto(EmployeeDto.EmployeeJobNumber);
                    //更新员工签名
                    if (Picture != null)
                    {
                        // Picture is typed as ImageSource, but both places that set it assign a
                        // BitmapImage or null, so the cast holds for values set by this class.
                        var bitmapSource = (BitmapSource) Picture;

                        // A frozen WPF image has no Dispatcher and can be read from any thread;
                        // otherwise its pixels must be read on the thread that owns it.
                        if (bitmapSource.Dispatcher == null)
                        {
                            // The GDI+ bitmap has the same pixel size as the WPF image so the raw
                            // pixels can be copied straight across.
                            using (var bitmap = new Bitmap(bitmapSource.PixelWidth, bitmapSource.PixelHeight,
                                System.Drawing.Imaging.PixelFormat.Format32bppPArgb))
                            {
                                BitmapData data = bitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, bitmap.Size), ImageLockMode.WriteOnly,
                                    System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                                // Int32Rect.Empty copies the whole source; the buffer size is rows
                                // times stride, for example 50 rows of a 100 pixel wide 32-bit
                                // image give stride 400 and 20000 bytes.
                                bitmapSource.CopyPixels(Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
                                bitmap.UnlockBits(data);

                                MemoryStream ms = new MemoryStream();
                                // The pixels are re-encoded as BMP so the stored bytes form a
                                // complete image file that BitmapImage can decode when the
                                // employee is opened again.
                                bitmap.Save(ms, ImageFormat.Bmp);

                                byte[] bytes = ms.GetBuffer();
                                ms.Close();

                                //保存电子签名(员工签名)
                                var autographDto = new EmployeeAutographDTO()
                                {
                                    EmployeeJobNumber = EmployeeDto.EmployeeJobNumber,
                                    Picture = bytes
                                };
                                await _employeeAutographClientServices.SaveEmployeeAutographDto(autographDto);
                            }
                        }
                        else
                        {
                            // Same conversion and save as above, run on the image's owning thread.
                            bitmapSource.Dispatcher.Invoke(new Action(async () =>
                            {
                                using (var bitmap = new Bitmap(bitmapSource.PixelWidth, bitmapSource.PixelHeight,
                                    System.Drawing.Imaging.PixelFormat.Format32bppPArgb))
                                {
                                    BitmapData data = bitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, bitmap.Size), ImageLockMode.WriteOnly,
                                        System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                                    bitmapSource.CopyPixels(Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
                                    bitmap.UnlockBits(data);

                                    MemoryStream ms = new MemoryStream();
                                    bitmap.Save(ms, ImageFormat.Bmp);

                                    byte[] bytes = ms.GetBuffer();
                                    ms.Close();

                                    //保存电子签名(员工签名)
                                    var autographDto = new EmployeeAutographDTO()
                                    {
                                        EmployeeJobNumber = EmployeeDto.EmployeeJobNumber,
                                        Picture = bytes
                                    };
                                    await _employeeAutographClientServices.SaveEmployeeAutographDto(autographDto);
                                }
                            }));
                        }
                    }

                    // After saving, the list is replaced with the full unfiltered list, so any
                    // search filter shown in the view no longer matches the rows until a search
                    // property changes again.
                    var targetList = await _employeeClientServices.GetEmployee();
                    EmployeeList = new ObservableCollection<HREmployeeDTO>(targetList);

                    // Once the employee exists, its job number is locked because department rights
                    // and signature are stored under it.
                    JobNumberIsReadOnly = true;

                }));
            }
        }
        //员工详情
        public DelegateCommand<HREmployeeDTO> EmployeeDetailCmd
        {
            get
            {
                // Receives the selected row; a null selection still clears EmployeeDto, which
                // makes SaveCmd and DelCmd do nothing until another row or a new employee is
                // chosen.
                return _employeeDetailCmd ?? (_employeeDetailCmd = new DelegateCommand<HREmployeeDTO>(async (employeeDto) =>
                {

                    EmployeeDto = employeeDto;
                    if (EmployeeDto == null) return;
                    // Setting EmployeeName regenerates PinyinAbbreviation, so the next line must
                    // come after it to restore the abbreviation stored on the record.
                    EmployeeName = employeeDto.EmployeeName;
                    PinyinAbbreviation = employeeDto.PinyinAbbreviation;
                    //读取员工图片
                    GetElectrocardiograme();
                    // The signature load just above is started without being awaited, so Picture
                    // may change after the department list below has been built.
                    JobNumberIsReadOnly = true;

                    // A fresh list is fetched so every IsChecked flag starts unset before this
                    // employee's rights are marked.
                    var targetDepartmentCodeList = await _departmentCodeClientServices.GetAllDepartmentCode();
                    DepartmentCodeList = new ObservableCollection<DepartmentCodeDTO>(targetDepartmentCodeList.OrderBy(q => q.Sort.ToInt()));
                    //读取员工已经设置的部门
                    var userPowerDeptList = await _userPowerDeptClientServices.GetUserPowerDept(EmployeeDto.EmployeeJobNumber);
                    foreach (var userPowerDept in userPowerDeptList)
                    {
                        // Codes are compared trimmed on both sides; a right whose code is not in
                        // the department list is skipped.
                        if (DepartmentCodeList.FirstOrDefault(q => q.DeptCode.Trim() == userPowerDept.DeptCode.Trim()) != null)
                        {
                            DepartmentCodeList.FirstOrDefault(q => q.DeptCode.Trim() == userPowerDept.DeptCode.Trim()).IsChecked = true;
                        }
                    }

                }));
            }
        }
        //增加员工
        public DelegateCommand AddNewCmd
        {
            get
            {
                return _addNewCmd ?? (_addNewCmd = new DelegateCommand(async () =>
                {
                    // Prepares an empty record stamped with the current user and time; nothing is
                    // stored until SaveCmd runs.
                    var employeeDto = new HREmployeeDTO();

                    var targetDepartmentCodeList = await _departmentCodeClientServices.GetAllDepartmentCode();
                    DepartmentCodeList = new ObservableCollection<DepartmentCodeDTO>(targetDepartmentCodeList.OrderBy(q => q.Sort.ToInt()));
                    // The job number becomes editable only for a record that has not been saved
                    // yet.
                    JobNumberIsReadOnly = false;
                    employeeDto.GroupModifier = LoginUserInstanceModel.UserId;
                    employeeDto.CombinationModificationDate = DateTime.Now;
                    EmployeeDto = employeeDto;
                    EmployeeName = employeeDto.EmployeeName;
                    PinyinAbbreviation = employeeDto.PinyinAbbreviation;
                    // Cleared so a new employee does not inherit the previous employee's signature
                    // when saved.
                    Picture = null;

                }));
            }
        }
        //删除员工
        public DelegateCommand DelCmd
        {
            get
            {
                return _delCmd ?? (_delCmd = new DelegateCommand(async () =>
                {
                    // Needs a selected employee with a job number; the employee row, its
                    // department rights and its signature are then deleted in that order.
                    if (EmployeeDto == null || EmployeeDto.EmployeeJobNumber == null) return;

                    //删除员工
                    await _employeeClientServices.DelEmployeeDto(EmployeeDto.EmployeeJobNumber);
                    //删除用户职能
                    await _userPowerDeptClientServices.DelUserPowerDept(EmployeeDto.EmployeeJobNumber);
                    //删除数据库中员工签名
                    await _employeeAutographClientServices.DelEmployeeAutographDto(EmployeeDto.EmployeeJobNumber);

                    // The list is reloaded without the current search filters, as after a save.
                    var targetList = await _employeeClientServices.GetEmployee();
                    EmployeeList = new ObservableCollection<HREmployeeDTO>(targetList);

                    //清空员工详情
                    var employeeDto = new HREmployeeDTO();
                    // Resets the detail panel the same way AddNewCmd does, leaving a blank record
                    // ready for a new employee.
                    var targetDepartmentCodeList = await _departmentCodeClientServices.GetAllDepartmentCode();
                    DepartmentCodeList = new ObservableCollection<DepartmentCodeDTO>(targetDepartmentCodeList.OrderBy(q => q.Sort.ToInt()));
                    JobNumberIsReadOnly = false;
                    employeeDto.GroupModifier = LoginUserInstanceModel.UserId;
                    employeeDto.CombinationModificationDate = DateTime.Now;
                    EmployeeDto = employeeDto;
                    EmployeeName = employeeDto.EmployeeName;
                    PinyinAbbreviation = employeeDto.PinyinAbbreviation;
                    Picture = null;
                }));
            }
        }
        /// <summary>
        /// All services are injected; Init is started here, so the lists fill in after construction
        /// rather than before it returns.
        /// </summary>
        public EmployeeViewModel(EmployeeClientServices employeeClientServices,
            DepartmentCodeClientServices departmentCodeClientServices,
            PECodeDictClientServices codeDictClientServices,
            UserPowerDeptClientServices userPowerDeptClientServices,
            EmployeeAutographClientServices employeeAutographClientServices,
            BasicDeptClientServices basicDeptClientServices)
        {
            _employeeClientServices = employeeClientServices;
            _departmentCodeClientServices = departmentCodeClientServices;
            _codeDictClientServices = codeDictClientServices;
            _userPowerDeptClientServices = userPowerDeptClientServices;
            _employeeAutographClientServices = employeeAutographClientServices;
            _basicDeptClientServices = basicDeptClientServices;
            // Init is async void, so the constructor returns at its first await and any exception
            // inside it is not seen by the caller.
            Init();
        }

        /// <summary>
        /// Loads employees, search lists, departments, borrowed departments and dictionaries, then
        /// sets a blank record for entry.
        /// </summary>
        public async void Init()
        {
            var employeeDto = new HREmployeeDTO();

            var result = await _employeeClientServices.GetEmployee();
            EmployeeList = new ObservableCollection<HREmployeeDTO>(result);

            // A single space is the "all" code; EmployeeSearch treats null or a single space as no
            // filter.
            SearchDepartmentCodeList = new ObservableCollection<DepartmentCodeDTO>();
            SearchDepartmentCodeList.Add(new DepartmentCodeDTO()
            {
                DeptName = "全部",
                DeptCode = " ",
            });

            // The valid mark codes are fixed here: a space for all, "0" for valid and "1" for
            // invalid, matching the values EmployeeSearch compares with Sign.
            ValidMarkList = new List<PECodeDictDTO>();
            ValidMarkList.Add(new PECodeDictDTO()
            {
                DictName = "全部",
                DictCode = " ",
            });

            ValidMarkList.Add(new PECodeDictDTO()
            {
                DictName = "有效",
                DictCode = "0",
            });
            ValidMarkList.Add(new PECodeDictDTO()
            {
                DictName = "无效",
                DictCode = "1",
            });

            // Departments are ordered by the numeric value of Sort, and the search list gets them
            // after its "all" entry.
            var targetDepartmentCodeList = await _departmentCodeClientServices.GetAllDepartmentCode();
            DepartmentCodeList = new ObservableCollection<DepartmentCodeDTO>(targetDepartmentCodeList.OrderBy(q => q.Sort.ToInt()));
            foreach (var item in DepartmentCodeList)
            {
                SearchDepartmentCodeList.Add(item);
            }

            //借用部门列表
            var basicDeptList = await _basicDeptClientServices.GetBasicDeptDtos();
            // Loaded for binding only; nothing else in this class reads it.
            BasicDeptList = new ObservableCollection<BasicDeptDTO>(basicDeptList);


            var sexModels = new List<SexModel>();

            // Must be loaded before the dictionary lookups below, which read CodeDictList.
            CodeDictList = await _codeDictClientServices.GetAllCodeDicts();

            //性别
            GetPECodeDictDtoByPidPinyin("XB").ForEach(f =>
                {
                    // Each child of the "XB" root becomes a sex option whose value is its code
                    // converted to an integer.
                    sexModels.Add(new SexModel()
                    {
                        Name = f.DictName,
                        Value = f.DictCode.ToInt(),
                    });
                });
            SexModelList = sexModels;


            //职务字典
            PositionList = GetPECodeDictDtoByPidPinyin("ZW");

            // The blank record is stamped with the logged-in user and the current time.
            employeeDto.GroupModifier = LoginUserInstanceModel.UserId;
            employeeDto.CombinationModificationDate = DateTime.Now;
            JobNumberIsReadOnly = false;
            // Setting EmployeeName runs GeneratePinyin; the next line then sets the abbreviation
            // to an empty string explicitly.
            EmployeeName = "";
            PinyinAbbreviation = "";
            EmployeeDto = employeeDto;
            Picture = null;
        }

        /// <summary>
        /// Finds the root entry, one with ParentId 0 whose PinyinCode matches, and returns all
        /// entries whose ParentId is that root's Id; for "ZW" that yields the position list.
        /// </summary>
        public List<PECodeDictDTO> GetPECodeDictDtoByPidPinyin(string pinyin)
        {
            try
            {
                var codeDict =
                    CodeDictList.FirstOrDefault(q => q.PinyinCode == pinyin && q.ParentId == 0);
                // An unknown code gives an empty list rather than null, so callers can enumerate
                // the result directly.
                if (codeDict == null)
                {
                    return new List<PECodeDictDTO>();
                }

                return CodeDictList.Where(q => q.ParentId == codeDict.Id).ToList();
            }
            catch (Exception)
            {
                // Any failure, such as CodeDictList being null, also yields an empty list.
                return new List<PECodeDictDTO>();
            }
        }

        //读取员工签名图片
        public async Task GetElectrocardiograme()
        {
            // Loads the signature for the current job number and decodes it into Picture; a
            // missing record, empty bytes or undecodable data all end in Picture being null.
            try
            {
                var autographDto = await _employeeAutographClientServices.GetEmployeeAutographDto(EmployeeDto.EmployeeJobNumber);
                byte[] bytes = autographDto.Picture;

                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                // The stream is not disposed here because BitmapImage may read it after EndInit
                // with its default cache setting.
                bitmapImage.StreamSource = new MemoryStream(bytes);
                bitmapImage.EndInit();
                Picture = bitmapImage;
                GC.Collect();
            }
            catch (Exception)
            {
                Picture = null;
            }
        }

        //员工dto
        private HREmployeeDTO _employeeDto = new HREmployeeDTO();

        /// <summary>
        /// The record being edited; the name and abbreviation are kept in separate properties and
        /// copied in only on save.
        /// </summary>
        public HREmployeeDTO EmployeeDto
        {
            get { return _employeeDto; }
            set
            {
                _employeeDto = value;
                RaisePropertyChanged(() => EmployeeDto);
            }
        }

        //科室字典
        private ObservableCollection<DepartmentCodeDTO> _departmentCodeList;

        /// <summary>
        /// The IsChecked flags on these items are the editable department rights; SaveCmd writes
        /// one row per checked item.
        /// </summary>
        public virtual ObservableCollection<DepartmentCodeDTO> DepartmentCodeList
        {
            get { return _departmentCodeList; }
            set
            {
                _departmentCodeList = value;
                RaisePropertyChanged(() => DepartmentCodeList);
            }
        }

        //部门字典（借用部门列表）
        private ObservableCollection<BasicDeptDTO> _basicDeptList;

        /// <summary>
        /// Borrowed department list for binding, loaded once in Init.
        /// </summary>
        public ObservableCollection<BasicDeptDTO> BasicDeptList
        {
            get { return _basicDeptList; }
            set
            {
                _basicDeptList = value;
                RaisePropertyChanged(() => BasicDeptList);
            }
        }




        //查询科室字典
        private ObservableCollection<DepartmentCodeDTO> _searchDepartmentCodeList;

        /// <summary>
        /// Department filter choices: an "all" entry with a space code followed by the same
        /// departments as DepartmentCodeList.
        /// </summary>
        public ObservableCollection<DepartmentCodeDTO> SearchDepartmentCodeList
        {
            get { return _searchDepartmentCodeList; }
            set
            {
                _searchDepartmentCodeList = value;
                RaisePropertyChanged(() => SearchDepartmentCodeList);
            }
        }

        //员工列表
        private ObservableCollection<HREmployeeDTO> _employeeList = new ObservableCollection<HREmployeeDTO>();

        /// <summary>
        /// The grid source; every search, save and delete replaces it with a new collection.
        /// </summary>
        public ObservableCollection<HREmployeeDTO> EmployeeList
        {
            get { return _employeeList; }
            set
            {
                _employeeList = value;
                RaisePropertyChanged(() => EmployeeList);
            }
        }
       

        //字典列表
        private List<PECodeDictDTO> _codeDictList = new List<PECodeDictDTO>();

        /// <summary>
        /// Flat code dictionary in which child entries point at their root through ParentId.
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

        //性别字典列表
        private List<SexModel> _sexModelList = new List<SexModel>();

        /// <summary>
        /// Sex options built from the "XB" children in Init.
        /// </summary>
        public virtual List<SexModel> SexModelList
        {
            get { return _sexModelList; }
            set
            {
                _sexModelList = value;
                RaisePropertyChanged(() => SexModelList);
            }
        }
        
        //职务字典列表
        private List<PECodeDictDTO> _positionList = new List<PECodeDictDTO>();

        /// <summary>
        /// Position options, the children of the "ZW" root.
        /// </summary>
        public List<PECodeDictDTO> PositionList
        {
            get { return _positionList; }
            set
            {
                _positionList = value;
                RaisePropertyChanged(() => PositionList);
            }
        }

        //有效标识字典列表
        private List<PECodeDictDTO> _validMarkList;

        /// <summary>
        /// Valid mark filter choices set up in Init.
        /// </summary>
        public List<PECodeDictDTO> ValidMarkList
        {
            get { return _validMarkList; }
            set
            {
                _validMarkList = value;
                RaisePropertyChanged(() => ValidMarkList);
            }
        }

        //工号可用状态
        private bool _jobNumberIsReadOnly;
        /// <summary>
        /// True for a saved or selected employee, false for a new, cleared or freshly initialised
        /// record.
        /// </summary>
        public bool JobNumberIsReadOnly
        {
            get { return _jobNumberIsReadOnly; }
            set
            {
                _jobNumberIsReadOnly = value;
                RaisePropertyChanged(() => JobNumberIsReadOnly);
            }
        }

        //图片
        private ImageSource _picture;

        /// <summary>
        /// Holds the signature image; SaveCmd converts it to BMP bytes, and null means no signature
        /// is saved.
        /// </summary>
        public ImageSource Picture
        {
            get { return _picture; }
            set
            {
                _picture = value;
                this.RaisePropertyChanged("Picture");
            }
        }

        private string _employeeName;

        /// <summary>
        /// Every set, including loads from a record, overwrites PinyinAbbreviation with a generated
        /// value.
        /// </summary>
        public string EmployeeName
        {
            get { return _employeeName; }
            set
            {
                _employeeName = value;
                //大写
                GeneratePinyin(value);
                RaisePropertyChanged("EmployeeName");
            }
        }

        /// <summary>
        /// Keeps at most the first six characters of the upper-cased pinyin, for example a result
        /// of "ABCDEFGH" becomes "ABCDEF".
        /// </summary>
        private void GeneratePinyin(string employeeName)
        {
            PinyinAbbreviation = employeeName.PinYin().ToUpper();
            if (PinyinAbbreviation.Length>6)
            {
                PinyinAbbreviation = employeeName.PinYin().ToUpper().Substring(0, 6);
            }
        }

        private string _pinyinAbbreviation;

        /// <summary>
        /// Editable directly; it is overwritten whenever EmployeeName is set.
        /// </summary>
        public string PinyinAbbreviation
        {
            get { return _pinyinAbbreviation; }
            set
            {
                _pinyinAbbreviation = value;
                RaisePropertyChanged("PinyinAbbreviation");
            }
        }

        //查询关键字
        private string _searchEmployeeList;

        /// <summary>
        /// Keyword filter; each change reloads and refilters the list.
        /// </summary>
        public string SearchEmployeeList

        {
            get { return _searchEmployeeList; }
            set
            {
                _searchEmployeeList = value;
                RaisePropertyChanged("SearchEmployeeList");
                EmployeeSearch();
            }
        }

        //科室
        private string _departmentCode;

        /// <summary>
        /// Department filter code; each change reloads and refilters the list.
        /// </summary>
        public string DepartmentCode

        {
            get { return _departmentCode; }
            set
            {
                _departmentCode = value;
                RaisePropertyChanged("DepartmentCode");
                EmployeeSearch();
            }
        }


        //有效标志
        private string _validMark;

        /// <summary>
        /// Valid mark filter code; each change reloads and refilters the list.
        /// </summary>
        public string ValidMark

        {
            get { return _validMark; }
            set
            {
                _validMark = value;
                RaisePropertyChanged("ValidMark");
                EmployeeSearch();
            }
        }

        //查询
        public async void EmployeeSearch()
        {
            // Starts from the full list each time, so the three filters always apply together
            // rather than to an earlier filtered result.
            var result = await _employeeClientServices.GetEmployee();
            EmployeeList = new ObservableCollection<HREmployeeDTO>(result);

           

            // Keeps employees in the chosen department and also any with no department set; for
            // code "A01" an employee with " A01 " is kept because both sides are trimmed.
            if (DepartmentCode != null && DepartmentCode != " ")
            {
                EmployeeList = new ObservableCollection<HREmployeeDTO>(EmployeeList
                    .Where(q => (q.SettingUpDepartments == null) || (q.SettingUpDepartments.Trim() == DepartmentCode.Trim())).ToList());
            }
            // Keeps employees whose Sign equals the chosen code or is null.
            if (ValidMark != null && ValidMark != " ")
            {
                EmployeeList = new ObservableCollection<HREmployeeDTO>(EmployeeList
                    .Where(q => q.Sign == null || q.Sign == ValidMark).ToList());
            }
          
            // The trimmed keyword must appear in the name or in the job number; the match is
            // case-sensitive because Contains is used as is.
            if (SearchEmployeeList != null && !string.IsNullOrEmpty(SearchEmployeeList.Trim()))
            {
                EmployeeList = new ObservableCollection<HREmployeeDTO>(EmployeeList
                    .Where(q => q.EmployeeName.Contains(SearchEmployeeList.Trim())
                                || q.EmployeeJobNumber.Contains(SearchEmployeeList.Trim())).ToList());
            }
        }


    }



}
