/*
 * Drives the register side panel and the loading of one occupational-disease register record into
 * the edit form. The panel toggle fills the unit filter list on first use and swaps the widths of
 * the list and its show button. Deletion calls the patient register service by PECode and only
 * reports the result. InitOccupationalDiseaseSearchDtoAsync either loads a record by PECode or
 * resets the form for a new entry. When it loads a record, it rebuilds SelectedItems,
 * SelectedItemsKeep and AllMoney from group details and chosen items, then syncs the risk factor
 * tree and its text from the stored codes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PatientRegister;


namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class ODInformationListViewModel : ViewModelBase
    {
        /// <summary>
        /// Each run opens or closes the register list panel, and on the first run it also fills the
        /// unit filter list.
        /// </summary>
        public RelayCommand HideAndDisplayRegisterListCmd
        {
            get
            {
                // RelayCommand takes an Action, so this async lambda runs as async void and its
                // awaits are not observed by the caller.
                return _hideAndDisplayRegisterListCmd = new RelayCommand(async () =>
                {
                    // The unit list is filled only while it is empty, so later toggles make no
                    // service call. A "全部" entry with a blank number comes first, then every unit
                    // from the service whose number is not "99999".
                    if (SearchUnitCodeList.Count == 0)
                    {

                        SearchUnitCodeList.Add(new UnitCodeDTO
                        {
                            UnitNumber = " ",
                            UnitName = "全部"
                        });
                        foreach (var pEUnitCodeDto in (await _unitClientServices.GetAllUnitCodes()).Where(q => q.UnitNumber != "99999").ToList())
                        {
                            SearchUnitCodeList.Add(pEUnitCodeDto);
                        }
                    }

                    // ListWidth 0 means the list is hidden. It is then shown at 350 and the show
                    // button is set to width 0; otherwise the list collapses and the button
                    // returns at 35. After each run exactly one of the two widths is nonzero.
                    if (ListWidth == 0)
                    {
                        ListWidth = 350;
                        DisplayListButtonWidth = 0;
                    }

                    else
                    {
                        ListWidth = 0;
                        DisplayListButtonWidth = 35;
                    }
                });
            }
        }
        /// <summary>
        /// Hands the bound row's RegisterInfoDTO to DeleteAsync.
        /// </summary>
        public RelayCommand<RegisterInfoDTO> DeleteCmd => new Lazy<RelayCommand<RegisterInfoDTO>>(() => new RelayCommand<RegisterInfoDTO>(DeleteAsync)).Value;

        /// <summary>
        /// Deletes by the row's MedicalRegisterDto.PECode and shows the returned Message in a
        /// success or failure notification. It changes none of this view model's collections. The
        /// notifications go through the application dispatcher so the windows are created on the UI
        /// thread.
        /// </summary>
        private async void DeleteAsync(RegisterInfoDTO registerInfoDto)
        {
            var delete = await _patientRegisterClientServices.DeleteByPECode(registerInfoDto.MedicalRegisterDto.PECode);
            if (delete.Success)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    NotificationExtensions.SuccessNotificationWindow("提示", delete.Message);
                }));
            }
            else
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    NotificationExtensions.FailNotificationWindow("提示", "删除个人信息失败：" + delete.Message);
                }));
            }
        }

        /// <summary>
        /// A non-null peCode loads that record into the form; null prepares an empty record for a
        /// new registration.
        /// </summary>
        public async Task InitOccupationalDiseaseSearchDtoAsync(string peCode)
        {
            if (peCode != null)
            {
                PECode = peCode;
                GetHeadImage();
                IsAdd = false;
                // AllMoney is set to zero and both selection collections are replaced, so the sums
                // and additions below start from nothing.
                AllMoney = new decimal();
                IsHitTestVisible = true;
                SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                SelectedCombinations = new List<PEItemCodeDTO>();
                // The three service calls run one after another. The extend record supplies the
                // recheck PECode and the re-examination flag, which are copied into the register
                // DTO before it is assigned.
                var patientRegisterDto = await _patientRegisterClientServices.GetRegisterInfoRecordDto(peCode);
                ChargeDetailedDtos = await _chargeDetailedClientServices.GetChargeDetaileds(peCode);
               var medicalRegisterExtend =await _medicalRegisterExtendClientServices.GetMedicalRegisterExtend(peCode);
                patientRegisterDto.RecheckPECode = medicalRegisterExtend.OriginalPECode;
                patientRegisterDto.IsRecheck =ExtensionsConvert.ToInt(medicalRegisterExtend.IsReexamination);

               // The work type is looked up by code. If its dictionary name contains "其他", the
               // free-text work type name is copied into WorkTypeOtherName and that field is
               // shown. With no match, the visibility keeps its previous value.
               var workType = WorkTypeList.FirstOrDefault(q => q.DictCode == patientRegisterDto.MedicalRegisterDto.WorkType);
                if (workType!=null )
                {
                    if (workType.DictName.Contains("其他"))
                    {
                        patientRegisterDto.WorkTypeOtherName = patientRegisterDto.MedicalRegisterDto.WorkTypeName;
                        IsVisibilityWorkTypeOtherName = Visibility.Visible;
                    }
                    else
                    {
                        IsVisibilityWorkTypeOtherName = Visibility.Collapsed;
                    }
                }
                // The DTO is assigned only after its recheck and work type fields are filled, so
                // bindings read the finished values.
                RegisterInfoRecordDto = patientRegisterDto;
                Birthday = patientRegisterDto.MedicalArchiveDto.Birthday;
                // IsRecheck is true only when IsReexamination is exactly "1"; any other value,
                // including null, gives false.
                if (medicalRegisterExtend.IsReexamination == "1")
                {
                    IsRecheck = true;
                }
                else
                {
                    IsRecheck = false;
                }
                // SelectedItemsKeep records which item numbers are already selected, and the loops
                // below skip any number found there.
                SelectedItemsKeep=new ObservableCollection<PEItemCodeDTO>();
                MedicalPlanDtolist =
                    new ObservableCollection<MedicalPlanTypeDTO>(_medicalPlanClientServices.GetMedicalPlanList());
                MedicalPlanDtolist = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtolist.ToList());
                // The ObservableCollection constructor copies references, so unchecking here
                // clears IsChecked on the same item objects the old CombinationList held.
                var cuList = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                foreach (var pe in cuList)
                {
                    pe.IsChecked = false;
                }

                CombinationList = cuList;
                // CombinationKeepList is reloaded from the service. The group and chosen-item
                // loops below flag and add objects from this fresh list.
                CombinationKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                // Only detail rows whose Result is not null are kept.
                DataRecordDetails =
                    new List<MedicalRecordDetailDTO>(
                        patientRegisterDto.MedicalRecordDetailDtos.Where(q => q.Result != null));
                // SexSelected is false when Sex is 2 and true for every other value.
                if (RegisterInfoRecordDto.MedicalArchiveDto.Sex == 2)
                {
                    SexSelected = false;
                }
                else
                {
                    SexSelected = true;
                }

                PEType = false;
                IsOccupationalDiseases = true;
                IsVisibility = Visibility.Collapsed;
                PackageWidth = "auto";
                IsVisibilityInformation = Visibility.Visible;
                // With a group number, group items are added first and tagged "分组", then the
                // record's own items are added and tagged "自选". Only the own items add their
                // UnitPrice to AllMoney. For example, if the group gives A and B and the record
                // holds B at 20 and C at 30, B is skipped and AllMoney is 30.
                if (RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber!=null)
                {
                 var unitGroupDetailDtos = await _unitGroupDetailsClientServices.GetAllUnitGroupDetails(RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber);
                 foreach (UnitGroupDetailsDTO unitGroupDetail in unitGroupDetailDtos)
                 {
                     // PEItems is trimmed because ItemNumber is compared exactly, so surrounding
                     // spaces would prevent a match.
                     var peItems = unitGroupDetail.PEItems.Trim();
                     if (SelectedItemsKeep.Where(q=>q.ItemNumber==peItems).Count()==0)
                     {
                        // A group item that has no match in CombinationKeepList is skipped without
                        // a message.
                        var q= CombinationKeepList.FirstOrDefault(q => q.ItemNumber == peItems);
                        if (q!=null)
                        {
                            q.ProjectType = "分组";
                            SelectedItems.Add(q);
                            SelectedItemsKeep.Add(q);

                        }
                     }
                 }
                 foreach (PEItemCodeDTO SelectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes)
                 {
                     
                        if (SelectedItemsKeep.Where(q => q.ItemNumber == SelectedProjectCode.ItemNumber).Count()==0)
                        {
                            // A matching project code and a matching combination are both marked
                            // checked, so both pick lists show the item as selected.
                            var q = new ObservableCollection<PEItemCodeDTO>(ProjectCodeKeepList).Where(q =>
                                q.ItemNumber == SelectedProjectCode.ItemNumber).FirstOrDefault();
                            if (q!=null)
                            {
                                q.IsChecked = true;
                            }
                            var combination = CombinationKeepList.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber);
                            if (combination != null) combination.IsChecked = true;
                            AllMoney += SelectedProjectCode.UnitPrice;
                            SelectedProjectCode.ProjectType = "自选";
                            SelectedItems.Add(SelectedProjectCode);
                            SelectedItemsKeep.Add(SelectedProjectCode);
                        }
                 }
                 // After both loops, GetAllUnitGroupDetails is called with the same group number.
                 GetAllUnitGroupDetails(RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber);
                }
                else
                {
                    // Without a group, every item the record holds that is not already kept is
                    // added, tagged "自选" and summed into AllMoney, as in the loop above.
                    foreach (PEItemCodeDTO SelectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes)
                    {
                        if (SelectedItemsKeep.Where(q => q.ItemNumber == SelectedProjectCode.ItemNumber).Count() == 0)
                        {
                            var q = new ObservableCollection<PEItemCodeDTO>(ProjectCodeKeepList).Where(q =>
                                q.ItemNumber == SelectedProjectCode.ItemNumber).FirstOrDefault();
                            if (q != null)
                            {
                                q.IsChecked = true;
                            }
                            var combination = CombinationKeepList.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber);
                            if (combination != null) combination.IsChecked = true;
                            AllMoney += SelectedProjectCode.UnitPrice;
                            SelectedProjectCode.ProjectType = "自选";
                            SelectedItems.Add(SelectedProjectCode);
                            SelectedItemsKeep.Add(SelectedProjectCode);

                        }
                    }
                }
                // RiskFactors is split on commas and empty pieces are dropped, so "01,05," gives
                // the codes 01 and 05. A null RiskFactors leaves the list empty.
                var _listRiskFactor = new List<string>();
                if (patientRegisterDto.MedicalRegisterDto.RiskFactors != null)
                {
                    _listRiskFactor = patientRegisterDto.MedicalRegisterDto.RiskFactors.Split(",").Where(q=>q!="").ToList();
                }
                // The text is cleared and the tree is unchecked before the stored codes are
                // applied. A parent that has children is unchecked inside its child loop.
                RiskFactorsText = "";
                var _riskFactorsList = RiskFactorsList?.Children;
                foreach (var child in _riskFactorsList)
                {
                    if (child.Children != null)
                    {
                        foreach (var grandChild in child.Children)
                        {
                            child.IsChecked = false;
                            grandChild.IsChecked = false;
                        }
                    }
                    else
                    {
                        child.IsChecked = false;
                    }
                }

                // For each code, a matching top-level leaf is checked, or the parent and its first
                // child with that code are both checked. The name is added with a trailing comma,
                // so the text follows the order of the codes.
                foreach (var Factor in _listRiskFactor)
                {
                    _riskFactorsList = RiskFactorsList.Children;
                    if (_riskFactorsList != null)
                    {
                        foreach (var child in _riskFactorsList)
                        {
                            if (child.Children == null)
                            {
                                if (child.DictCode == Factor)
                                {
                                    child.IsChecked = true;
                                    RiskFactorsText = RiskFactorsText + child.Name+",";

                                }
                            }
                            else
                            {
                                if (child.Children.FirstOrDefault(q => q.DictCode == Factor) != null)
                                {
                                    child.IsChecked = true;
                                    child.Children.FirstOrDefault(q => q.DictCode == Factor).IsChecked = true;
                                    RiskFactorsText = RiskFactorsText + child.Children.FirstOrDefault(q => q.DictCode == Factor).Name + ",";

                                }
                            }

                        }
                    }
                }

                // If any code contains "999" anywhere in it, the other-name field is shown and
                // enabled; otherwise it is collapsed and disabled.
                if (_listRiskFactor.Where(q => q.Contains("999")).ToList().Count > 0)
                {
                    IsVisibilityOtherName = Visibility.Visible;
                    IsEnabledOtherName = true;
                }
                else
                {
                    IsVisibilityOtherName = Visibility.Collapsed;
                    IsEnabledOtherName = false;
                }

                // The trailing comma is removed, turning "A,B," into "A,B". An empty text is left
                // as it is.
                if (RiskFactorsText!="")
                {
                    RiskFactorsText = RiskFactorsText.Substring(0,RiskFactorsText.Length-1);
                }
            }
            else
            {
                // For a new record, the register date, exam date and Birthday are set to now, and
                // the whole risk factor tree is unchecked. SelectedItems and AllMoney keep their
                // previous values.
                RegisterInfoRecordDto = new RegisterInfoDTO();
                RegisterInfoRecordDto.MedicalRegisterDto.RegisterDate = DateTime.Now;
                RegisterInfoRecordDto.MedicalRegisterDto.PEDate = DateTime.Now;
                Birthday = DateTime.Now;
                RiskFactorsText = "";
                SexSelected = false;
                IsEnabled = true;
                IsHitTestVisible = false;
                foreach (var child in RiskFactorsList.Children)
                {
                    if (child.Children == null)
                    {
                        child.IsChecked = false;
                    }
                    else
                    {
                        child.IsChecked = false;
                        foreach (var grandChild in child.Children)
                        {
                            grandChild.IsChecked = false;
                        }
                    }
                }
            }
            // This check runs in both branches. If any selected item has Sign "1", a Windows Forms
            // message box is shown, and the button the user picks is not used.
            if (SelectedItems.FirstOrDefault(q => q.Sign == "1")!=null)
            {
                System.Windows.Forms.MessageBox.Show("选择的项目中有无效项目", "对话框标题", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);

            }
        }

        /// <summary>
        /// Wraps ReadIdCardAsync in a command; a new command is built on each read of the property.
        /// </summary>
        public RelayCommand ReadIdCardCmd => new Lazy<RelayCommand>(() => new RelayCommand(ReadIdCardAsync)).Value;
    }
}
