/*
 * Validates the registration held in RegisterInfoRecordDto, saves it through the patient register
 * service, then refreshes the saved record and runs follow-up steps: head picture upload, an
 * external program launch, and report printing. SaveInformationCmd first stamps fixed register
 * fields on the UI thread. Task.Run then checks required and formatted fields in a fixed order.
 * The first failing check shows a warning through the application dispatcher and ends the
 * background lambda before anything is sent to a server. A busy indicator on the main window view
 * model is shown before that task and cleared after it completes, early returns included. The
 * partial class also holds a checksum check for 18-character identity numbers and bindable
 * properties whose setters raise change notifications, several of which also start a search.
 */
using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.Infrastructure.Common.Valid;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.DTO.BookingSystem.Picture;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model;
using VELRINIX.PEIS.PEClient.Model.Dict;
using NE.Common.RMI;
using NE.Reports;
using NLog.Fluent;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using VELRINIX.PEIS.WebFramework.Enums;
using Size = System.Drawing.Size;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class ODInformationListViewModel : ViewModelBase
    {
        

        /// <summary>
        /// Bound save command. It is built once on the first get and cached in _saveInformationCmd,
        /// so every binding shares the same RelayCommand instance.
        /// </summary>
        public RelayCommand SaveInformationCmd
        {
            get
            {
                // The async lambda becomes an async void delegate, so nothing awaits it from
                // outside. The outer try/catch is the only place a failure before or around
                // Task.Run can surface; otherwise it would be unhandled.
                return _saveInformationCmd
                       ?? (_saveInformationCmd = new RelayCommand(
                               async () =>
                               {
                                   try
                                   {
                                                                            
                                       // These assignments run on the UI thread before the
                                       // background task starts, so values read from view model
                                       // properties (Birthday here) are copied into the DTO first.
                                       // The DTO is the only thing the later validation reads.
                                       RegisterInfoRecordDto.MedicalArchiveDto.Birthday = Birthday;
                                       // Register type and its secondary code and name are fixed
                                       // values for every save made through this command, whatever
                                       // the form shows.
                                       RegisterInfoRecordDto.MedicalRegisterDto.RegisterType = ((RegisterTypeEnum)3).EnumToInt();
                                       RegisterInfoRecordDto.MedicalRegisterDto.RegisterType2 = "2";
                                       RegisterInfoRecordDto.MedicalRegisterDto.RegisterType2Name = "职业病";                                       
                                       var mainWindowViewModel = ViewModelLocator.MainWindowViewModel;
                                       mainWindowViewModel.WaitIndicator(true, "数据加载中");
                                       await Task.Run(async () =>
                                       {
                                           try
                                           {
                                               if (string.IsNullOrEmpty(RegisterInfoRecordDto.DamageAgeYear))
                                               {
                                                   RegisterInfoRecordDto.DamageAgeYear = "0";
                                               }
                                               if (string.IsNullOrEmpty(RegisterInfoRecordDto.DamageAgeMonth))
                                               {
                                                   RegisterInfoRecordDto.DamageAgeMonth = "0";
                                               }
                                               // Check type is stamped on the DTO before any
                                               // validation, so it is set even when a later check
                                               // stops the save.
                                               RegisterInfoRecordDto.MedicalRegisterDto.CheckType = ((CheckTypeEnum)2).EnumValueToString();
                                               //选择工种

                                               if (string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalRegisterDto.WorkType))
                                               {
                                                   // The warning is raised through Dispatcher.Invoke
                                                   // because this code runs off the UI thread. Invoke
                                                   // blocks until the window is shown, and the return
                                                   // then leaves the background lambda without saving.
                                                   Application.Current.Dispatcher.Invoke(() =>
                                                   {
                                                       "提示".WarningNotificationWindow("工种不能为空");
                                                   });
                                                   return;
                                               }
                                               else
                                               {
                                                   // The display name is looked up in WorkTypeList by
                                                   // DictCode. If that entry's name contains "其他", the
                                                   // free-text WorkTypeOtherName is stored instead of
                                                   // the dictionary name, so a catch-all choice keeps
                                                   // what the user typed.
                                                   if (!WorkTypeList.FirstOrDefault(q => q.DictCode ==
                                                       RegisterInfoRecordDto.MedicalRegisterDto.WorkType).DictName.Contains("其他"))
                                                   {
                                                       RegisterInfoRecordDto.MedicalRegisterDto.WorkTypeName = WorkTypeList.FirstOrDefault(q => q.DictCode ==
                                                                                                                    RegisterInfoRecordDto
                                                                                                                        .MedicalRegisterDto
                                                                                                                        .WorkType)
                                                                                                                .DictName;
                                                   }
                                                   else
                                                   {
                                                       RegisterInfoRecordDto.MedicalRegisterDto.WorkTypeName = RegisterInfoRecordDto.WorkTypeOtherName;
                                                   }
                                               }
                                               //选择在岗状态
                                               if (string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalRegisterDto.JobState))
                                               {
                                                   Application.Current.Dispatcher.Invoke(() =>
                                                   {
                                                       "提示".WarningNotificationWindow("在岗状态不能为空");
                                                   });
                                                   return;
                                               }
                                               // Only the code is checked for emptiness above; the
                                               // display name is then copied from the matching
                                               // JobStateList entry by DictCode.
                                               RegisterInfoRecordDto.MedicalRegisterDto.JobStateName = JobStateList.FirstOrDefault(q => q.DictCode ==
                                                                                                               RegisterInfoRecordDto.MedicalRegisterDto
                                                                                                                   .JobState)
                                                                                          .DictName;
                                               //危害因素
                                               if (string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalRegisterDto.RiskFactors))
                                               {
                                                   Application.Current.Dispatcher.Invoke(() =>
                                                   {
                                                       "提示".WarningNotificationWindow("危害因素不能为空");
                                                   });
                                                   return;
                                               }

                                               // Both durations are stored as text built from
                                               // separate year and month strings in the form
                                               // "<years>年<months>月". Only the exposure parts were
                                               // defaulted to "0" above.
                                               RegisterInfoRecordDto.MedicalRegisterDto.DamageWorkYears =
                                                   RegisterInfoRecordDto.DamageAgeYear + "年" + RegisterInfoRecordDto.DamageAgeMonth + "月";
                                               RegisterInfoRecordDto.MedicalRegisterDto.WorkingYears =
                                                   RegisterInfoRecordDto.AllAgeYear + "年" + RegisterInfoRecordDto.AllAgeMonth + "月";
                                               //登记日期
                                               if (RegisterInfoRecordDto.MedicalRegisterDto.RegisterDate == default(DateTime))
                                               {
                                                   Application.Current.Dispatcher.Invoke(() =>
                                                   {
                                                       "提示".WarningNotificationWindow("登记日期不能为空");
                                                   });
                                                   return;
                                               }
                                               if (string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber))
                                               {
                                                   Application.Current.Dispatcher.Invoke(() =>
                                                   {
                                                       "提示".WarningNotificationWindow("单位不能为空");
                                                   });
                                                   return;
                                               }
                                               if (string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalArchiveDto.Name))
                                               {
                                                   Application.Current.Dispatcher.Invoke(() =>
                                                   {
                                                       "提示".WarningNotificationWindow("姓名不能为空");
                                                   });
                                                   return;
                                               }

                                               // Certificate type is required before the number
                                               // checks below, because those checks branch on the
                                               // type code.
                                               if (string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType))
                                               {
                                                   Application.Current.Dispatcher.Invoke(() =>
                                                   {
                                                       "提示".WarningNotificationWindow("证件类别不能为空");
                                                   });
                                                   return;
                                               }
                                               //如果证件类型不为其他
                                               if (string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo) &&
                                                    RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType != "88")
                                               {
                                                   // A missing certificate number is allowed only when
                                                   // the type code is "88". For every other type an
                                                   // empty number stops the save.
                                                   Application.Current.Dispatcher.Invoke(() =>
                                                   {
                                                       "提示".WarningNotificationWindow("证件号码不能为空");
                                                   });
                                                   return;
                                               }
                                               if (RegisterInfoRecordDto.MedicalArchiveDto.Birthday == default(DateTime))
                                               {
                                                   Application.Current.Dispatcher.Invoke(() =>
                                                   {
                                                       "提示".WarningNotificationWindow("生日不能为空");
                                                   });
                                                   return;
                                               }
                                               if (string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalArchiveDto.ContactNumber))
                                               {
                                                   Application.Current.Dispatcher.Invoke(() =>
                                                   {
                                                       "提示".WarningNotificationWindow("联系电话不能为空");
                                                   });
                                                   return;
                                               }
                                               // After the emptiness check, the contact number must
                                               // be exactly 11 characters. Only the length is
                                               // tested here, not the characters.
                                               if (RegisterInfoRecordDto.MedicalArchiveDto.ContactNumber.Length != 11)
                                               {
                                                   Application.Current.Dispatcher.Invoke(() =>
                                                   {
                                                       "提示".WarningNotificationWindow("联系电话格式有误");
                                                   });
                                                   return;
                                               }
                                               // The format checks apply only to the listed type
                                               // codes, and only the first failing one is reported.
                                               // Codes "01" and "02" share the same identity-number
                                               // validator, while the other codes each have their
                                               // own Valid helper and a sample format in the
                                               // message.
                                               if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "01" && !Valid.VerifyIDCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                                               {
                                                   Application.Current.Dispatcher.Invoke(() =>
                                                   {
                                                       "提示".WarningNotificationWindow("证件号码格式有误");
                                                   });
                                                   return;
                                               }
                                               if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "02" && !Valid.VerifyIDCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                                               {
                                                   Application.Current.Dispatcher.Invoke(() =>
                                                   {
                                                       "提示".WarningNotificationWindow("证件号码格式有误");
                                                   });
                                                   return;
                                               }
                                               if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "03" && !Valid.VerifyofPassportCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                                               {
                                                   Application.Current.Dispatcher.Invoke(() =>
                                                   {
                                                       "提示".WarningNotificationWindow("证件号码格式有误（示例：E00000001）");
                                                   });
                                                   return;
                                               }
                                               if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "04" && !Valid.VerifyofFicialCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                                               {
                                                   Application.Current.Dispatcher.Invoke(() =>
                                                   {
                                                       "提示".WarningNotificationWindow("证件号码格式有误（示例：甘字第0100000号）");
                                                   });
                                                   return;
                                               }
                                               if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "06" && !Valid.VerifyofHongKongAndMacaoCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                                               {
                                                   Application.Current.Dispatcher.Invoke(() =>
                                                   {
                                                       "提示".WarningNotificationWindow("证件号码格式有误（示例：M10000000）");
                                                   });
                                                   return;
                                               }
                                               if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "07" && !Valid.VerifyofTaiWanCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                                               {
                                                   Application.Current.Dispatcher.Invoke(() =>
                                                   {
                                                       "提示".WarningNotificationWindow("证件号码格式有误（示例：1000000000(B)）");
                                                   });
                                                   return;
                                               }

                                               // Records whose PEStatus is outside 0, 1 and 2
                                               // cannot be saved again, unless the logged-in user
                                               // id equals the literal compared here. The warning
                                               // asks the user to have the final-check doctor
                                               // cancel the final check first.
                                               if (RegisterInfoRecordDto.MedicalRegisterDto.PEStatus != 1 &&
                                                   RegisterInfoRecordDto.MedicalRegisterDto.PEStatus != 0 &&
                                                   RegisterInfoRecordDto.MedicalRegisterDto.PEStatus != 2 &&
                                                   LoginUserInstanceModel.UserId != "100025")
                                               {
                                                   Application.Current.Dispatcher.Invoke(() =>
                                                   {
                                                       "提示".WarningNotificationWindow($"{RegisterInfoRecordDto.MedicalArchiveDto.Name}已经完成总检了,需要取消总检才能修改项目,需要修改请联系总检医生取消总检");
                                                   });
                                                   return;
                                               }

                                               // The bool IsRecheck and the sex toggle are
                                               // converted to the integer codes the DTO stores: 1/0
                                               // for recheck, and the first or second SexEnum value
                                               // for sex.
                                               if (IsRecheck)
                                               {
                                                   RegisterInfoRecordDto.IsRecheck = 1;
                                               }
                                               else
                                               {
                                                   RegisterInfoRecordDto.IsRecheck = 0;
                                               }
                                               if (SexSelected)
                                               {
                                                   RegisterInfoRecordDto.MedicalArchiveDto.Sex = ((SexEnum)1).EnumToInt();

                                               }
                                               else
                                               {
                                                   RegisterInfoRecordDto.MedicalArchiveDto.Sex = ((SexEnum)2).EnumToInt();
                                               }
                                               // At least one selected item is required. This check
                                               // comes after the flags are written, so those writes
                                               // happen even when it stops the save.
                                               if (SelectedItems.Count() == 0)
                                               {
                                                   Application.Current.Dispatcher.Invoke(() =>
                                                   {
                                                       "提示".WarningNotificationWindow("未选择项目");
                                                   });
                                                   return;
                                               }
                                               // If a certificate number is given, any existing
                                               // archive with that number is fetched. The check
                                               // only warns when that archive has a name and the
                                               // name differs from the one entered.
                                               if (!string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                                               {
                                                   MedicalArchiveDTO
                                                       medicalArchive =
                                                           await _medicalArchiveClientServices.GetMedicalArchiveByIdCardNo(
                                                               RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo);
                                                   if (medicalArchive.Name != null &&
                                                       medicalArchive.Name != RegisterInfoRecordDto.MedicalArchiveDto.Name)
                                                   {
                                                       // The Windows Forms message box blocks this worker
                                                       // thread until the user answers. Cancel abandons the
                                                       // save with nothing sent; OK continues and saves
                                                       // with the entered name.
                                                       if (System.Windows.Forms.MessageBox.Show("身份证和姓名不一致，是否覆盖？ ", "对话框标题",
                                                                    System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question) ==
                                                                System.Windows.Forms.DialogResult.Cancel)
                                                       {
                                                           return;
                                                       }

                                                   }
                                               }
                                               // The registrant is always overwritten with the
                                               // current user's code just before the DTO is sent.
                                               RegisterInfoRecordDto.MedicalRegisterDto.Registrant = LoginUserInstanceModel.UserCode;
                                                 // The whole RegisterInfoRecordDto goes to the server
                                                 // in one call. Everything after this depends only on
                                                 // saveResult.Success; a failure just shows a failure
                                                 // notice.
                                                 var saveResult = await _patientRegisterClientServices.SaveInformation(RegisterInfoRecordDto);
                                               if (saveResult.Success)
                                               {
                                                   // After a successful save, the register is read back
                                                   // by PECode and the archive is reloaded by the
                                                   // archive code the server holds. This lets
                                                   // RegisterInfoRecordDto pick up server-side archive
                                                   // data before the head picture is stored against
                                                   // ArchiveCode.
                                                   var medicalRegisterDto =
                                                       await _patientRegisterClientServices
                                                           .GetMedicalRegisterByIdPECode(RegisterInfoRecordDto.MedicalRegisterDto
                                                               .PECode);
                                                   RegisterInfoRecordDto.MedicalArchiveDto = await _medicalArchiveClientServices.GetMedicalArchiveByIdArchiveCode(medicalRegisterDto.ArchiveCode);
                                                   // Results held in DataRecordDetails are copied onto
                                                   // detail DTOs with the same ProjectNumber. Details
                                                   // with no match in MedicalRecordDetailDtos are
                                                   // skipped, and with duplicate numbers only the first
                                                   // match is updated.
                                                   foreach (var dataRecordDetail in DataRecordDetails)
                                                   {
                                                       if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                                                               q.ProjectNumber ==
                                                               dataRecordDetail.ProjectNumber) != null)
                                                       {
                                                           RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                                                               q.ProjectNumber ==
                                                               dataRecordDetail.ProjectNumber).Result =
                                                               dataRecordDetail.Result;
                                                       }
                                                   }

                                                   // The head picture is uploaded only after the
                                                   // register save succeeded, because it is keyed by
                                                   // the archive and PE codes the save produced.
                                                   if (HeadPicture != null)
                                                   {
                                                       // A BitmapSource whose Dispatcher is null is not
                                                       // tied to a thread and can be read here directly.
                                                       // Otherwise its pixels must be read on its owning
                                                       // dispatcher, which is why the else branch marshals
                                                       // the same conversion there.
                                                       var encoder = HeadPicture as BitmapSource;
                                                       if (encoder.Dispatcher == null)
                                                       {
                                                           // The image is copied into a System.Drawing bitmap
                                                           // in 32bpp premultiplied ARGB. Int32Rect.Empty asks
                                                           // CopyPixels for the whole source, and the buffer
                                                           // size passed is Height × Stride bytes of the locked
                                                           // bitmap, e.g. 100 rows × 400-byte stride = 40000
                                                           // bytes.
                                                           var bp = new Bitmap(encoder.PixelWidth, encoder.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                                                         var bitmapData = bp.LockBits(new Rectangle(System.Drawing.Point.Empty, bp.Size), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                                                         encoder.CopyPixels(System.Windows.Int32Rect.Empty, bitmapData.Scan0,
                                                             bitmapData.Height * bitmapData.Stride, bitmapData.Stride);
                                                       bp.UnlockBits(bitmapData);
                                                       // The bitmap is encoded as BMP into a memory stream,
                                                       // and the stream's underlying byte array becomes the
                                                       // Picture sent with the archive and PE codes.
                                                       var st = new System.IO.MemoryStream();
                                                       bp.Save(st, ImageFormat.Bmp);
                                                       var buffer = st.GetBuffer();
                                                       st.Close();
                                                       var headPortrait = new HeadPortraitDTO()
                                                           { ArchiveCode = RegisterInfoRecordDto.MedicalArchiveDto.ArchiveCode, PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode, Picture = buffer };
                                                       await _headPortraitClientServices.SaveHeadPortrait(headPortrait);
                                                       }
                                                       else
                                                       {
                                                           // InvokeAsync with a Func<Task> yields an operation
                                                           // whose result is the inner task. Unwrap makes the
                                                           // await wait for SaveHeadPortrait itself, not just
                                                           // for the delegate to start, so the upload finishes
                                                           // before the list refresh below.
                                                           await encoder.Dispatcher.InvokeAsync(new Func<Task>(async () =>
                                                           {
                                                               var bp = new Bitmap(encoder.PixelWidth, encoder.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                                                               var bitmapData = bp.LockBits(new Rectangle(System.Drawing.Point.Empty, bp.Size), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                                                               encoder.CopyPixels(System.Windows.Int32Rect.Empty, bitmapData.Scan0,
                                                                   bitmapData.Height * bitmapData.Stride, bitmapData.Stride);
                                                               bp.UnlockBits(bitmapData);
                                                               var st = new System.IO.MemoryStream();
                                                               bp.Save(st, ImageFormat.Bmp);
                                                               var buffer = st.GetBuffer();
                                                               st.Close();
                                                               var headPortrait = new HeadPortraitDTO() { ArchiveCode = RegisterInfoRecordDto.MedicalArchiveDto.ArchiveCode, PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode, Picture = buffer };
                                                               await _headPortraitClientServices.SaveHeadPortrait(headPortrait);
                                                           })).Task.Unwrap();
                                                       }

                                                   }
                                                   // Reloads the register list after the save and the
                                                   // picture upload have finished.
                                                   GetAllRegisterInfo();
                                                   // The external program is started through the shared
                                                   // process field. If no process was ever created, a
                                                   // new one is built with a fixed path and arguments
                                                   // "Bar;TJ;<PECode>;<user name>;<user code>;". If the
                                                   // previous run has exited, it is restarted with
                                                   // fresh arguments and no window. If it is still
                                                   // running, nothing is started.
                                                   if (IsLisBarcode)
                                                   {
                                                       if (process == null)
                                                       {
                                                           process = new Process();
                                                           process.StartInfo.FileName = $@"C:\Program Files\LisClient\AutoUpdate.exe";
                                                           process.StartInfo.Arguments =
                                                               "Bar;TJ;" + RegisterInfoRecordDto.MedicalRegisterDto.PECode + ";" + LoginUserInstanceModel.UserName + ";" +
                                                               LoginUserInstanceModel.UserCode + ";";
                                                           process.Start();

                                                       }
                                                       else if (process.HasExited)
                                                       {
                                                           // Reuses the same Process object, so only the
                                                           // arguments and window flag change between runs.
                                                           process.StartInfo.CreateNoWindow = true;
                                                           process.StartInfo.Arguments =
                                                               "Bar;TJ;" + RegisterInfoRecordDto.MedicalRegisterDto.PECode + ";" + LoginUserInstanceModel.UserName + ";" +
                                                               LoginUserInstanceModel.UserCode + ";";
                                                           process.Start();
                                                       }
                                                       process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                                                   }

                                                   // Prints a report for the saved record when
                                                   // IsGuidanceSheet is set. The print runs after the
                                                   // save and before the success notice.
                                                   if (IsGuidanceSheet)
                                                   {
                                                       // The proxy mode and local deploy mode are set
                                                       // before the report is built, and all report
                                                       // definitions are downloaded first.
                                                       RMIManager.ProxyMode = "DllMode";
                                                       ReportManager reportManager = new ReportManager();
                                                       reportManager.DownloadAllReport();
                                                       reportManager.DeployMode = EnumReportDeployMode.Local;
                                                       List<ReportSqlParameter> v = new List<ReportSqlParameter>();

                                                       // The only report parameter is "tjbh", bound to the
                                                       // PE code. ReplaceString is set so the value is
                                                       // substituted into the report's query text.
                                                       v.Add(new ReportSqlParameter() { Name = "tjbh", ReplaceString = true, Value = RegisterInfoRecordDto.MedicalRegisterDto.PECode });

                                                       // The report template is the current user's
                                                       // DefaultGuidanceSheet. The printer name comes from
                                                       // the "Printer" key in the application's
                                                       // configuration file.
                                                       var p = reportManager.BuildPreparedReport(LoginUserInstanceModel.DefaultGuidanceSheet, "", v);

                                                       string peppperName = ConfigurationManager.AppSettings["Printer"];

                                                       p.Print(peppperName);
                                                       // The local print count is incremented to match the
                                                       // server update. The server call receives only the
                                                       // PE code, not the new count.
                                                       RegisterInfoRecordDto.MedicalRegisterDto.PrintingNumber = RegisterInfoRecordDto.MedicalRegisterDto.PrintingNumber + 1;
                                                       await _patientRegisterClientServices.UpdatePrintingNumber(RegisterInfoRecordDto.MedicalRegisterDto.PECode);
                                                   }
                                                   // Success is announced only after every follow-up
                                                   // step has run. An exception in any of them lands in
                                                   // the catch below, which reports a failure even
                                                   // though the register save itself has already
                                                   // succeeded.
                                                   Application.Current.Dispatcher.Invoke(() =>
                                                   {

                                                       "提示".SuccessNotificationWindow("保存成功");
                                                   });
                                               }
                                               else
                                               {
                                                   // Reached when the service reports Success false.
                                                   // The indicator is still hidden by the line after
                                                   // this block.
                                                   Application.Current.Dispatcher.Invoke(() =>
                                                   {

                                                       "提示".FailNotificationWindow("保存失败");
                                                   });
                                               }
                                               mainWindowViewModel.WaitIndicator(false, "数据加载中");
                                           }
                                           catch (Exception e)
                                           {
                                               // The inner catch logs the message only, shows it to
                                               // the user through the dispatcher, and clears the
                                               // indicator. Task.Run therefore completes normally
                                               // and the outer catch is not reached for these
                                               // errors.
                                               Log.Error("保存:" + e.Message);
                                               Application.Current.Dispatcher.Invoke(() =>
                                               {
                                                   "提示".FailNotificationWindow("保存失败:" + e.Message);
                                               });
                                               mainWindowViewModel.WaitIndicator(false, "数据加载中");
                                           }
                                       });
                                       // Runs after the awaited task finishes, whether it saved,
                                       // returned early from validation, or caught an error, so
                                       // the indicator never stays shown.
                                       mainWindowViewModel.WaitIndicator(false, "数据加载中");
                                   }
                                   catch (Exception ex)
                                   {
                                       // Handles failures outside the background lambda, such as
                                       // the stamping steps before Task.Run. It shows the notice
                                       // directly, without the dispatcher.
                                       Log.Error("保存:" + ex.Message);
                                       "提示".FailNotificationWindow("保存失败:" + ex.Message);
                                   }
                               }));
            }
        }

        /// <summary>
        /// Checks an 18-character identity number in four stages: numeric content, a two-character
        /// region prefix, an embedded birth date, and a weighted check character. It returns false
        /// at the first stage that fails.
        /// </summary>
        private static bool VerifyIDCardNo(string IDCardNo)
        {
            // Any length other than 18 fails at once; there is no shorter format path.
            if (IDCardNo.Length != 18)
                return false;//身份证长度必须为18位

            long idcard;
            // The first 17 characters must parse as a long of at least 10^16, so the first digit
            // cannot be 0. The whole string must also parse once 'x' or 'X' is read as 0, which
            // allows only the last character to be a letter and only that one.
            if (!long.TryParse(IDCardNo.Remove(17), out idcard) || idcard < Math.Pow(10, 16) || !long.TryParse(IDCardNo.Replace('x', '0').Replace('X', '0'), out idcard))
                return false;//前17非数字

            // The first two characters must occur in the listed code string. That string is used
            // only for lookup here.
            if ("11x22x35x44x53x12x23x36x45x54x13x31x37x46x61x14x32x41x50x62x15x33x42x51x63x21x34x43x52x64x65x71x81x82x91".IndexOf(IDCardNo.Remove(2)) == -1)
                return false;//地区位置错误

            // Characters 7 to 14 are read as yyyyMMdd and given dashes. Inserting at 6 first keeps
            // index 4 unchanged: "19900101" becomes "199001-01", then "1990-01-01". A date that
            // does not exist, such as month 13, fails TryParse.
            string birth = IDCardNo.Substring(6, 8).Insert(6, "-").Insert(4, "-");
            DateTime time = new DateTime();
            if (!DateTime.TryParse(birth, out time))
                return false;//生日验证

            // Each of the first 17 digits is multiplied by its weight in Wi and the products are
            // summed. The sum modulo 11 indexes arrVerifyCode. For example, a sum of 189 leaves 2,
            // so the expected last character is "x".
            string[] arrVerifyCode = "1,0,x,9,8,7,6,5,4,3,2".Split(',');
            string[] Wi = "7,9,10,5,8,4,2,1,6,3,7,9,10,5,8,4,2".Split(',');
            char[] Ai = IDCardNo.Remove(17).ToCharArray();
            int sum = 0;
            for (int i = 0; i < 17; i++)
            {
                // int.Parse on each char is safe here because the earlier long parse has already
                // shown the first 17 characters are digits.
                sum += int.Parse(Wi[i]) * int.Parse(Ai[i].ToString());
            }
            int y = -1;
            Math.DivRem(sum, 11, out y);
            // The last character is lowercased before comparing, so both "X" and "x" match the "x"
            // entry.
            if (arrVerifyCode[y] != IDCardNo.Substring(17, 1).ToLower())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The setters below store the value and then raise PropertyChanged with the property's
        /// name as a string literal. Renaming a property without updating its literal breaks its
        /// binding updates.
        /// </summary>
        public List<PEItemCodeDTO> SelectedCombinations
        {
            get { return _selectedCombinations; }
            set
            {
                _selectedCombinations = value;
                RaisePropertyChanged("SelectedCombinations");
            }
        }

        public object SelectedMedicalPlan
        {
            get { return _selectedMedicalPlan; }
            set
            {
                _selectedMedicalPlan = value;
                RaisePropertyChanged("SelectedMedicalPlan");
            }
        }

        public virtual string PackageWidth
        {
            get { return _packageWidth; }
            set
            {
                _packageWidth = value;
                RaisePropertyChanged("PackageWidth");
            }
        }

        public virtual List<UnitCodeDTO> UnitCodeList
        {
            get { return _unitCodeList; }
            set
            {
                _unitCodeList = value;
                RaisePropertyChanged("UnitCodeList");
            }
        }

        /// <summary>
        /// Setting Unit also copies the value into the search DTO's UnitNumber and then calls
        /// SelectUnit, before notifying. The search state therefore already holds the new unit when
        /// handlers react.
        /// </summary>
        public string Unit
        {
            get { return _unit; }
            set
            {
                _unit = value;
                RegisterInfoSearchDto.MedicalRegisterDto.UnitNumber = value;
                SelectUnit(value);
                RaisePropertyChanged("Unit");
            }
        }

        public virtual List<DepartmentCodeDTO> DepartmentCodeList
        {
            get { return _departmentCodeList; }
            set
            {
                _departmentCodeList = value;
                RaisePropertyChanged("DepartmentCodeList");
            }
        }
        /// <summary>
        /// Notifies first, then runs SearchMedicalPlan with the new text, so every change of the
        /// bound search text triggers a plan search.
        /// </summary>
        public virtual string SearchPackageList
        {
            get { return _searchPackage; }
            set
            {
                _searchPackage = value;
                RaisePropertyChanged("SearchPackageList");
                var sex = _sex
                    ? ((SexEnum)1).EnumValueToString()
                    : ((SexEnum)2).EnumValueToString();
                SearchMedicalPlan(_searchPackage);
            }
        }

        public virtual string SearchItemsList
        {
            get { return _searchItems; }
            set
            {
                _searchItems = value;
                RaisePropertyChanged("SearchItemsList");
                // Each new search text immediately runs SearchProjectCode with it.
                SearchProjectCode(value);
            }
        }

        public virtual string SearchSelectedItemsList
        {
            get { return _searchSelectedItems; }
            set
            {
                _searchSelectedItems = value;
                RaisePropertyChanged("SearchSelectedItemsList");
                // Each new search text immediately runs SearchSelectedItems with it.
                SearchSelectedItems(value);
            }
        }

        /// <summary>
        /// Stores and announces a total amount; nothing in this class recalculates it here.
        /// </summary>
        public decimal AllMoney
        {
            get { return _allMoney; }
            set
            {
                _allMoney = value;
                RaisePropertyChanged("AllMoney");
            }
        }


        public virtual ObservableCollection<string> ItemsMenus
        {
            get { return _itemsMenus; }
            set
            {
                _itemsMenus = value;
                RaisePropertyChanged("ItemsMenus");
            }
        }

        public virtual List<UnitGroupDTO> UnitGroupList
        {
            get { return _unitGroupDTOList; }
            set
            {
                _unitGroupDTOList = value;
                RaisePropertyChanged("UnitGroupList");
            }
        }

        public virtual ObservableCollection<UnitGroupDTO> SearchUnitGroupDTOList
        {
            get { return _searchUnitGroupDTOList; }
            set
            {
                _searchUnitGroupDTOList = value;
                RaisePropertyChanged("SearchUnitGroupDTOList");
            }
        }

        public virtual List<PEItemCodeDTO> ProjectCodeDtos
        {
            get { return _projectCodeDtos; }
            set
            {
                _projectCodeDtos = value;
                RaisePropertyChanged("ProjectCodeDtos");
            }
        }

        public virtual List<UnitDeptCodeDTO> UnitDeptCodeList
        {
            get { return _unitDeptCodeDTOList; }
            set
            {
                _unitDeptCodeDTOList = value;
                RaisePropertyChanged("UnitDeptCodeList");
            }
        }
    }
}
