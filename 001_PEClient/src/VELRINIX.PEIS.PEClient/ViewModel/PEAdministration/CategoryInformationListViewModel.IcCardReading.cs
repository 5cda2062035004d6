/*
 * Reads a health insurance card, looks the holder up in the HIS patient service and builds a fresh
 * registration record from that data. Item, package and risk-factor selections are reset along the
 * way. The record is assigned to RegisterInfoRecordDto only at the end, so bound views see a
 * complete record. A command turns the checked risk-factor tree nodes into a display text and a
 * code list. A second command hands the chosen plan to ChoiceMedicalPlan.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Threading;
using DevExpress.Utils;
using DevExpress.Utils.Svg;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.Common;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ReadCard;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.Model.HIS;
using VELRINIX.PEIS.PEClient.View.PEAdministration;
using VELRINIX.Infrastructure.Common.NLog;
using Newtonsoft.Json;
using VELRINIX.PEIS.PEClient.ViewModel.Dict;
using DevExpress.Mvvm.Native;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class CategoryInformationListViewModel : ViewModelBase
    {
        #region 读卡
        /// <summary>
        /// 读卡操作
        /// </summary>
        private async void ReadICCard()
        {
            try
            {

                // The picture and appointment are cleared first, so they stay cleared even when a
                // later step returns early or throws.
                HeadPicture = null;
                MedicalAppointmentDto = null;
                string icCardNo = "";
                string areaOrCardType = ConfigurationManager.AppSettings["Card_AreaOrCardType"];
                string hospitalKey = ConfigurationManager.AppSettings["Card_HospitalKey"];
                // The reader type and key come from app settings, so a different card area needs
                // only a config change.
                ICardNumberReader cardReader = HealthCardReaderMgr.CreateCardReader(areaOrCardType, hospitalKey); //医保读卡
                icCardNo = cardReader.ReadCardNumber();

                string message = cardReader.Message;
                // The reader is closed before the message is checked, so a failed read still
                // releases it.
                cardReader.Close();

                // Any non-empty reader message counts as a failed read, whatever card number came
                // back.
                if (!string.IsNullOrEmpty(message))
                {
                    Application.Current.Dispatcher.Invoke(new Action(() => { NotificationExtensions.WarningNotificationWindow("提示", "读卡失败"); }));//医保有些地方玩只能界面线程操作
                    return;
                }
                IsAdd = true;
                IsVisibilityInformation = Visibility.Collapsed;
                var registerInfoRecord = new RegisterInfoDTO { MedicalArchiveDto = new MedicalArchiveDTO(), MedicalRegisterDto = new MedicalRegisterDTO(), MedicalSummaryDtos = new List<MedicalSummaryDTO>() };
                ChargeDetailedDtos = new List<ChargeDetailedDTO>();
                registerInfoRecord.MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>();
                // The HIS result is turned into a string and deserialized. A null result makes
                // ToString throw, which lands in the catch below and is only logged.
                var SickBasicInfoRecord = await _hISBasicDicClientServices.GetSickBasicInfoByIcCardNo(icCardNo);

                // The deserializer gives null for an empty or "null" payload, which is treated as
                // a card with no patient on record.
                SickBasicInfoDto = JsonConvert.DeserializeObject<SickBasicInfo>(SickBasicInfoRecord.ToString());
                if (SickBasicInfoDto == null)
                {
                    _logUtil.Info("未注册卡号:" + icCardNo);
                    Application.Current.Dispatcher.Invoke(new Action(() => { NotificationExtensions.WarningNotificationWindow("提示", "医保卡未注册"); }));//医保有些地方玩只能界面线程操作
                    return;
                }

                // The archive is filled from HIS data only when it has no archive code yet.
                if (string.IsNullOrEmpty(registerInfoRecord.MedicalArchiveDto.ArchiveCode))
                {
                    registerInfoRecord.MedicalArchiveDto = new MedicalArchiveDTO
                    {
                        CardNo = SickBasicInfoDto.IcCardId,
                        HISID = SickBasicInfoDto.SickId,
                        Name = SickBasicInfoDto.SickName,
                        Sex = SickBasicInfoDto.Sex.ToInt(),
                        IdCardNo = SickBasicInfoDto.IdCardNo,
                        CertificatesNo = SickBasicInfoDto.IdCardNo,
                        PinyinAbbreviation = SickBasicInfoDto.SpellCode,
                        ContactNumber = SickBasicInfoDto.FamilyPhone,
                        Birthday = SickBasicInfoDto.Birthdate
                    };
                }

                // Age is worked out from the HIS birth date, so the birthday shown and the
                // registered age come from one source.
                Birthday = SickBasicInfoDto.Birthdate;
                registerInfoRecord.MedicalRegisterDto.Age = AgeEntry.GetAge(SickBasicInfoDto.Birthdate);
                // The certificate-type mapping runs only for this one hospital login. A code not
                // listed below leaves CertificatesType unset.
                if (LoginUserInstanceModel.Hospital == "SAMPLEHOSP")
                {
                    if (SickBasicInfoDto.CertificatesType == "100" || SickBasicInfoDto.CertificatesType == "101" || SickBasicInfoDto.CertificatesType == "130")
                    {
                        registerInfoRecord.MedicalArchiveDto.CertificatesType = "01"; // 身份证
                    }
                    else if (SickBasicInfoDto.CertificatesType == "140" || SickBasicInfoDto.CertificatesType == "141" || SickBasicInfoDto.CertificatesType == "142")
                    {
                        registerInfoRecord.MedicalArchiveDto.CertificatesType = "03"; // 学生证
                    }
                    else if (SickBasicInfoDto.CertificatesType == "161")
                    {
                        registerInfoRecord.MedicalArchiveDto.CertificatesType = "06"; // 护照
                    }
                    else if (SickBasicInfoDto.CertificatesType == "162")
                    {
                        registerInfoRecord.MedicalArchiveDto.CertificatesType = "07"; // 回乡证
                    }
                    else if (SickBasicInfoDto.CertificatesType == "112")
                    {
                        registerInfoRecord.MedicalArchiveDto.CertificatesType = "04"; // 军官证
                    }
                }
                // Address and card number are written after the block above, so they are set even
                // when an archive code was already present.
                registerInfoRecord.MedicalArchiveDto.Address = SickBasicInfoDto.CommunicateAddress;
                registerInfoRecord.MedicalArchiveDto.CardNo = SickBasicInfoDto.IcCardId;

                SearchItemsList = "";
                SearchPackageList = "";
                SearchSelectedItemsList = "";
                registerInfoRecord.MedicalRegisterDto.PECode = _patientRegisterClientServices.GeneratePECode();
                // Reads the unit number from the record still on screen, before that record is
                // replaced at the end of this method.
                registerInfoRecord.MedicalRegisterDto.UnitNumber = RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber;
                registerInfoRecord.MedicalRegisterDto.RegisterDate = DateTime.Now;
                registerInfoRecord.MedicalRegisterDto.PEDate = DateTime.Now;
                SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                //套餐列表
                var medicalPlanTypeDtos = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtos);
                //取消所有已经选择的套餐
                var medicalPlanTypeDto = medicalPlanTypeDtos.FirstOrDefault(q => q.IsChecked);
                // Only the first checked plan is unchecked. The list is then put into a new
                // collection and assigned back, so the binding gets a change notice.
                if (medicalPlanTypeDto != null)
                {
                    medicalPlanTypeDto.IsChecked = false;
                }
                MedicalPlanDtos = medicalPlanTypeDtos;

                // Each list comes from its own service call. Only the shown list is narrowed to
                // entries with Sign "0", while the keep lists hold every entry.
                CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList.Where(q => q.Sign == "0").ToList());
                CombinationKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                ProjectCodeKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                IsHitTestVisible = true;
                SelectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();
                registerInfoRecord.MedicalArchiveDto.UnitNumber = "99999";
                // Any sex value other than exactly "男" sets SexSelected to false, including an
                // empty value.
                if (SickBasicInfoDto.Sex == "男")
                {
                    SexSelected = true;
                }
                else
                {
                    SexSelected = false;
                }

                //危害因素
                var codeDictTree = GetCodeDictTree(CodeDictList.Where(q => q.ParentId == 0).ToList());
                // Gives null when no root node with this name exists in the dictionary tree.
                RiskFactorsList = codeDictTree.Where(q => q.Name == "危害因素").FirstOrDefault();
                RiskFactorsText = "";
                registerInfoRecord.MedicalRegisterDto.RiskFactors = "";
                //禀赋程度
                IsEnabled = true;
                // Defaults the secrecy level to the first entry's code. With an empty list it is
                // left unset.
                if (SecrecyLevelList.Count > 0)
                {
                    registerInfoRecord.MedicalRegisterDto.SecrecyLevel = SecrecyLevelList[0].DictCode;
                }
                // Publishing the record last means an exception earlier keeps the previous record
                // on screen.
                RegisterInfoRecordDto = registerInfoRecord;
            }
            catch (Exception Err)
            {
                _logUtil.Error("读IC卡:" + Err.Message);
            }
        }


        #endregion

        /// <summary>
        /// 危害因素选择
        /// </summary>
        public RelayCommand SelectRiskFactorsCmd => _selectRiskFactorsCmd ?? (_selectRiskFactorsCmd = new RelayCommand(async () =>
        {
            // Both strings are rebuilt from scratch on each run, so unchecking a node removes it.
            RiskFactorsText = "";
            RegisterInfoRecordDto.MedicalRegisterDto.RiskFactors = "";
            var treeModels = new List<CodeDictTreeModel>();
            // A first-level node that has children adds only its checked children, and its own
            // check is ignored. A node without children adds itself when checked.
            foreach (var item in RiskFactorsList.Children)//第一级
            {
                if (item.Children != null)//是否有第二级
                {
                    treeModels.AddRange(item.Children.Where(q => q.IsChecked).ToList());
                }
                else
                {
                    if (item.IsChecked)
                    {
                        treeModels.Add(item);
                    }
                }
            }
            // Builds parallel lists, names for display and dict codes for storage. For example,
            // checked nodes A (code 01) and B (code 02) give "A," and "01,".
            if (treeModels.Count > 0)
            {
                foreach (CodeDictTreeModel codeDictTreeModel in treeModels)
                {
                    RiskFactorsText += codeDictTreeModel.Name + ",";
                    RegisterInfoRecordDto.MedicalRegisterDto.RiskFactors +=
                        codeDictTreeModel.DictCode + ",";
                }
            }
            // Text is non-empty only when at least one node was collected. Dropping the last
            // character removes the trailing comma, so the example gives "A,B" and "01,02".
            if (RiskFactorsText != "")
            {
                RiskFactorsText = RiskFactorsText.Substring(0,
                    RiskFactorsText.Length - 1);
                RegisterInfoRecordDto.MedicalRegisterDto.RiskFactors = RegisterInfoRecordDto.MedicalRegisterDto.RiskFactors
                    .Substring(0, RegisterInfoRecordDto.MedicalRegisterDto.RiskFactors.Length - 1);
            }

            // Any collected code containing "999" shows and enables the other-name input.
            // Otherwise that input is hidden and disabled.
            if (treeModels.Where(q => q.DictCode.Contains("999")).ToList().Count > 0)
            {
                IsVisibilityOtherName = Visibility.Visible;
                IsEnabledOtherName = true;
            }
            else
            {
                IsVisibilityOtherName = Visibility.Collapsed;
                IsEnabledOtherName = false;
            }
        }));

        #region 选择套餐

        /// <summary>
        /// 选择套餐
        /// </summary>
        public RelayCommand<MedicalPlanTypeDTO> ChoiceMedicalPlanCmd => _choiceMedicalPlanCmd ?? (_choiceMedicalPlanCmd = new RelayCommand<MedicalPlanTypeDTO>(async medicalPlanTypeDto =>
        {
            // The command adds nothing of its own. All plan handling happens in ChoiceMedicalPlan,
            // with the plan bound as the command parameter.
            ChoiceMedicalPlan(medicalPlanTypeDto);
        }));
        #endregion

    }
}
