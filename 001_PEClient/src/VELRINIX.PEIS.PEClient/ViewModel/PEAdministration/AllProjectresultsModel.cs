/*
 * Loads the result of every examined item for one examination code and exposes the list for
 * binding. Init replaces the whole collection once the service returns.
 */
using System;
using System.Collections.ObjectModel;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
   public class AllProjectresultsModel: BaseViewModel
    {
        private readonly MedicalSummaryClientServices _medicalSummaryClientServices;

        private ObservableCollection<AllProjectresultsDTO> _allProjectresultsDto = new ObservableCollection<AllProjectresultsDTO>();

        public AllProjectresultsModel(MedicalSummaryClientServices medicalSummaryClientServices)
        {
            _medicalSummaryClientServices = medicalSummaryClientServices;

        }

        /// <summary>
        /// A null code leaves the current list unchanged. The method is async void, so callers
        /// cannot wait for the load to finish.
        /// </summary>
        public async void Init(string peCode)
        {
            if (peCode != null)
            {
                var mlist = await _medicalSummaryClientServices.GetAllProjectresultsDto(peCode);
                AllProjectresultsDto = new ObservableCollection<AllProjectresultsDTO>(mlist);
            }


        }

        public virtual ObservableCollection<AllProjectresultsDTO> AllProjectresultsDto
        {
            get => _allProjectresultsDto;
            set
            {
                _allProjectresultsDto = value;
                this.RaisePropertyChanged("AllProjectresultsDto");
            }
        }
    }
}
