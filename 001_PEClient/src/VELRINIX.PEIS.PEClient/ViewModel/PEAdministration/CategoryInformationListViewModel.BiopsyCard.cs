/*
 * Turns a health card string typed or scanned into a text box into a new registration record for
 * the view model, and starts an external updater process for the current record. On Enter, an
 * input of exactly 28 characters is wrapped in a JSON request, sent through EcTrans, and the reply
 * is parsed. Any other length goes through the e-health card helper instead. Both routes build a
 * new RegisterInfoDTO with a generated PE code, identity fields, birthday, age and sex, then
 * replace RegisterInfoRecordDto and set SexSelected. AppConfigModule reads that record's PE code
 * and the logged-in user, and keeps the process field across calls so it never starts a second
 * instance while one is running.
 */
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common;
using VELRINIX.Infrastructure.Common.Common;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.Infrastructure.Common.Helper;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.View.PEAdministration;
using NLog.Fluent;
using System;
using System.Diagnostics;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class CategoryInformationListViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Created on the first access of BiopsyCardCommand and reused after that.
        /// </summary>
        private RelayCommand<KeyEventArgs> _biopsyCardCommand;

        /// <summary>
        /// 电子健康卡号输入框按键：按下Enter键解码卡号，填入新的登记信息
        /// </summary>
        public RelayCommand<KeyEventArgs> BiopsyCardCommand => _biopsyCardCommand ?? (_biopsyCardCommand = new RelayCommand<KeyEventArgs>(BiopsyCardTextChanged));

        /// <summary>
        /// Runs on key presses, and every key other than Enter is ignored. Any exception on either
        /// route ends in the warning from the catch block, including a sender that is not a
        /// TextBox, a short ID number or a failure in the helper.
        /// </summary>
        private async void BiopsyCardTextChanged(KeyEventArgs keyEventArgs)
        {
            try
            {
                if (keyEventArgs.Key == Key.Enter)
                {
                    var biopsyCard = (keyEventArgs.OriginalSource as System.Windows.Controls.TextBox).Text;

                    // The length picks the decoding route: exactly 28 characters go to EcTrans,
                    // and every other length, including an empty string, goes to
                    // EHealthCardConvert.
                    if (biopsyCard.Length == 28)
                    {
                        // The request puts the card string under idcode and fixed organisation,
                        // operator and office fields under data, and is then serialised with
                        // Json.NET.
                        indata indata = new indata
                        {
                            idcode = biopsyCard,
                        };
                        indata_data data = new indata_data();
                        data.orgId = "YOUR_ORG_ID";
                        data.operatorId = "A0002";
                        data.operatorName = "张三";
                        data.businessType = "110";
                        data.districtNo = "350200";
                        data.officeId = "NK01";
                        data.officeName = "内科";
                        indata.data = data;
                        string json = Newtonsoft.Json.JsonConvert.SerializeObject(indata);

                        //调用电子健康卡动态链接库进行解码
                        StringBuilder outData = new StringBuilder(2048);
                        // EcTrans fills outData, a buffer with a capacity of 2048. Only a result
                        // of 0 counts as success and has its contents parsed as JSON.
                        var result = EcTrans(json, outData);
                        if (result == 0)
                        {
                            VELRINIX.PEIS.PEClient.Model.outData outmodel = VELRINIX.Infrastructure.Common.Helper.JsonHelper.ParseFormByJson<VELRINIX.PEIS.PEClient.Model.outData>(outData.ToString());
                            // If the parse returns null or flag is anything other than "1",
                            // nothing happens: no record is built and no notification is shown.
                            if (outmodel != null)
                            {
                                if (outmodel.flag == "1")
                                {
                                    RegisterInfoDTO registerInfo = new RegisterInfoDTO();
                                    registerInfo.MedicalArchiveDto = new VELRINIX.PEIS.DTO.MedicalArchiveDTO();
                                    registerInfo.MedicalRegisterDto = new VELRINIX.PEIS.DTO.MedicalRegisterDTO();
                                    // A new PE code is requested from the service on every
                                    // successful decode.
                                    registerInfo.MedicalRegisterDto.PECode = _patientRegisterClientServices.GeneratePECode();
                                    registerInfo.MedicalRegisterDto.PEDate = DateTime.Now;
                                    registerInfo.MedicalArchiveDto.Name = outmodel.data.userName;
                                    registerInfo.MedicalArchiveDto.IdCardNo = outmodel.data.idNo;
                                    registerInfo.MedicalRegisterDto.RegisterDate = DateTime.Now;
                                    registerInfo.MedicalArchiveDto.CertificatesNo = outmodel.data.idNo;
                                    registerInfo.MedicalArchiveDto.CertificatesType = outmodel.data.idType;
                                    registerInfo.MedicalArchiveDto.CardNo = outmodel.data.aaz500;
                                    // Birthday, age and sex are derived only when idType is "01".
                                    // For other types they keep the DTO defaults and SexSelected
                                    // is left unchanged.
                                    if (outmodel.data.idType == "01")
                                    {
                                        //生日
                                        string days = outmodel.data.idNo.Substring(6, 8);
                                        // days holds the 8 characters starting at index 6, read as
                                        // yyyyMMdd. For example, if those characters are 19900307,
                                        // the string becomes "1990/03/07" before ToDateTime parses
                                        // it.
                                        string days_year = days.Substring(0, 4);
                                        string days_month = days.Substring(4, 2);
                                        string days_day = days.Substring(6, 2);
                                        registerInfo.MedicalArchiveDto.Birthday = (days_year + "/" + days_month + "/" + days_day).ToDateTime();
                                        registerInfo.MedicalRegisterDto.Age = AgeEntry.GetAge(registerInfo.MedicalArchiveDto.Birthday);
                                        //性别
                                        if (outmodel.data.idNo.Substring(16, 1).ToInt() % 2 == 1)
                                        {
                                            // The character at index 16 decides sex. An odd digit
                                            // such as 7 gives 7 % 2 = 1, so Sex is 1 and
                                            // SexSelected is true. An even digit gives Sex 2 and
                                            // false.
                                            registerInfo.MedicalArchiveDto.Sex = 1;//男
                                            SexSelected = true;
                                        }
                                        else
                                        {
                                            registerInfo.MedicalArchiveDto.Sex = 2;//女
                                            SexSelected = false;
                                        }
                                    }
                                    // The whole record is replaced by the new object once all its
                                    // fields are set, rather than edited in place.
                                    RegisterInfoRecordDto = registerInfo;
                                    // Dispatcher.Invoke runs the notification synchronously on the
                                    // UI thread, whichever thread reaches this point.
                                    System.Windows.Application.Current.Dispatcher.Invoke(delegate
                                    {
                                        NotificationExtensions.WarningNotificationWindow("提示", $"卡号：{outmodel.data.aaz500},名字：{outmodel.data.userName}");
                                    });
                                }
                            }
                        }
                        else
                        {
                            // For a non-zero result, the raw buffer text is appended to the
                            // failure message.
                            System.Windows.Application.Current.Dispatcher.Invoke(delegate
                            {
                                NotificationExtensions.FailNotificationWindow("提示", "获取失败" + outData.ToString());
                            });
                        }
                    }
                    else
                    {
                        // This route also fills ContactNumber, which the 28-character route does
                        // not, and shows no notification on success.
                        EntityJsHealthCodeContentReturn entity = EHealthCardHelperBase.GetEHealthCardHelper().EHealthCardConvert(biopsyCard);
                        RegisterInfoDTO registerInfo = new RegisterInfoDTO();
                        registerInfo.MedicalArchiveDto = new VELRINIX.PEIS.DTO.MedicalArchiveDTO();
                        registerInfo.MedicalRegisterDto = new VELRINIX.PEIS.DTO.MedicalRegisterDTO();
                        registerInfo.MedicalRegisterDto.PECode = _patientRegisterClientServices.GeneratePECode();
                        registerInfo.MedicalRegisterDto.PEDate = DateTime.Now;
                        registerInfo.MedicalArchiveDto.Name = entity.user_name;
                        registerInfo.MedicalArchiveDto.IdCardNo = entity.id_no;
                        registerInfo.MedicalRegisterDto.RegisterDate = DateTime.Now;
                        registerInfo.MedicalArchiveDto.CertificatesNo = entity.id_no;
                        registerInfo.MedicalArchiveDto.CertificatesType = entity.id_type;
                        registerInfo.MedicalArchiveDto.ContactNumber = entity.mobile_phone;
                        registerInfo.MedicalArchiveDto.CardNo = entity.card_no;
                        //生日
                        string days_year = entity.birthday.Substring(0, 4);
                        // entity.birthday is read as yyyyMMdd. A string shorter than 8 characters
                        // throws here and is handled by the catch block.
                        string days_month = entity.birthday.Substring(4, 2);
                        string days_day = entity.birthday.Substring(6, 2);
                        registerInfo.MedicalArchiveDto.Birthday = (days_year + "/" + days_month + "/" + days_day).ToDateTime();
                        registerInfo.MedicalRegisterDto.Age = AgeEntry.GetAge(registerInfo.MedicalArchiveDto.Birthday);
                        //性别
                        if (entity.user_sex == "1")
                        {
                            // Here sex comes straight from user_sex. Only "1" maps to Sex 1; any
                            // other value, including null, maps to Sex 2.
                            registerInfo.MedicalArchiveDto.Sex = 1;//男
                            SexSelected = true;
                        }
                        else
                        {
                            registerInfo.MedicalArchiveDto.Sex = 2;//女
                            SexSelected = false;
                        }

                        RegisterInfoRecordDto = registerInfo;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from both routes are shown as a warning with the exception message, not
                // in the failure window used for a non-zero EcTrans result.
                System.Windows.Application.Current.Dispatcher.Invoke(delegate
                {
                    NotificationExtensions.WarningNotificationWindow("提示", "获取失败" + ex.Message.ToString());
                });
            }
        }


        /// <summary>
        /// Starts the external updater with arguments in the form
        /// Bar;TJ;&lt;PECode&gt;;&lt;UserName&gt;;&lt;UserCode&gt;;, taken from the current record
        /// and the logged-in user. It needs RegisterInfoRecordDto and its MedicalRegisterDto to be
        /// set. Otherwise the exception is caught by the inner handler and nothing starts.
        /// </summary>
        private async void AppConfigModule()
        {
            try
            {
                try
                {
                    if (process == null)
                    {
                        process = new Process();
                        //文件名
                        process.StartInfo.FileName = "C:\\Program Files\\LisClient\\AutoUpdate.exe";
                        //启动参数
                        process.StartInfo.Arguments = "Bar;TJ;" + RegisterInfoRecordDto.MedicalRegisterDto.PECode + ";"
                                + LoginUserInstanceModel.UserName + ";" + LoginUserInstanceModel.UserCode + ";";
                        // 启动
                        process.Start();
                    }
                    else
                    {
                        // A process that is still running is left alone, so a second call starts
                        // nothing. One that has exited is started again without a window, with
                        // arguments rebuilt from the current record.
                        if (process.HasExited)
                        {
                            process.StartInfo.CreateNoWindow = true;
                            process.StartInfo.Arguments = "Bar;TJ;" + RegisterInfoRecordDto.MedicalRegisterDto.PECode + ";"
                                   + LoginUserInstanceModel.UserName + ";" + LoginUserInstanceModel.UserCode + ";";
                            process.Start();
                        }
                    }

                    // This is set after Start, so it only affects a later restart through the
                    // exited branch.
                    process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                }
                catch (Exception)
                {
                }

            }
            catch (Exception)
            {
                throw;
            }
        }


    }
}
