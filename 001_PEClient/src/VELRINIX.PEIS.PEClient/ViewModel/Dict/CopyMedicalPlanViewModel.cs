/*
 * Backs a dialog for copying a medical plan's items. On construction it loads the plan list,
 * sorted by DisplayOrder descending, and the full list of combination items. Until a plan is
 * chosen it leaves the shown item list null. Choosing a plan fetches that plan's detail rows and
 * looks up each row's ItemCode among the loaded items by trimmed ItemNumber, and the matches fill
 * PEItemCodeDtos. The select-all command sets IsChecked on every shown item, and saving, after an
 * OK confirmation, sets two flags on the UnitGrouViewModel from ViewModelLocator and closes the
 * window.
 */
using System;
using DevExpress.Mvvm;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.DTO;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows;
using System.Linq;
using VELRINIX.Infrastructure.Common.AutoMapper;
using MessageBox = System.Windows.MessageBox;
using CheckBox = System.Windows.Controls.CheckBox;
using VELRINIX.PEIS.ClientInfrastructure.Extensions;

namespace VELRINIX.PEIS.PEClient.ViewModel.Dict
{
    /// <summary>
    /// 推介复制
    /// </summary>
    public class CopyMedicalPlanViewModel : ViewModelBase
    {
        /// <summary>
        /// Service for every load in this view model, assigned once in the constructor.
        /// </summary>
        private MedicalPlanClientServices _medicalPlanClientServices;

        private DelegateCommand<MedicalPlanTypeDTO> _getMedicalPlanDetailsCmd;
        private DelegateCommand<CheckBox> _allSelectCmd;
        private DelegateCommand<Window> _saveCmd;

        private ObservableCollection<MedicalPlanTypeDTO> _medicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>();
        private ObservableCollection<MedicalPlanDetailsDTO> _medicalPlanDetailsDtos = new ObservableCollection<MedicalPlanDetailsDTO>();
        /// <summary>
        /// Items shown for the currently chosen plan; Init sets it to null, meaning no plan chosen
        /// yet.
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _peItemCodeDtos = new ObservableCollection<PEItemCodeDTO>();
        /// <summary>
        /// Full item list used as the lookup table when a plan is chosen.
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _peItemCodeList = new ObservableCollection<PEItemCodeDTO>();
     

        public CopyMedicalPlanViewModel(MedicalPlanClientServices medicalPlanClientServices)
        {
            _medicalPlanClientServices = medicalPlanClientServices;

            Init();
        }



        //加载数据
        public async void Init()
        {
            // The body has no await, so it all runs synchronously inside the constructor call.
            var medicalPlanDtos = _medicalPlanClientServices.GetMedicalPlanList();
            // Descending order: a plan with DisplayOrder 5 is listed before one with 2.
            MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(
                (from q in new ObservableCollection<MedicalPlanTypeDTO>(medicalPlanDtos) orderby q.DisplayOrder descending select q).ToList());
            MedicalPlanDetailsDtos = new ObservableCollection<MedicalPlanDetailsDTO>();
            PEItemCodeList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
            // AllSelectCmd checks for this null and does nothing until a plan is chosen.
            PEItemCodeDtos = null;

            return;
        }






        /// <summary>
        /// 获取右侧列表的命令
        /// </summary>
        public DelegateCommand<MedicalPlanTypeDTO> GetMedicalPlanDetailsCmd
        {
            get
            {
                // Each read of this property builds a new command and overwrites the field.
                return _getMedicalPlanDetailsCmd = new DelegateCommand<MedicalPlanTypeDTO>(
                       async (medicalPlanTypeDto) =>
                       {
                           // A fresh collection per choice, so items from the previously chosen
                           // plan are dropped.
                           PEItemCodeDtos = new ObservableCollection<PEItemCodeDTO>();
                           MedicalPlanDetailsDtos = new ObservableCollection<MedicalPlanDetailsDTO>(_medicalPlanClientServices.GetProductByMedicalPlanCode(medicalPlanTypeDto.MedicalPlanCode));

                           foreach (var medicalPlanDetailsDto in MedicalPlanDetailsDtos)
                           {
                               // Both codes are trimmed, so ItemCode "A01 " matches ItemNumber
                               // "A01"; only the first match is used, and detail rows with no
                               // match add nothing.
                               var data = PEItemCodeList.FirstOrDefault(q => q.ItemNumber.Trim() == medicalPlanDetailsDto.ItemCode.Trim());
                               if (data!=null) {
                                   // Adds the object produced by MapTo, not the PEItemCodeList
                                   // entry itself.
                                   PEItemCodeDtos.Add(data.MapTo<PEItemCodeDTO>());
                               }
                           
                           } 
                       });
            }
        }



        //全选
        public DelegateCommand<CheckBox> AllSelectCmd
        {
            get
            {
                return _allSelectCmd ?? (_allSelectCmd = new DelegateCommand<CheckBox>(
                       async (check) =>
                       {
                           if (PEItemCodeDtos == null) return;
                           // Copies the item references into a new collection so that the
                           // reassignment below raises PropertyChanged for PEItemCodeDtos.
                           var seleData = new ObservableCollection<PEItemCodeDTO>(PEItemCodeDtos);

                           foreach (var data in seleData)
                           {
                               // Every item gets the check box's state; if IsChecked is null, as a
                               // three-state box allows, .Value throws.
                               data.IsChecked = check.IsChecked.Value;
                           }

                           PEItemCodeDtos = seleData;
                       }));
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        public DelegateCommand<Window> SaveCmd
        {
            get
            {
                return _saveCmd ?? (_saveCmd = new DelegateCommand<Window>(
                       async (window) =>
                       {
                           // Only OK continues; Cancel leaves the window open and the flags
                           // unchanged.
                           if (System.Windows.Forms.MessageBox.Show("你是否确定选择该套餐，确定复制将会清掉您之前的分组项目？ ", "对话框标题", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                           {
                               // The flags are set before the window is closed, on whichever
                               // instance the locator returns.
                               UnitGrouViewModel unitGrouViewModel = ViewModelLocator.Resolve<UnitGrouViewModel>();
                               unitGrouViewModel.IsAddCopyGrou = true;
                               unitGrouViewModel.IsAddCopyMedicalPlan = true;
                               window.Close();
                           }






                       }));
            }
        }








        public virtual ObservableCollection<MedicalPlanTypeDTO> MedicalPlanDtos
        {
            get { return _medicalPlanDtos; }
            set
            {
                _medicalPlanDtos = value;
                RaisePropertyChanged("MedicalPlanDtos");
            }
        }

        public ObservableCollection<MedicalPlanDetailsDTO> MedicalPlanDetailsDtos
        {
            get { return _medicalPlanDetailsDtos; }
            set
            {
                _medicalPlanDetailsDtos = value;
                RaisePropertyChanged("MedicalPlanDetailsDtos");
            }
        }

        public ObservableCollection<PEItemCodeDTO> PEItemCodeDtos
        {
            get { return _peItemCodeDtos; }
            set
            {
                _peItemCodeDtos = value;
                RaisePropertyChanged("PEItemCodeDtos");
            }
        }

        public ObservableCollection<PEItemCodeDTO> PEItemCodeList
        {
            get { return _peItemCodeList; }
            set
            {
                _peItemCodeList = value;
                RaisePropertyChanged("PEItemCodeList");
            }
        }
      
    }
}
