/*
 * Backs a dialog that lists medical advice entries for one department, lets the user narrow them
 * by a pinyin abbreviation, and lets the user pick one. Init stores the department and loads the
 * entries whose trimmed department code matches it. Each PinyinCode edit fetches the whole list
 * again, reapplies the department filter, then applies the text filter. SelectCmd takes the item
 * highlighted in the view's list, stores it in SelectMedicalAdvice and closes the window, so the
 * caller reads that property after the dialog returns.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Mvvm.DataAnnotations;
using GalaSoft.MvvmLight.Command;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.PEClient.View.PEAdministration;
using System.Linq;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    [POCOViewModel]
    public class SelectdiagnosisViewModel : BaseViewModel
    {
        private MedicalAdvicesClientServices _medicalAdvicesClientServices;
        private string _pinYinCode;
        private string _deptCode;
        private ObservableCollection<MedicalAdviceDTO> _medicalAdviceList = new ObservableCollection<MedicalAdviceDTO>();
        /// <summary>
        /// Starts as an empty entry rather than null; Init resets it to null, so a null after the
        /// dialog closes means nothing was chosen.
        /// </summary>
        private MedicalAdviceDTO _selectMedicalAdvice = new MedicalAdviceDTO();
        public SelectdiagnosisViewModel(MedicalAdvicesClientServices medicalAdvicesClientServices)
        {
            _medicalAdvicesClientServices = medicalAdvicesClientServices;
        }
        //科室不为空
        public async Task Init(string DeptCode)
        {
            SelectMedicalAdvice = null;
            _deptCode = DeptCode;
            // With no department the method stops before fetching, so MedicalAdviceList keeps
            // whatever it held before.
            if (DeptCode == null)
            {
                return;
            }
            var DeptCodeR = await _medicalAdvicesClientServices.GetMedicalAdvices();
            MedicalAdviceList = new ObservableCollection<MedicalAdviceDTO>(DeptCodeR);
            // Codes are compared after trimming both sides, so a stored "01 " matches a requested
            // "01"; the comparison is case-sensitive.
            MedicalAdviceList = new ObservableCollection<MedicalAdviceDTO>(MedicalAdviceList.Where(q => q.DepartmentCode.Trim() == DeptCode.Trim()).ToList());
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
        public virtual MedicalAdviceDTO SelectMedicalAdvice
        {
            get { return _selectMedicalAdvice; }
            set
            {
                _selectMedicalAdvice = value;
                RaisePropertyChanged(nameof(SelectMedicalAdvice));
            }
        }
        public virtual string PinyinCode
        {
            get { return _pinYinCode; }
            set
            {
                _pinYinCode = value;
                // The text is upper-cased before filtering, so a null value throws here; the
                // search starts without being awaited, so the list changes after the setter
                // returns.
                PinyinCodeSelectAsync(value.ToUpper());
                RaisePropertyChanged(nameof(PinyinCode));
            }
        }
        public virtual string DeptCode
        {
            get { return _deptCode; }
            set
            {
                _deptCode = value;
                RaisePropertyChanged(nameof(DeptCode));
            }
        }
        public async Task PinyinCodeSelectAsync(string pinyinAbbreviation)
        {
            var r = await _medicalAdvicesClientServices.GetMedicalAdvices();
            MedicalAdviceList = new ObservableCollection<MedicalAdviceDTO>(r);
            if (_deptCode != null)
            {
                MedicalAdviceList = new ObservableCollection<MedicalAdviceDTO>(MedicalAdviceList.Where(q => q.DepartmentCode.Trim() == _deptCode.Trim()).ToList());
            }
            // A blank abbreviation leaves the list filtered only by department.
            if (string.IsNullOrWhiteSpace(pinyinAbbreviation) == false)
            {
                // Entries without an abbreviation are dropped first; the rest are kept when their
                // abbreviation contains the upper-cased text, e.g. "gx" becomes "GX" and matches
                // "AGXY".
                var a = new ObservableCollection<MedicalAdviceDTO>(MedicalAdviceList.Where(q => string.IsNullOrWhiteSpace(q.PinyinAbbreviation) == false).ToList());
                MedicalAdviceList = new ObservableCollection<MedicalAdviceDTO>(a.Where(q => q.PinyinAbbreviation.Contains(pinyinAbbreviation)).ToList());
            }
        }
        private RelayCommand<Window> _selectCmd;
        public RelayCommand<Window> SelectCmd
        {
            get
            {
                return _selectCmd ?? (_selectCmd = new RelayCommand<Window>(async selectdiagnosisView =>
                {
                    // Nothing happens when no row is highlighted, so the window stays open until
                    // the user picks one.
                    if (selectdiagnosisView != null)
                    {
                        var a = ((SelectdiagnosisView)selectdiagnosisView).MedicalAdviceList.SelectedItem as MedicalAdviceDTO;
                        if (a != null)
                        {
                            SelectMedicalAdvice = a;
                            selectdiagnosisView.Close();
                        }
                    }
                }));
            }
        }
    }
}
