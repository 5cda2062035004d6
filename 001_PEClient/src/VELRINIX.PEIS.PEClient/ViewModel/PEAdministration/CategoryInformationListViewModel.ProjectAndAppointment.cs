/*
 * Drives item selection, appointment-based registration setup and searches in the category
 * information list view model. Each command is created on first read of its property and then
 * reused. The two selection commands keep CombinationList, CombinationKeepList and SelectedItems
 * in step. When a chosen item has Combination "2", its member projects from CombinationDetails are
 * ticked and passed one at a time to ChoiceProjectCode, and the group entry itself is then
 * unticked. The registration command rebuilds the whole form from an appointment and then applies
 * the appointment's package through ChoiceMedicalPlan. It relies on MedicalPlanDtos and
 * CodeDictList already being loaded.
 */
using DevExpress.Xpf.WindowsUI;
using DevExpress.Xpf.WindowsUI.Base;
using DevExpress.XtraPrinting;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.Common;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using VELRINIX.PEIS.PEClient.Model;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using VELRINIX.PEIS.ClientInfrastructure;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.DTO.BookingSystem;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.View;
using System.Windows.Forms;
using Button = System.Windows.Controls.Button;
using ContextMenu = DevExpress.Xpf.Bars.ContextMenu;
using DialogResult = System.Windows.Forms.DialogResult;
using FocusManager = System.Windows.Input.FocusManager;
using Image = System.Windows.Controls.Image;
using ListBox = System.Windows.Controls.ListBox;
using MessageBox = System.Windows.MessageBox;
using Application = System.Windows.Application;
using Clipboard = System.Windows.Clipboard;
using UserControl=System.Windows.Controls.UserControl;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class CategoryInformationListViewModel : ViewModelBase
    {
        /// <summary>
        /// 提示是否无效
        /// </summary>
        public RelayCommand<PEItemCodeDTO> ChoiceProjectCodeCmd
        {
            // Unlike the double-click command, this one never toggles IsChecked itself. It acts on
            // whatever state the item already holds, so a ticked item is handled as newly
            // selected.
            get
            {
                // The command is built once and cached in _choiceProjectCodeCmd, so every binding
                // shares the same instance.
                return _choiceProjectCodeCmd ??
                       (_choiceProjectCodeCmd =
                           new RelayCommand<PEItemCodeDTO>(async peProjectCodeDto =>
                           {
                               // An item with Sign "1" is one the prompt reports as no longer
                               // valid. The user is asked only when such an item has just been
                               // ticked.
                               if(peProjectCodeDto.Sign=="1" && peProjectCodeDto.IsChecked==true)
                               {
                                   if (System.Windows.Forms.MessageBox.Show("选择的" + peProjectCodeDto.EntryName + "已经无效，是否继续使用？", "对话框标题", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                                   {
                                       // Cancel undoes the tick on both the argument and its
                                       // CombinationList entry, matched by trimmed ItemNumber, and
                                       // stops before ChoiceProjectCode runs.
                                       peProjectCodeDto.IsChecked = false;
                                       // The copy holds references to the same item objects as the
                                       // old list, so the IsChecked change is visible through both
                                       // before the copy is assigned back to CombinationList.
                                       var List = new ObservableCollection<PEItemCodeDTO>(this.CombinationList);
                                       List.FirstOrDefault(q => q.ItemNumber.Trim() == peProjectCodeDto.ItemNumber.Trim()).IsChecked = false;
                                       this.CombinationList = List;
                                       return;
                                   }
                               }
                               // A Combination "2" item is never selected directly. Its member
                               // projects are selected in its place.
                               if (peProjectCodeDto.Combination == "2")
                               {
                                   // The group is unticked in CombinationKeepList first, so only
                                   // its members remain marked there.
                                   this.CombinationKeepList.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber).IsChecked = false;
                                   // Member rows are those in CombinationDetails whose
                                   // CombinationNumber equals the group's ItemNumber. For a group
                                   // "G1" with details for projects "P1" and "P2", both projects
                                   // are visited.
                                   foreach (var combinationDetail in this.CombinationDetails.Where(q => q.CombinationNumber == peProjectCodeDto.ItemNumber))
                                   {
                                       // Members already present in SelectedItems are skipped, so
                                       // a project shared with an earlier choice is not added
                                       // twice.
                                       if (this.SelectedItems.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber) == null)
                                       {
                                           var List = new ObservableCollection<PEItemCodeDTO>(this.CombinationList);
                                           // The visible entry is ticked only if the member
                                           // appears in CombinationList, which may hold fewer
                                           // items than CombinationKeepList.
                                           var CombinationKeepDto = List.FirstOrDefault(q => q.ItemNumber.Trim() == combinationDetail.ProjectNumber.Trim());
                                           if(CombinationKeepDto!=null)
                                           {
                                               CombinationKeepDto.IsChecked = true;
                                           }                                          
                                           this.CombinationList = List;
                                           // The member is always taken from CombinationKeepList.
                                           // That list is loaded without the Sign filter, so
                                           // members hidden from CombinationList can still be
                                           // selected.
                                           var CombinationKeepDtos = this.CombinationKeepList.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                                           CombinationKeepDtos.IsChecked = true;
                                           ChoiceProjectCode(CombinationKeepDtos);
                                       }
                                   }
                                   // After the members are handled, the group's own entry in
                                   // CombinationList is unticked, leaving only the members shown
                                   // as chosen.
                                   var LIst = new ObservableCollection<PEItemCodeDTO>(this.CombinationList);
                                   LIst.FirstOrDefault(q => q.ItemNumber.Trim() == peProjectCodeDto.ItemNumber.Trim()).IsChecked = false;
                                   CombinationList = LIst;
                               }
                               else
                               {
                                   // A plain item goes straight to ChoiceProjectCode with the
                                   // IsChecked state it already holds.
                                   ChoiceProjectCode(peProjectCodeDto);
                               }
                           }, false));
            }
        }

        /// <summary>
        /// 预约登记
        /// </summary>
        public RelayCommand<MedicalAppointmentDTO> ReservationRegistrationCmd
        {
            get
            {
                return _reservationRegistrationCmd ??
                       (_reservationRegistrationCmd =
                           new RelayCommand<MedicalAppointmentDTO>(async medicalAppointmentDto =>
                           {
                               // A null appointment leaves the form unchanged.
                               if (medicalAppointmentDto == null)
                               {
                                   return;
                               }
                               MedicalAppointmentDto = medicalAppointmentDto;
                               // Every search box is cleared, and the item lists are reloaded from
                               // _medicalPlanClientServices.
                               IsAdd = true;
                               SearchItemsList = "";//清空搜索内容
                               SearchPackageList = "";
                               SearchSelectedItemsList = "";
                               CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                               // The visible list keeps only Sign "0" items. Items with other
                               // signs, such as the "1" items that trigger the validity prompt,
                               // stay out of it.
                               CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList.Where(q => q.Sign == "0").ToList());
                               // The keep list is loaded separately and unfiltered. The selection
                               // commands look up group members here.
                               CombinationKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                               SelectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();
                               RegisterInfoDTO registerInfoDto = new RegisterInfoDTO();
                               registerInfoDto.MedicalArchiveDto = new MedicalArchiveDTO();
                               registerInfoDto.MedicalRegisterDto = new MedicalRegisterDTO();
                               registerInfoDto.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
                               registerInfoDto.MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>();
                               // ChargeDetailedDtos is reset alongside the new RegisterInfoDTO, so
                               // no charge lines carry over from a previous registration.
                               ChargeDetailedDtos = new List<ChargeDetailedDTO>();
                               // A new PE code is requested from _patientRegisterClientServices
                               // for every registration started this way.
                               registerInfoDto.MedicalRegisterDto.PECode =  _patientRegisterClientServices.GeneratePECode();
                               registerInfoDto.MedicalRegisterDto.RegisterDate = DateTime.Now;
                               registerInfoDto.MedicalArchiveDto.Name = medicalAppointmentDto.Name;
                               registerInfoDto.MedicalRegisterDto.PEDate = DateTime.Now;
                               // Certificate type "01" and unit number "99999" are fixed defaults
                               // for appointment registrations. The ID card number from the
                               // appointment fills CertificatesNo.
                               registerInfoDto.MedicalArchiveDto.CertificatesType = "01";
                               registerInfoDto.MedicalRegisterDto.UnitNumber = "99999";
                               registerInfoDto.MedicalArchiveDto.ContactNumber= medicalAppointmentDto.ContactNumber;
                               registerInfoDto.MedicalArchiveDto.CertificatesNo = medicalAppointmentDto.IdCardNo;
                               registerInfoDto.MedicalArchiveDto.Sex = medicalAppointmentDto.Sex;
                               // SexSelected is true only for Sex 1. Every other value, including
                               // 0, sets it to false.
                               if(medicalAppointmentDto.Sex == 1)
                               {
                                   this.SexSelected = true;
                               }
                               else
                               {
                                   this.SexSelected = false;
                               }
                               // Age is computed from the appointment's Birthday by
                               // AgeEntry.GetAge. The same birthday is also copied to the Birthday
                               // property below.
                               registerInfoDto.MedicalRegisterDto.Age = AgeEntry.GetAge(medicalAppointmentDto.Birthday);
                               registerInfoDto.MedicalPlanTypeDto = null;
                               registerInfoDto.SelectedProjectCodes = new List<PEItemCodeDTO>();
                               registerInfoDto.MedicalPlanProjectCodeDtos = new List<PEItemCodeDTO>();
                               registerInfoDto.MedicalRegisterDto.GroupNumber = null;
                               this.RegisterInfoRecordDto = registerInfoDto;
                               Birthday = medicalAppointmentDto.Birthday;
                               // The code dictionary is built into a tree from its root entries
                               // (ParentId 0). The root named "危害因素" becomes RiskFactorsList, or
                               // null if no root has that name.
                               var RiskFactors = GetCodeDictTree(CodeDictList.Where(q => q.ParentId == 0L).ToList());
                               RiskFactorsList = RiskFactors.Where(q => q.Name == "危害因素").FirstOrDefault();
                               RiskFactorsText = "";
                               // Plan types are re-sorted by DisplayOrder into a new collection
                               // that replaces MedicalPlanDtos below.
                               var planTypeDtos = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtos.OrderBy(q => q.DisplayOrder).ToList());
                               // SelectedItems is emptied here, so ChoiceMedicalPlan later runs
                               // against an empty selection.
                               SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                               RegisterInfoRecordDto.MedicalRegisterDto.RiskFactors = "";
                               HeadPicture = null;
                               // Only the first ticked plan type is unticked. This happens before
                               // the appointment's package is ticked further down.
                               var selectedPlanTypeDtos = planTypeDtos.FirstOrDefault(q => q.IsChecked);
                               if (selectedPlanTypeDtos != null)
                               {
                                   selectedPlanTypeDtos.IsChecked = false;
                               }
                               this.MedicalPlanDtos = planTypeDtos;
                               // ProjectCodeKeepList is reloaded from the service, like
                               // CombinationKeepList, without the Sign filter.
                               ProjectCodeKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                               //复选套餐单位
                               var selectedPlanTypeDto = MedicalPlanDtos.FirstOrDefault(q => q.MedicalPlanCode == medicalAppointmentDto.PackageNumber);
                               // The appointment's PackageNumber is matched against
                               // MedicalPlanCode in the re-sorted list. When no plan matches, the
                               // registration starts with no package and no items.
                               if (selectedPlanTypeDto != null)
                               {
                                   selectedPlanTypeDto.IsChecked = true;
                                   ChoiceMedicalPlan(selectedPlanTypeDto);
                               }
                           }, false));
            }
        }
        
        /// <summary>
        /// Double-click counterpart of ChoiceProjectCodeCmd. It toggles the item's tick itself
        /// before running the same group expansion.
        /// </summary>
        public RelayCommand<PEItemCodeDTO> ChoiceProjectCodeMouseDouble
        {
            get
            {
                return _choiceProjectCodeMouseDouble ??
                       (_choiceProjectCodeMouseDouble =
                           new RelayCommand<PEItemCodeDTO>(async peProjectCodeDto =>
                           {
                               // Unlike ChoiceProjectCodeCmd, a null item is ignored here.
                               if (peProjectCodeDto == null)
                               {
                                   return;
                               }
                               // The prompt appears when a Sign "1" item is about to be ticked,
                               // which is while it is still unticked. Cancel returns before
                               // anything changes.
                               if(peProjectCodeDto.Sign == "1" && peProjectCodeDto.IsChecked == false)
                               {
                                   if (System.Windows.Forms.MessageBox.Show("选择的" + peProjectCodeDto.EntryName + "已经无效，是否继续使用？", "对话框标题", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                                   {
                                       return;
                                   }
                               }
                               // The tick is flipped on both the argument and its CombinationList
                               // entry, matched by trimmed ItemNumber. The copy-and-reassign
                               // pattern replaces the list instance each time.
                               if (peProjectCodeDto.IsChecked == true)
                               {
                                   peProjectCodeDto.IsChecked = false;
                                   var List = new ObservableCollection<PEItemCodeDTO>(this.CombinationList);
                                   List.FirstOrDefault(q => q.ItemNumber.Trim() == peProjectCodeDto.ItemNumber.Trim()).IsChecked = false;
                                   this.CombinationList = List;
                               }
                               else
                               {
                                   peProjectCodeDto.IsChecked = true;
                                   var List = new ObservableCollection<PEItemCodeDTO>(this.CombinationList);
                                   List.FirstOrDefault(q => q.ItemNumber.Trim() == peProjectCodeDto.ItemNumber.Trim()).IsChecked = true;
                                   this.CombinationList = List;
                               }
                               // Same expansion as ChoiceProjectCodeCmd. A Combination "2" item is
                               // replaced by its members not yet in SelectedItems and then
                               // unticked, even when the double-click had just ticked it.
                               if(peProjectCodeDto.Combination == "2")
                               {
                                   this.CombinationKeepList.FirstOrDefault(q => q.ItemNumber == peProjectCodeDto.ItemNumber).IsChecked = false;
                                   foreach (var combinationDetail in this.CombinationDetails.Where(q => q.CombinationNumber == peProjectCodeDto.ItemNumber))
                                   {
                                       if (this.SelectedItems.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber) == null)
                                       {
                                           var List = new ObservableCollection<PEItemCodeDTO>(this.CombinationList);
                                           var CombinationKeepDto = List.FirstOrDefault(q => q.ItemNumber.Trim() == combinationDetail.ProjectNumber.Trim());
                                           if (CombinationKeepDto != null)
                                           {
                                               CombinationKeepDto.IsChecked = true;
                                           }
                                           this.CombinationList = List;
                                           var CombinationKeepDtos = this.CombinationKeepList.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                                           CombinationKeepDtos.IsChecked = true;
                                           ChoiceProjectCode(CombinationKeepDtos);
                                       }
                                   }
                                   var LIst = new ObservableCollection<PEItemCodeDTO>(this.CombinationList);
                                   LIst.FirstOrDefault(q => q.ItemNumber.Trim() == peProjectCodeDto.ItemNumber.Trim()).IsChecked = false;
                                   CombinationList = LIst;
                               }
                               else
                               {
                                   ChoiceProjectCode(peProjectCodeDto);
                               }
                           }, false));
            }
        }

        public RelayCommand SearchMedicalAppointmentCmd
        {
            get
            {
                return _searchMedicalAppointmentCmd ??
                       (_searchMedicalAppointmentCmd =
                           new RelayCommand(async () =>
                           {
                               // The awaited call is kept in GetMedicalAppointmentInfo, so other
                               // code can reload the appointment list without going through the
                               // command.
                               await GetMedicalAppointmentInfo();
                           }, false));
            }
        }

        public async Task GetMedicalAppointmentInfo()
        {
            // MedicalAppointmentSearchDto is passed to the service as is. No filtering happens on
            // the client.
            var medicalAppointmentDtos = await _medicalAppointmentClientServices.GetMedicalAppointmentList(this.MedicalAppointmentSearchDto);
            // The result always replaces MedicalAppointmentList with a new collection.
            MedicalAppointmentList = new ObservableCollection<MedicalAppointmentDTO>(medicalAppointmentDtos);
        }

        /// <summary>
        /// 按照体检号查询
        /// </summary>
        public RelayCommand SearchCmd
        {
            get
            {
                return _searchCmd ??
                       (_searchCmd = new RelayCommand(async () =>
                       {
                           // GetAllRegisterInfo fills RegisterInfoSearchList first. The name and
                           // PE code filters below then narrow that list on the client.
                           await GetAllRegisterInfo();
                           // The filters combine as AND: with both fields set, an entry must match
                           // both.
                           if (RegisterInfoSearchDto.MedicalArchiveDto.Name != null && RegisterInfoSearchDto.MedicalArchiveDto.Name != "")
                           {
                               // Entries with a null Name are removed first, so the following
                               // Contains call is never made on null. A search for "Li" keeps
                               // "Wang Li" and drops both "Zhang" and an unnamed entry. Matching
                               // is an ordinal, case-sensitive substring test.
                               RegisterInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>(RegisterInfoSearchList.Where(q => q.Name != null));
                               RegisterInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>(RegisterInfoSearchList.Where(q => q.Name.Contains(RegisterInfoSearchDto.MedicalArchiveDto.Name)));
                           }
                           if (RegisterInfoSearchDto.MedicalRegisterDto.PECode != null && RegisterInfoSearchDto.MedicalRegisterDto.PECode != "")
                           {
                               // The PE code filter follows the same pattern. Null codes are
                               // dropped first, then partial matches are kept, so "0012" keeps any
                               // code containing "0012".
                               RegisterInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>(RegisterInfoSearchList.Where(q => q.PECode != null));
                               RegisterInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>(RegisterInfoSearchList.Where(q => q.PECode.Contains(RegisterInfoSearchDto.MedicalRegisterDto.PECode)));
                           }
                       }, false));
            }
        }
    }
}
