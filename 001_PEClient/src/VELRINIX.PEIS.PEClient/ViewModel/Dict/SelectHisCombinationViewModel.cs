/*
 * Searches HIS check combinations for a selection dialog and returns the one the user picks. The
 * search text in SelectHisCombinationTxt goes to GetHisCombinationList, either when Enter is
 * pressed or through a plain command, and the JSON string that comes back replaces
 * HisCombinationList. Init must receive the hosting window before a pick is made, because picking
 * records the choice in IsSelect and HisCombination and then closes that window. The caller reads
 * those two properties once the dialog is closed.
 */
using DevExpress.Mvvm;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS;
using VELRINIX.PEIS.PEClient.Model.HIS;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace VELRINIX.PEIS.PEClient.ViewModel.Dict
{
    /// <summary>
    /// 查询his检查组合
    /// </summary>
    public class SelectHisCombinationViewModel : ViewModelBase
    {
        /// <summary>
        /// The injected service is the only data source, used by both search commands.
        /// </summary>
        public SelectHisCombinationViewModel(HISBasicDicClientServices hISBasicDicClientServices)
        {
            _hISBasicDicClientServices = hISBasicDicClientServices;
        }

        private HISBasicDicClientServices _hISBasicDicClientServices;

        DelegateCommand<KeyEventArgs> _enterSelectCommand;
        public DelegateCommand<KeyEventArgs> EnterSelectCommand
        {
            get
            {
                // Each read of the getter builds a new command, so the backing field only ever
                // holds the most recently created instance.
                _enterSelectCommand =  new DelegateCommand<KeyEventArgs>(async key =>
                {
                    // Only the Enter key starts a search; every other key press is ignored.
                    if (key.Key == Key.Enter)
                    {
                        try
                        {
                            // The service returns raw JSON text, not objects.
                            var a =await _hISBasicDicClientServices.GetHisCombinationList(SelectHisCombinationTxt);
                            // A new collection is assigned instead of the old one being changed,
                            // so the setter raises change notification and the bound list is
                            // replaced. If the call or deserialization throws, the assignment is
                            // skipped and the previous list stays.
                            HisCombinationList = new ObservableCollection<ClinicInfo>(JsonConvert.DeserializeObject<List<ClinicInfo>>(a));
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                });
                return _enterSelectCommand;
            }
        }



        DelegateCommand _selectHisCombinationCmd;
        public DelegateCommand SelectHisCombinationCmd
        {
            get
            {
                _selectHisCombinationCmd = new DelegateCommand(async () =>
                 {
                     try
                     {
                         // Runs the same query as the Enter path without the key check, for
                         // callers such as a button.
                         var a = await _hISBasicDicClientServices.GetHisCombinationList(SelectHisCombinationTxt);
                         HisCombinationList = new ObservableCollection<ClinicInfo>(JsonConvert.DeserializeObject<List<ClinicInfo>>(a));
                     }
                     catch (Exception ex)
                     {

                     }
                 
                 });
                return _selectHisCombinationCmd;
            }
        }


        DelegateCommand<ClinicInfo> _selectedHisCombinationCmd;
        /// <summary>
        /// 选中his检查组合
        /// </summary>
        public DelegateCommand<ClinicInfo> SelectedHisCombinationCmd
        {
            get
            {
                _selectedHisCombinationCmd = new DelegateCommand<ClinicInfo>(async (hisCombination) =>
                 {
                     try
                     {
                         // The flag and the chosen item are set before Close so that they are
                         // already in place when the window closes. If Init was never called,
                         // Window is null and Close throws inside this try block.
                         IsSelect = true;
                         HisCombination = hisCombination;
                         Window.Close();
                     }
                     catch (Exception ex)
                     {


                     }
                 });
                return _selectedHisCombinationCmd;

            }
        }

        /// <summary>
        /// his检查组合输入框
        /// </summary>
        string _selectHisCombinationTxt;
        public string SelectHisCombinationTxt
        {
            get
            {
                return _selectHisCombinationTxt;
            }
            set
            {
                _selectHisCombinationTxt = value;
                // The name string must match the property name exactly, or bindings on it will not
                // refresh.
                RaisePropertyChanged("SelectHisCombinationTxt");
            }
        }

        /// <summary>
        /// his检查组合列表
        /// </summary>
        ObservableCollection<ClinicInfo> _hisCombinationList;
        public ObservableCollection<ClinicInfo> HisCombinationList
        {
            get
            {
                return _hisCombinationList;
            }
            set
            {
                _hisCombinationList = value;
                RaisePropertyChanged("HisCombinationList");
            }
        }

        /// <summary>
        /// 选中his组合
        /// </summary>
        ClinicInfo _hisCombination;
        public ClinicInfo HisCombination
        {
            get
            {
                return _hisCombination;
            }
            set
            {
                _hisCombination = value;
                RaisePropertyChanged("HisCombination");
            }
        }

        /// <summary>
        /// 是否选中检查组合
        /// </summary>
        private bool _isSelect;
        public bool IsSelect
        {
            get
            {
                return _isSelect;
            }
            set
            {
                _isSelect = value;
                RaisePropertyChanged("IsSelect");
            }
        }

        /// <summary>
        /// 窗口
        /// </summary>
        /// <param name="window"></param>
        public void Init(System.Windows.Window window)
        {
            // Resets the flag so a reused view model does not report an earlier pick for a new
            // dialog.
            IsSelect = false;
            Window = window;
        }

        /// <summary>
        /// 窗口
        /// </summary>
        private System.Windows.Window _window;
        public System.Windows.Window Window
        {
            get
            {
                return _window;
            }
            set
            {
                _window = value;
                RaisePropertyChanged("Window");
            }
        }
    }
}
