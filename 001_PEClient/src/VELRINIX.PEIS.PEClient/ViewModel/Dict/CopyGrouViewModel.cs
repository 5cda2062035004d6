/*
 * Runs a copy-group dialog. The user picks a unit, then one of that unit's records, then a group
 * in that record, and the dialog shows the group's exam items for checking. Init loads the unit
 * list and the full item catalog. Each later selection command clears every level below it before
 * loading its own level, so groups or items from an earlier choice do not linger. The group's
 * items are looked up in the catalog that Init fills. Confirming through SaveCmd sets two flags on
 * the UnitGrouViewModel resolved from ViewModelLocator and closes the window, and the checked
 * items stay in PEItemCodeDtos.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Forms;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.BookingSystem;
using DevExpress.Mvvm;

namespace VELRINIX.PEIS.PEClient.ViewModel.Dict
{
    public class CopyGrouViewModel : ViewModelBase
    {
        /// <summary>
        /// Each service feeds one level of the cascade: units, records, groups, group details, and
        /// the item catalog from the medical plan service.
        /// </summary>
        private readonly MedicalPlanClientServices _medicalPlanClientServices;
        private readonly UnitRecordClientServices _unitRecordClientServices;
        private readonly UnitClientServices _unitClientServices;
        private readonly UnitGroupClientServices _unitGroupClientServices;
        private readonly UnitGroupDetailsClientServices _unitGroupDetailsClientServices;

        public CopyGrouViewModel(MedicalPlanClientServices medicalPlanClientServices, UnitClientServices unitClientServices, UnitRecordClientServices unitRecordClientServices, UnitGroupClientServices unitGroupClientServices, UnitGroupDetailsClientServices unitGroupDetailsClientServices)
        {
            _medicalPlanClientServices = medicalPlanClientServices;
            _unitClientServices = unitClientServices;
            _unitRecordClientServices = unitRecordClientServices;
            _unitGroupClientServices = unitGroupClientServices;
            _unitGroupDetailsClientServices = unitGroupDetailsClientServices;
            Init();
        }

        #region 绑定的属性
        /// <summary>
        /// The collections start empty rather than null, so the bindings have something to show
        /// before Init's awaited load returns.
        /// </summary>
        private ObservableCollection<UnitCodeDTO> _unitCodeList = new ObservableCollection<UnitCodeDTO>();
        public virtual ObservableCollection<UnitCodeDTO> UnitCodeList
        {
            get
            {
                return this._unitCodeList;
            }
            set
            {
                this._unitCodeList = value;
                RaisePropertyChanged("UnitCodeList");
            }
        }

        private ObservableCollection<UnitGroupDTO> _unitGroupDTOList = new ObservableCollection<UnitGroupDTO>();
        public virtual ObservableCollection<UnitGroupDTO> UnitGroupList
        {
            get
            {
                return this._unitGroupDTOList;
            }
            set
            {
                this._unitGroupDTOList = value;
                RaisePropertyChanged("UnitGroupList");
            }
        }

        private ObservableCollection<PEItemCodeDTO> _peItemCodeList = new ObservableCollection<PEItemCodeDTO>();


        public ObservableCollection<PEItemCodeDTO> PEItemCodeList
        {
            get
            {
                return this._peItemCodeList;
            }
            set
            {
                this._peItemCodeList = value;
                RaisePropertyChanged("PEItemCodeList");
            }
        }

        private ObservableCollection<PEItemCodeDTO> _peItemCodeDtos = new ObservableCollection<PEItemCodeDTO>();

        public ObservableCollection<PEItemCodeDTO> PEItemCodeDtos
        {
            get
            {
                return this._peItemCodeDtos;
            }
            set
            {
                this._peItemCodeDtos = value;
                RaisePropertyChanged("PEItemCodeDtos");
            }
        }

        private ObservableCollection<UnitRecordDTO> _unitRecordDtos = new ObservableCollection<UnitRecordDTO>();

        public ObservableCollection<UnitRecordDTO> UnitRecordDtos
        {
            get => _unitRecordDtos;
            set
            {
                _unitRecordDtos = value;
                RaisePropertyChanged("UnitRecordDtos");
            }
        }
        /// <summary>
        /// This starts as an empty string, but Init at once sets it, GroupNumber and UnitRecordNo
        /// to null.
        /// </summary>
        private string _unitNumber = "";


        public string UnitNumber
        {
            get { return _unitNumber; }
            set
            {
                _unitNumber = value;
                RaisePropertyChanged("UnitNumber");
            }
        }

        private string _unitRecordNo = "";

        public string UnitRecordNo
        {
            get { return _unitRecordNo; }
            set
            {
                _unitRecordNo = value;
                RaisePropertyChanged("UnitRecordNo");
            }
        }
        private string _groupNumber = "";

        public string GroupNumber
        {
            get { return _groupNumber; }
            set
            {
                _groupNumber = value;
                RaisePropertyChanged("GroupNumber");
            }
        }
        #endregion



        #region ICommand

        private DelegateCommand<UnitCodeDTO> _getUnitRecordCmd;

        public DelegateCommand<UnitCodeDTO> GetUnitRecordCmd
        {
            get
            {
                // This first clears the group and item levels and the record and group numbers. If
                // the unit is null it stops there and leaves UnitRecordDtos as it was.
                return _getUnitRecordCmd = new DelegateCommand<UnitCodeDTO>(async unitCodeDto =>
                {
                    UnitGroupList = new ObservableCollection<UnitGroupDTO>();
                    GroupNumber = null;
                    UnitRecordNo = null;
                    PEItemCodeDtos = new ObservableCollection<PEItemCodeDTO>();
                    if (unitCodeDto == null)
                        return;

                    // Records are fetched by the unit's UnitNumber and replace UnitRecordDtos as a
                    // whole.
                    var unitRecordCodes = await _unitRecordClientServices.GetUnitRecordCodes(unitCodeDto.UnitNumber);
                    UnitRecordDtos = new ObservableCollection<UnitRecordDTO>(unitRecordCodes);
                });
            }
        }

        private DelegateCommand<UnitRecordDTO> _getUnitGroupCmd;

        public DelegateCommand<UnitRecordDTO> GetUnitGroupCmd
        {
            get
            {
                return _getUnitGroupCmd = new DelegateCommand<UnitRecordDTO>(async unitRecordDto =>
                {
                    GroupNumber = null;
                    UnitGroupList = new ObservableCollection<UnitGroupDTO>();
                    PEItemCodeDtos = new ObservableCollection<PEItemCodeDTO>();
                    if (unitRecordDto == null)
                        return;

                    // The service returns every group of the unit, so the list keeps only groups
                    // whose UnitRecordNo matches the chosen record. For example, if a unit has
                    // groups under records A and B and the user picks A, only the A groups are
                    // shown.
                    var allUnitGroup = await _unitGroupClientServices.GetAllUnitGroup(unitRecordDto.UnitNumber);
                    UnitGroupList = new ObservableCollection<UnitGroupDTO>(allUnitGroup.Where(q => q.UnitRecordNo == unitRecordDto.UnitRecordNo));
                });
            }
        }

        private DelegateCommand<UnitGroupDTO> _getUnitGroupDetailsCmd;
        public DelegateCommand<UnitGroupDTO> GetUnitGroupDetailsCmd
        {
            get
            {
                return _getUnitGroupDetailsCmd = new DelegateCommand<UnitGroupDTO>(async unitGroupDto =>
                {

                    // The check comes before any clearing, so a null group leaves the previous
                    // group's items on screen.
                    if (unitGroupDto == null)
                        return;


                    PEItemCodeDtos = new ObservableCollection<PEItemCodeDTO>();

                    var unitGroupDetailsList = new ObservableCollection<UnitGroupDetailsDTO>(await _unitGroupDetailsClientServices.GetAllUnitGroupDetails(unitGroupDto.GroupNumber));
                    foreach (var unitGroupDetail in unitGroupDetailsList)
                    {
                        // Each detail's PEItems value is trimmed before it is compared with
                        // ItemNumber. Details with no catalog match are skipped. A match adds the
                        // catalog object itself, so its IsChecked is shared with the entry in
                        // PEItemCodeList.
                        var peItemCodeDto = PEItemCodeList.FirstOrDefault(q => q.ItemNumber == unitGroupDetail.PEItems.Trim());
                        if (peItemCodeDto != null)
                        {
                            PEItemCodeDtos.Add(peItemCodeDto);
                        }

                    }
                });
            }
        }

        private DelegateCommand<System.Windows.Controls.CheckBox> _allSelectCmd;

        public DelegateCommand<System.Windows.Controls.CheckBox> AllSelectCmd
        {
            get
            {
                // Unlike the selection commands, this one is created on the first read and then
                // reused through the null-coalescing assignment.
                return _allSelectCmd ?? (_allSelectCmd = new DelegateCommand<System.Windows.Controls.CheckBox>(async checkBox =>
                    {
                        // The collection is copied and assigned back so that PEItemCodeDtos raises
                        // its change and the view redraws the checkboxes. The item objects are the
                        // same instances, and only the collection is new.
                        var nowServiceItemGroup = new ObservableCollection<PEItemCodeDTO>(PEItemCodeDtos);

                        foreach (var item in nowServiceItemGroup)
                        {
                            item.IsChecked = checkBox.IsChecked.Value;

                        }
                        PEItemCodeDtos = nowServiceItemGroup;
                    }));
            }
        }
        private DelegateCommand<System.Windows.Window> _saveCmd;
        public DelegateCommand<System.Windows.Window> SaveCmd
        {
            get
            {
                return _saveCmd ?? (_saveCmd = new DelegateCommand<System.Windows.Window>(async window =>
                    {

                        // The WinForms MessageBox blocks until it is answered. Only OK sets the
                        // flags and closes the window, while Cancel leaves the dialog open with
                        // its current selections.
                        if (MessageBox.Show("你是否确定选择该分组，确定复制将会清掉您之前的分组项目？ ", "对话框标题", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                        {
                            // Click OK
                            var unitGrouViewModel = ViewModelLocator.Resolve<UnitGrouViewModel>();
                            //让添加执行相应的操作
                            unitGrouViewModel.IsAddCopyMedicalPlan = true;
                            unitGrouViewModel.IsAddCopyGrou = true;
                            window.Close();

                        }


                    }));
            }
        }
        #endregion

        #region 方法
        //窗体初始化
        public async void Init()
        {
            UnitNumber = null;
            GroupNumber = null;
            UnitRecordNo = null;
            //单位信息
            var unitCodeDto = await _unitClientServices.GetAllUnitCodes();
            // Units whose UnitNumber is "99999" are left out of the list.
            UnitCodeList = new ObservableCollection<UnitCodeDTO>(unitCodeDto.Where(q => q.UnitNumber != "99999").ToList());
            //项目大组
            PEItemCodeList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
            //单位分组信息
            UnitGroupList = new ObservableCollection<UnitGroupDTO>();
            //体检项目
            PEItemCodeDtos = new ObservableCollection<PEItemCodeDTO>();
            //亚类
            UnitRecordDtos = new ObservableCollection<UnitRecordDTO>();
        }
        #endregion








    }
}
