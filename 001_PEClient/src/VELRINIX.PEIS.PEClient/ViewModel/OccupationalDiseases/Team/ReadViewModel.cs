/*
 * Loads every unit code into UnitCodeList for the view to bind to. The constructor starts
 * InitAsync without awaiting it, so the list starts empty and the view updates when the service
 * call completes. GroupCancel only shows a fixed message box.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace VELRINIX.PEIS.PEClient.ViewModel.OccupationalDiseases.Team
{
    public class ReadViewModel: BaseViewModel
    {
        UnitClientServices _unitClientServices;
        private RelayCommand<string> _groupCancel;
        /// <summary>
        /// Starts as an empty list so the view binds to a non-null source until InitAsync replaces
        /// it.
        /// </summary>
        private List<UnitCodeDTO> _unitCodeList=new List<UnitCodeDTO>();

        public ReadViewModel(UnitClientServices unitClientServices)
        {
            _unitClientServices = unitClientServices;
            InitAsync();
        }

        public async Task InitAsync()
        {
           UnitCodeList = await _unitClientServices.GetAllUnitCodes();
        }

        #region Property

        public virtual List<UnitCodeDTO> UnitCodeList
        {
            get => _unitCodeList;
            set
            {
                _unitCodeList = value;
                RaisePropertyChanged(() => UnitCodeList);
            }
        }

        #endregion

        #region Command
        public RelayCommand<string> GroupCancel
        {
            get
            {
                return _groupCancel ??
                    (_groupCancel = new RelayCommand<string>((MedicalPlanName) =>
                    {
                        MessageBox.Show("1");
                    }));
            }
        }
        #endregion


    }
}
