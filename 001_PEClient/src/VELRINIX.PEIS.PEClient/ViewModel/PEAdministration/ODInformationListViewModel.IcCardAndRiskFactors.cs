/*
 * Handles part of the registration screen: the commands for picking risk factors, work type and a
 * health plan, and the reading of a health IC card to start a new registration. Each command is
 * built on its first use and kept in a backing field, so the same instance is returned each time.
 * ReadICCard reads a card number, looks up the patient in HIS, resets the screen's lists and
 * selections, and fills a new RegisterInfoDTO that is assigned to RegisterInfoRecordDto at the
 * end. SelectRiskFactors turns the checked entries of RiskFactorsKeep into the display text and
 * the record's RiskFactors code string.
 */
using VELRINIX.Infrastructure.Common.Common;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.View.PEAdministration;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Windows;
using AutoMapper;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS;
using VELRINIX.PEIS.PEClient.Extensions;
using System.Net.Http;
using VELRINIX.PEIS.PEClient.Model.HIS;
using System.Windows.Controls;
using VELRINIX.PEIS.ClientInfrastructure.ReadCard;
using Newtonsoft.Json;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class ODInformationListViewModel : ViewModelBase
    {
        /// <summary>
        /// The lambda is marked async but awaits nothing, so SelectRiskFactors runs at once on the
        /// invoking thread after the text is cleared.
        /// </summary>
        public RelayCommand SelectRiskFactorsCmd
        {
            get
            {
                return _selectRiskFactorsCmd 
                    ?? (_selectRiskFactorsCmd = new RelayCommand(async () =>
                                    {
                                        RiskFactorsText = "";
                                        SelectRiskFactors();
                                    }));
            }
        }

        /// <summary>
        /// 作业类型选择
        /// </summary>
        public RelayCommand<PECodeDictDTO> SelectedWorkTypeCmd
        {
            get
            {
                return _selectedWorkTypeCmd
                    ?? (_selectedWorkTypeCmd = new RelayCommand<PECodeDictDTO>(async (peCodeDictDto) =>
                    {
                        // A null selection changes nothing.
                        if (peCodeDictDto == null) return;
                        // A name containing "其他" only shows the free-text field and leaves
                        // WorkType as it was; any other choice writes its DictCode and clears
                        // WorkTypeOtherName.
                        if (peCodeDictDto.DictName.Contains("其他"))
                        {
                            IsVisibilityWorkTypeOtherName = Visibility.Visible;
                        }
                        else
                        {
                            // The edit is made on the result of MapTo, and that result is then
                            // assigned back through the RegisterInfoRecordDto setter.
                            var temp = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                            temp.WorkTypeOtherName = null;
                            temp.MedicalRegisterDto.WorkType = peCodeDictDto.DictCode;
                            RegisterInfoRecordDto = temp;
                            IsVisibilityWorkTypeOtherName = Visibility.Collapsed;
                        }
                    }));
            }
        }

        /// <summary>
        /// Passes the chosen plan, which may be null, straight to ChoiceMedicalPlan.
        /// </summary>
        public RelayCommand<MedicalPlanTypeDTO> ChoiceMedicalPlanCmd
        {
            get
            {
                return _choiceMedicalPlanCmd
                    ?? (_choiceMedicalPlanCmd = new RelayCommand<MedicalPlanTypeDTO>(async (medicalPlanTypeDto) =>
                    {
                        ChoiceMedicalPlan(medicalPlanTypeDto);
                    }));
            }
        }
        /// <summary>
        /// 读取卡信息，初始化基础信息
        /// </summary>
        private async void ReadICCard()
        {
            try
            {
                // Both card settings come from app settings, and the reader is closed before its
                // Message is checked, so it is closed whether the read succeeded or not.
                string icCardNo = "";
                string area = ConfigurationManager.AppSettings["Card_AreaOrCardType"];
                string HospitalKey = ConfigurationManager.AppSettings["Card_HospitalKey"];
                ICardNumberReader cardReader = HealthCardReaderMgr.CreateCardReader(area, HospitalKey);
                icCardNo = cardReader.ReadCardNumber();
                string msg = cardReader.Message;
                cardReader.Close();
                // Any non-empty Message counts as a failed read. The method then stops before any
                // screen state is touched.
                if (!string.IsNullOrEmpty(msg))
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        NotificationExtensions.WarningNotificationWindow("提示", "读卡失败");
                    });
                    return;
                }
                // These resets run before the HIS lookup. If the card then turns out to be
                // unregistered, the screen is already reset but RegisterInfoRecordDto is not
                // replaced.
                IsAdd = true;  //控制是否是新增
                IsVisibility = Visibility.Visible;
                PackageWidth = "0";
                IsVisibilityInformation = Visibility.Collapsed;
                IsOccupationalDiseases = false;
                SearchItemsList = "";
                SearchPackageList = "";
                SearchSelectedItemsList = "";
                var registerInfoRecord = new RegisterInfoDTO();
                registerInfoRecord.MedicalArchiveDto = new MedicalArchiveDTO();
                registerInfoRecord.MedicalRegisterDto = new MedicalRegisterDTO();
                registerInfoRecord.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
                this.ChargeDetailedDtos = new List<ChargeDetailedDTO>();
                registerInfoRecord.MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>();

                // The service result is turned into a string and deserialized into SickBasicInfo.
                // A null result is treated as a card with no HIS registration.
                var SickBasicInfoDTO = JsonConvert.DeserializeObject<SickBasicInfo>((await _hISBasicDicClientServices.GetSickBasicInfoByIcCardNo(icCardNo)).ToString());
                if (SickBasicInfoDTO == null)
                {
                    log.Info("未注册卡号:" + icCardNo);
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        NotificationExtensions.WarningNotificationWindow("提示", "医保卡未注册");
                    });
                    return;
                }

                // The archive is only filled from HIS when its ArchiveCode is empty.
                if (string.IsNullOrEmpty(registerInfoRecord.MedicalArchiveDto.ArchiveCode))
                {
                    registerInfoRecord.MedicalArchiveDto = new MedicalArchiveDTO
                    {
                        CardNo = SickBasicInfoDTO.IcCardId,
                        HISID = SickBasicInfoDTO.SickId,
                        Name = SickBasicInfoDTO.SickName,
                        Sex = SickBasicInfoDTO.Sex.ToInt(),
                        IdCardNo = SickBasicInfoDTO.IdCardNo,
                        CertificatesNo = SickBasicInfoDTO.IdCardNo,
                        PinyinAbbreviation = SickBasicInfoDTO.SpellCode,  //拼音简码
                        ContactNumber = SickBasicInfoDTO.FamilyPhone,
                    };
                }

                // Only for the hospital "BRIVOTIA" is the communication address copied into the
                // archive.
                if (LoginUserInstanceModel.Hospital == "BRIVOTIA")
                {
                    registerInfoRecord.MedicalArchiveDto.Address = SickBasicInfoDTO.CommunicateAddress;
                }

                // CardNo is set again here so it holds the HIS card id whether or not the archive
                // was rebuilt above.
                registerInfoRecord.MedicalArchiveDto.CardNo = SickBasicInfoDTO.IcCardId;

                //根据身份证号算出年龄
                string idCardNo = SickBasicInfoDTO.IdCardNo ?? "";
                // A 15-character id gets "19" added in front of its six characters from index 6.
                // Ids of 14 or more characters take eight characters from index 6. For example, a
                // date part of "19850312" becomes "1985/03/12" before the age is worked out.
                // Shorter ids leave Age unset.
                string dd = idCardNo.Length == 15 ? "19" + idCardNo.Substring(6, 6) : idCardNo.Length >= 14 ? idCardNo.Substring(6, 8) : null;
                if (dd != null)
                {
                    string yy1 = dd.Substring(0, 4);
                    string mm1 = dd.Substring(4, 2);
                    string dd1 = dd.Substring(6, 2);
                    registerInfoRecord.MedicalRegisterDto.Age = AgeEntry.GetAge((yy1 + "/" + mm1 + "/" + dd1).ToDateTime());
                }

                // Each card read gets a new PE code from the register service, and both dates are
                // set to the current time.
                registerInfoRecord.MedicalRegisterDto.PECode = _patientRegisterClientServices.GeneratePECode();
                registerInfoRecord.MedicalRegisterDto.RegisterDate = DateTime.Now;
                registerInfoRecord.MedicalRegisterDto.PEDate = DateTime.Now;
                //清空项目开始
                SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                //清空项目结束
                var dtos = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtos);
                //清空健康方案的选择状态
                var firstOrDefault = dtos.FirstOrDefault(q => q.IsChecked);
                if (firstOrDefault != null) { firstOrDefault.IsChecked = false; }
                MedicalPlanDtos = dtos;

                // CombinationList keeps only entries whose Sign is "0". ProjectCodeKeepList comes
                // from a second, unfiltered call to the same service.
                CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList.Where(q => q.Sign == "0").ToList());
                ProjectCodeKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                IsHitTestVisible = true;
                SelectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();


                // Every card registration gets these fixed certificate type and unit number
                // values.
                registerInfoRecord.MedicalArchiveDto.CertificatesType = "01";
                registerInfoRecord.MedicalArchiveDto.UnitNumber = "99999";

                // Only the exact HIS value "男" sets SexSelected to true. Any other value,
                // including null, sets it to false.
                if (SickBasicInfoDTO.Sex == "男")
                {
                    SexSelected = true;
                }
                else
                {
                    SexSelected = false;
                }

                //危害因素任意选择代码修改
                var codedictlist = GetCodeDictTree(CodeDictList.Where(q => q.ParentId == 0).ToList());
                RiskFactorsList = codedictlist.Where(q => q.Name == "危害因素").FirstOrDefault();
                RiskFactorsText = "";
                registerInfoRecord.MedicalRegisterDto.RiskFactors = "";
                IsEnabled = true;

                // The record is assigned only after every field is filled, and Birthday is taken
                // as HIS gives it.
                RegisterInfoRecordDto = registerInfoRecord;
                Birthday = SickBasicInfoDTO.Birthdate;
                PEType = false;
            }
            catch (Exception ex)
            {
                // Because the method is async void, no caller can observe its exceptions. Failures
                // are only logged, by message, and the user gets no notice.
                log.Error("读IC卡:" + ex.Message);

            }
        }

        private void SelectRiskFactors()
        {
            // The code string and the text are rebuilt from scratch on each call, following the
            // order of RiskFactorsKeep.
            RegisterInfoRecordDto.MedicalRegisterDto.RiskFactors = "";
            List<CodeDictTreeModel> listwh = new List<CodeDictTreeModel>();
            listwh.AddRange(RiskFactorsKeep.Where(q => q.IsChecked).ToList());

            RiskFactorsText = "";
            if (listwh.Count > 0)
            {
                foreach (CodeDictTreeModel item in listwh)
                {
                    // Names and codes each get a trailing comma. For example, checked entries A
                    // (code 01) and B (code 02) give "A,B," and "01,02,".
                    RiskFactorsText += item.Name + ",";
                    //树形節點寫法
                    RegisterInfoRecordDto.MedicalRegisterDto.RiskFactors += item.DictCode + ",";
                }
            }

            // The last comma is cut from both strings only when the text is non-empty. This turns
            // the example into "A,B" and "01,02".
            if (RiskFactorsText != "")
            {
                RiskFactorsText = RiskFactorsText.Substring(0, RiskFactorsText.Length - 1);
                RegisterInfoRecordDto.MedicalRegisterDto.RiskFactors
                    = RegisterInfoRecordDto.MedicalRegisterDto.RiskFactors.Substring(0,
                    RegisterInfoRecordDto.MedicalRegisterDto.RiskFactors.Length - 1);
            }

            // Any checked code containing "999" anywhere, not only as the whole code, shows and
            // enables the other-name field. Otherwise that field is hidden and disabled.
            var temp = listwh.Where(q => q.DictCode.Contains("999")).ToList();
            if (temp.Count > 0)
            {
                IsVisibilityOtherName = Visibility.Visible;
                IsEnabledOtherName = true;
            }
            else
            {
                IsVisibilityOtherName = Visibility.Collapsed;
                IsEnabledOtherName = false;
            }
        }
    }
}
