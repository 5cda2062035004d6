/*
 * Loads the full list of medical appointments into MedicalAppointments for binding. The
 * constructor starts the fetch without awaiting it, so the list starts empty and is replaced, with
 * a change notification, once the service returns.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public class ReservationRegistrationViewModel : BaseViewModel
    {
        private MedicalAppointmentClientServices _medicalAppointmentClientServices;

        public ReservationRegistrationViewModel(MedicalAppointmentClientServices medicalAppointmentClientServices)
        {
            _medicalAppointmentClientServices = medicalAppointmentClientServices;
            GetMedicalAppointments();
        }

        /// <summary>
        /// Each call replaces the whole list instead of adding to it, so calling it again refreshes
        /// the appointments.
        /// </summary>
        public async Task GetMedicalAppointments()
        {
            MedicalAppointments = await _medicalAppointmentClientServices.GetMedicalAppointment();
        }

        private RegisterInfoDTO _registerInfoSearchDto = new RegisterInfoDTO();

        private List<MedicalAppointmentDTO> _medicalAppointments = new List<MedicalAppointmentDTO>();

        public virtual List<MedicalAppointmentDTO> MedicalAppointments
        {
            get
            {
                return this._medicalAppointments;
            }
            set
            {
                this._medicalAppointments = value;
                this.RaisePropertyChanged("MedicalAppointments");
            }
        }
    }
}
