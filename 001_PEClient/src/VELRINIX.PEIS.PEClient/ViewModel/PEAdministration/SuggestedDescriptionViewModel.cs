/*
 * Backs a dialog for choosing a medical advice entry from the full list, narrowed either by
 * department or by disease name. The constructor starts Init without awaiting it, and Init loads
 * the department list and all entries. QueryCmd and the DiseaseName setter each fetch every entry
 * again and apply only their own filter, so choosing a department discards a name filter and vice
 * versa. SelectCmd stores the item highlighted in the view's list in SelectMedicalAdvice and
 * closes the window.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.PEClient.View.PEAdministration;
using System;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public class SuggestedDescriptionViewModel : BaseViewModel
    {
        private MedicalAdvicesClientServices _medicalAdvicesClientServices;
        private ObservableCollection<MedicalAdviceDTO> _medicalAdviceList = new ObservableCollection<MedicalAdviceDTO>();
        private DepartmentCodeClientServices _departmentCodeClientServices;
        private RelayCommand<DepartmentCodeDTO> _queryCmd;
        private RelayCommand<Window> _selectCmd;
        private string _diseaseName;
        private List<DepartmentCodeDTO> _deptDtos;
        private MedicalAdviceDTO _selectMedicalAdvice;
        private bool _istxtDiseaseName;
        public SuggestedDescriptionViewModel(MedicalAdvicesClientServices medicalAdvicesClientServices, DepartmentCodeClientServices departmentCodeClientServices)
        {
            _medicalAdvicesClientServices = medicalAdvicesClientServices;
            _departmentCodeClientServices = departmentCodeClientServices;
            // Init is async void, so the constructor returns before departments and entries are
            // loaded.
            Init();
        }

        public async void Init()
        {
            SelectMedicalAdvice = null;
            //科室
            DeptDtos = await _departmentCodeClientServices.GetAllDepartmentCode();

            // Setting this runs SearchDisease with null, which fetches and shows the unfiltered
            // list on its own, before the fetch below.
            DiseaseName = null;

            var a = await _medicalAdvicesClientServices.GetMedicalAdvices();
            MedicalAdviceList = new ObservableCollection<MedicalAdviceDTO>(a);

            // Setting false and then true raises two change notifications, so a binding sees the
            // value become true even when it already was true.
            IstxtDiseaseName = false;
            IstxtDiseaseName = true;
        }

        public RelayCommand<DepartmentCodeDTO> QueryCmd
        {
            get
            {
                return _queryCmd ?? (_queryCmd = new RelayCommand<DepartmentCodeDTO>(async departmentCode =>
                {
                    // A null department leaves the list unchanged.
                    if(departmentCode != null)
                    {
                        var r = await _medicalAdvicesClientServices.GetMedicalAdvices();
                        MedicalAdviceList = new ObservableCollection<MedicalAdviceDTO>(r);
                        // Department codes match after trimming both sides, e.g. "02 " equals
                        // "02".
                        MedicalAdviceList = new ObservableCollection<MedicalAdviceDTO>(MedicalAdviceList.Where(q => q.DepartmentCode.Trim() == departmentCode.DeptCode.Trim()).ToList());
                    }
                }));
            }
        }

        public RelayCommand<Window> SelectCmd
        {
            get
            {
                return _selectCmd ?? (_selectCmd = new RelayCommand<Window>(async suggestedDescriptionView =>
                {
                    if (suggestedDescriptionView != null)
                    {
                        var a = ((SuggestedDescriptionView)suggestedDescriptionView).MedicalAdviceList.SelectedItem as MedicalAdviceDTO;
                        // With no highlighted row the window stays open and SelectMedicalAdvice
                        // keeps its value.
                        if (a != null)
                        {
                            SelectMedicalAdvice = a;
                            suggestedDescriptionView.Close();
                        }
                    }

                }));
            }
        }

        private async void SearchDisease(string diseaseName) 
        {
            // Each search starts from a fresh full fetch, so the result reflects only the given
            // name.
            var r = await _medicalAdvicesClientServices.GetMedicalAdvices();
            MedicalAdviceList = new ObservableCollection<MedicalAdviceDTO>(r);
            // A null name shows every entry; an empty or all-space name does too, because it trims
            // to "" and every string contains "".
            if (diseaseName != null)
            {
                // Matching is a case-sensitive substring test on trimmed text, e.g. " Hyper "
                // finds "Hypertension".
                MedicalAdviceList = new ObservableCollection<MedicalAdviceDTO>(MedicalAdviceList.Where(q => q.Name.Trim().Contains(diseaseName.Trim())).ToList());
            }
        }

        public string DiseaseName
        {
            get { return _diseaseName; }
            set 
            {           
                _diseaseName = value;
                RaisePropertyChanged(nameof(DiseaseName));
                // The search starts after the change notification and is not awaited, so the list
                // changes once the fetch completes.
                SearchDisease(DiseaseName);
            }
        }
        public virtual List<DepartmentCodeDTO> DeptDtos
        {
            get { return _deptDtos; }
            set
            {
                _deptDtos = value;
                RaisePropertyChanged(nameof(DeptDtos));
            }
        }

        public virtual MedicalAdviceDTO SelectMedicalAdvice
        {
            get { return _selectMedicalAdvice; }
            set
            {
                _selectMedicalAdvice = value;
                RaisePropertyChanged(nameof(SelectMedicalAdvice));
            }
        }

        public virtual ObservableCollection<MedicalAdviceDTO> MedicalAdviceList
        {
            get { return _medicalAdviceList; }
            set
            {
                _medicalAdviceList = value;
                RaisePropertyChanged(nameof(MedicalAdviceList));
            }
        }

        public bool IstxtDiseaseName 
        {
            get { return _istxtDiseaseName; }
            set 
            {
                _istxtDiseaseName = value;
                RaisePropertyChanged(nameof(IstxtDiseaseName));
            }
        }
    }
}
