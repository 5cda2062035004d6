/*
 * Saves a group physical-examination registration from the category information list screen, and
 * exposes the bindable properties that this screen edits. The save command runs on a background
 * task. It checks the certificate number and name against any stored archive, validates the
 * required fields and certificate formats, settles the register type, and sends
 * RegisterInfoRecordDto to the patient-register service. On success it re-reads the register and
 * archive, copies back-filled results into the detail rows, stores the head photo and refreshes
 * the list, then optionally starts barcode printing and prints the guidance sheet. The properties
 * use backing fields declared in other parts of this partial class, and several setters start
 * searches when their text changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DevExpress.Data.Filtering;
using DevExpress.Mvvm.Internal;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.Infrastructure.Common.Valid;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using VELRINIX.PEIS.DTO.BookingSystem.Picture;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.WebFramework.Enums;
using VELRINIX.Infrastructure.Common;
using NE.Common.RMI;
using NE.Reports;
using NLog.Fluent;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class CategoryInformationListViewModel : ViewModelBase
    {
        /// <summary>
        ///     保存信息
        /// </summary>
        public RelayCommand SaveInformationCmd
        {
            get
            {
                // The command is built on first access and cached in _saveInformationCmd, so every
                // binding shares one instance. Its async lambda handles all of its own errors
                // through the try/catch below.
                return _saveInformationCmd ?? (_saveInformationCmd =
                    new RelayCommand(async () =>
                    {
                        // Stage marker read by the catch block to choose the failure text. It is 0
                        // during lookup and validation, 1 while saving and pushing, 2 after the
                        // push, 3 while refreshing the list, 4 for barcode printing and 5 for the
                        // guidance sheet. For example, an exception while saving the head photo
                        // leaves it at 2 and shows the data-push failure text.
                        int error = 0;
                        // Default register type for this save. Further down it can be overwritten
                        // first by the plan name and then by PEType, in that order.
                        RegisterInfoRecordDto.MedicalRegisterDto.RegisterType = ExtensionsConvert.EnumToInt(WebFramework.Enums.RegisterTypeEnum.团检);
                        MainWindowViewModel viewModel = ViewModelLocator.MainWindowViewModel;
                        // The indicator is switched off on the success, failure and catch paths,
                        // and again after the background task finishes. That last call is what
                        // clears it after the early validation returns.
                        viewModel.WaitIndicator(true, "数据加载中");
                        // The whole save runs off the UI thread, so each notification below is
                        // marshalled through Application.Current.Dispatcher.Invoke.
                        await Task.Run(async () =>
                        {
                            try
                            {

                                // Copies the bound Birthday into the archive before validation, so
                                // the birthday check below tests the value the user entered.
                                RegisterInfoRecordDto.MedicalArchiveDto.Birthday = Birthday;
                                RegisterInfoRecordDto.MedicalRegisterDto.CheckType = ExtensionsConvert.EnumValueToString(WebFramework.Enums.CheckTypeEnum.团检);
                                //判断身份证是否已经录入
                                if (!string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                                {
                                    // Runs only when a certificate number was entered, and fetches
                                    // the archive already stored under that number. This runs
                                    // before validation, so a failure here is reported at stage 0
                                    // with the generic save-failure text.
                                    var medicalArchive = await _medicalArchiveClientServices.GetMedicalArchiveByIdCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo);
                                    // Prompts only when the stored archive has a name and that
                                    // name differs from the entered one. A null name means no
                                    // earlier archive, and the save continues without asking.
                                    if (medicalArchive.Name != null && medicalArchive.Name != RegisterInfoRecordDto.MedicalArchiveDto.Name)
                                    {
                                        if (System.Windows.Forms.MessageBox.Show($"身份证和姓名不一致，是否覆盖？ ", "对话框标题",
                                            System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Cancel)
                                        {
                                            // Cancel abandons the save before any validation or
                                            // service call. OK continues, and the entered name is
                                            // what gets saved.
                                            return;
                                        }
                                    }
                                }

                                //单位判断
                                if (string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber))
                                {
                                    // Checks run in a fixed order: unit, name, certificate number,
                                    // birthday, phone, then certificate format. Only the first
                                    // failure is shown, and the save stops there.
                                    Application.Current.Dispatcher.Invoke(() => NotificationExtensions.WarningNotificationWindow("提示", "单位不能为空"));
                                    return;
                                }
                                //姓名判断
                                if (string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalArchiveDto.Name))
                                {
                                    Application.Current.Dispatcher.Invoke(() => NotificationExtensions.WarningNotificationWindow("提示", "姓名不能为空"));
                                    return;
                                }
                                //身份证判断
                                if (string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo) && RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType != "88")
                                {
                                    // An empty certificate number is accepted only when the
                                    // certificate type is "88". Every other type, including an
                                    // empty type, needs a number.
                                    Application.Current.Dispatcher.Invoke(() => NotificationExtensions.WarningNotificationWindow("提示", "证件号码不能为空"));
                                    return;
                                }
                                //生日判断
                                if (RegisterInfoRecordDto.MedicalArchiveDto.Birthday == DateTime.MinValue)
                                {
                                    // DateTime.MinValue is the default of an unset DateTime, so it
                                    // counts as a missing birthday.
                                    Application.Current.Dispatcher.Invoke(() => NotificationExtensions.WarningNotificationWindow("提示", "出生年月不能为空"));
                                    return;
                                }
                                //手机号判断
                                if (string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalArchiveDto.ContactNumber))
                                {
                                    Application.Current.Dispatcher.Invoke(() => NotificationExtensions.WarningNotificationWindow("提示", "联系电话不能为空"));
                                    return;
                                }

                                // Only the length is checked, not the characters: any 11-character
                                // entry passes, and a 10-character entry is rejected.
                                if (RegisterInfoRecordDto.MedicalArchiveDto.ContactNumber.Length != 11)
                                {
                                    Application.Current.Dispatcher.Invoke(() => NotificationExtensions.WarningNotificationWindow("提示", "联系电话格式有误"));
                                    return;
                                }
                                //身份证判断详情
                                if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "01" && !Valid.VerifyIDCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                                {
                                    Application.Current.Dispatcher.Invoke(() => NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误"));
                                    return;
                                }
                                // Type "02" is checked with the same ID-card rule as type "01".
                                if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "02" && !Valid.VerifyIDCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                                {
                                    Application.Current.Dispatcher.Invoke(() => NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误"));
                                    return;
                                }
                                // Each remaining check applies one format rule to one certificate
                                // type, and its warning includes a sample of the expected form.
                                if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "03" && !Valid.VerifyofPassportCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                                {
                                    Application.Current.Dispatcher.Invoke(() => NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误（示例：E00000001）"));
                                    return;
                                }
                                if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "04" && !Valid.VerifyofFicialCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                                {
                                    Application.Current.Dispatcher.Invoke(() => NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误（示例：甘字第0100000号）"));
                                    return;
                                }
                                if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "06" && !Valid.VerifyofHongKongAndMacaoCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                                {
                                    Application.Current.Dispatcher.Invoke(() => NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误（示例：M10000000）"));
                                    return;
                                }
                                // Last format check. A certificate type other than 01, 02, 03, 04,
                                // 06 or 07 is saved with no format check at all.
                                if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "07" && !Valid.VerifyofTaiWanCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                                {
                                    Application.Current.Dispatcher.Invoke(() => NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误（示例：10000000）"));
                                    return;
                                }


                                // Looks up the display name of the secondary register type in
                                // RegisterTypeDtos by dictionary code. If no code matches, the
                                // name becomes null and no error is raised.
                                RegisterInfoRecordDto.MedicalRegisterDto.RegisterType2Name =
                                    RegisterTypeDtos.FirstOrDefault(q => q.DictCode == RegisterInfoRecordDto.MedicalRegisterDto.RegisterType2)?.DictName;

                                //已经完成总检,需要取消之后才能修改病人项目
                                if (RegisterInfoRecordDto.MedicalRegisterDto.PEStatus!=1 && RegisterInfoRecordDto.MedicalRegisterDto.PEStatus!=0 && RegisterInfoRecordDto.MedicalRegisterDto.PEStatus != 2 &&LoginUserInstanceModel.UserId != "100025")
                                {
                                    // Statuses 0, 1 and 2 may be edited, and any other status
                                    // stops the save with this warning. The exception is when the
                                    // logged-in user id equals the literal in the condition, which
                                    // skips the check.
                                    Application.Current.Dispatcher.Invoke(() => NotificationExtensions.WarningNotificationWindow("提示", RegisterInfoRecordDto.MedicalArchiveDto.Name + "已经完成总检了,需要取消总检才能修改项目,需要修改请联系总检医生取消总检"));
                                    return;
                                }
                                // Only ever sets the flag. When IsRecheck is false, the DTO keeps
                                // whatever IsRecheck value it already had.
                                if (IsRecheck)
                                {
                                    RegisterInfoRecordDto.IsRecheck = 1;
                                }
                                // SexSelected true maps to male and false to female; there is no
                                // third value.
                                if (this.SexSelected)
                                {
                                    //男
                                    RegisterInfoRecordDto.MedicalArchiveDto.Sex = ExtensionsConvert.EnumToInt(WebFramework.Enums.SexEnum.男);
                                }
                                else
                                {
                                    RegisterInfoRecordDto.MedicalArchiveDto.Sex = ExtensionsConvert.EnumToInt(WebFramework.Enums.SexEnum.女);
                                }

                                //验证项目
                                if (SelectedItems.Count() == 0)
                                {
                                    // This check runs after sex and recheck were written, so a
                                    // save rejected here has already changed those DTO fields,
                                    // though nothing has been sent.
                                    Application.Current.Dispatcher.Invoke(() => NotificationExtensions.WarningNotificationWindow("提示", "未选择项目"));
                                    return;
                                }

                                // Records the current user's code as the registrant on every save.
                                RegisterInfoRecordDto.MedicalRegisterDto.Registrant = LoginUserInstanceModel.UserCode;

                                // Matched by exact plan name. The null-conditional means a missing
                                // plan leaves the type as group examination.
                                if (RegisterInfoRecordDto.MedicalPlanTypeDto?.MedicalPlanName == "健康证")
                                {
                                    RegisterInfoRecordDto.MedicalRegisterDto.RegisterType = ExtensionsConvert.EnumToInt(WebFramework.Enums.RegisterTypeEnum.健康证);
                                }
                                if (RegisterInfoRecordDto.MedicalPlanTypeDto?.MedicalPlanName == "公务员")
                                {
                                    RegisterInfoRecordDto.MedicalRegisterDto.RegisterType = ExtensionsConvert.EnumToInt(WebFramework.Enums.RegisterTypeEnum.公务员);
                                }
                                // Applied last, so it overrides both plan-name cases. For example,
                                // with PEType false and the plan named 健康证, the type ends up as
                                // 单位划价.
                                if (!this.PEType)
                                {
                                    RegisterInfoRecordDto.MedicalRegisterDto.RegisterType = ExtensionsConvert.EnumToInt(WebFramework.Enums.RegisterTypeEnum.单位划价);
                                }

                                // From here until the push returns, an exception is reported as a
                                // save failure.
                                error = 1;
                                // The steps that follow run only when the service result has
                                // Success set. A false result shows the failure notice and ends
                                // without throwing.
                                if ((await _patientRegisterClientServices.SaveInformation(RegisterInfoRecordDto)).Success)
                                {
                                    //推送到his
                                    await GetMedicalAppointmentInfo();
                                    // Stage 2 begins only after the push returns, so an exception
                                    // inside GetMedicalAppointmentInfo is still reported at stage
                                    // 1.
                                    error = 2;

                                    //获取登记表
                                    var medicalRegister =
                                        await _patientRegisterClientServices.GetMedicalRegisterByIdPECode(
                                            RegisterInfoRecordDto.MedicalRegisterDto.PECode);

                                    // The archive is re-read through the archive code on the
                                    // stored register. The head photo below is therefore tied to
                                    // that server-side archive code, not to the form's value.
                                    RegisterInfoRecordDto.MedicalArchiveDto =
                                        await _medicalArchiveClientServices.GetMedicalArchiveByIdArchiveCode(
                                            medicalRegister.ArchiveCode);


                                    // Copies back-filled results into the detail rows with the
                                    // same project number. Rows without a match are skipped, and
                                    // when several detail rows share a number only the first one
                                    // receives the result.
                                    foreach (var dataRecordDetail in DataRecordDetails)
                                    {
                                        if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == dataRecordDetail.ProjectNumber) != null)
                                        {
                                            RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == dataRecordDetail.ProjectNumber).Result = dataRecordDetail.Result;

                                        }
                                    }


                                    //保存头像
                                    if (HeadPicture != null)
                                    {
                                        // The cast expects HeadPicture to hold a BitmapSource.
                                        // Anything else throws here and is reported at stage 2.
                                        BitmapSource bitmap = (BitmapSource)HeadPicture;
                                        // A frozen BitmapSource has no Dispatcher and can be read
                                        // from this background thread. An unfrozen one must be
                                        // read on the thread that owns it, which the else branch
                                        // does.
                                        if (bitmap.Dispatcher == null)
                                        {
                                            // Converts the WPF image into a GDI+ bitmap in
                                            // premultiplied 32-bit ARGB. It locks the bitmap for
                                            // writing, copies the pixels into its memory, unlocks
                                            // it, then encodes it as BMP into a memory stream.
                                            Bitmap b = new Bitmap(bitmap.PixelWidth, bitmap.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                                            BitmapData data = b.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, b.Size), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                                            // Int32Rect.Empty copies the whole image. The buffer
                                            // size is rows times stride: 100 rows with a 400-byte
                                            // stride gives 40,000 bytes.
                                            bitmap.CopyPixels(System.Windows.Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
                                            b.UnlockBits(data);
                                            System.IO.MemoryStream MStream = new System.IO.MemoryStream();
                                            b.Save(MStream, System.Drawing.Imaging.ImageFormat.Bmp);
                                            byte[] arr = MStream.GetBuffer();
                                            MStream.Close();
                                            HeadPortraitDTO head = new HeadPortraitDTO
                                            {
                                                ArchiveCode = RegisterInfoRecordDto.MedicalArchiveDto.ArchiveCode,
                                                PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                                Picture = arr
                                            };
                                            // The photo is stored with both the archive code and
                                            // the PE code of this registration.
                                            await this._headPortraitClientServices.SaveHeadPortrait(head);
                                        }
                                        else
                                        {
                                            // Same conversion as above, run on the bitmap's owning
                                            // thread. Invoke returns the Task from the async
                                            // lambda, so awaiting it also waits for the upload.
                                            await bitmap.Dispatcher.Invoke(new Func<Task>(async () =>
                                            {
                                                Bitmap b = new Bitmap(bitmap.PixelWidth, bitmap.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                                                BitmapData data = b.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, b.Size), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                                                bitmap.CopyPixels(System.Windows.Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
                                                b.UnlockBits(data);
                                                System.IO.MemoryStream MStream = new System.IO.MemoryStream();
                                                b.Save(MStream, System.Drawing.Imaging.ImageFormat.Bmp);
                                                byte[] arr = MStream.GetBuffer();
                                                MStream.Close();
                                                HeadPortraitDTO head = new HeadPortraitDTO
                                                {
                                                    ArchiveCode = RegisterInfoRecordDto.MedicalArchiveDto.ArchiveCode,
                                                    PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                                    Picture = arr
                                                };
                                                await this._headPortraitClientServices.SaveHeadPortrait(head);
                                            }));

                                        }
                                    }

                                    error = 3;
                                    // Refreshes the register list so the saved entry shows up. A
                                    // failure here is reported as a list-loading error.
                                    GetAllRegisterInfo();

                                    //调用检验打印
                                    error = 4;
                                    // Barcode printing reuses the one Process object kept in the
                                    // process field across saves.
                                    if (IsLisBarcode)
                                    {
                                        // On first use, creates and starts the external program
                                        // with arguments "Bar;TJ;<PE code>;<user name>;<user
                                        // code>;". For PE code P001 and user code U01, that gives
                                        // "Bar;TJ;P001;<user name>;U01;".
                                        if (process == null)
                                        {
                                            process = new Process();  //准备启动外部应用程序
                                            process.StartInfo.FileName = "C:\\Program Files\\LisClient\\AutoUpdate.exe";    //设置启动程序路径
                                            process.StartInfo.Arguments = "Bar;TJ;" + RegisterInfoRecordDto.MedicalRegisterDto.PECode + ";" + LoginUserInstanceModel.UserName + ";" + LoginUserInstanceModel.UserCode + ";";                                                                                                              //设置启动参数
                                            process.Start();
                                        }
                                        else if (process.HasExited)
                                        {
                                            // Restarted only once the earlier run has exited, with
                                            // arguments for this PE code and no window. If the
                                            // earlier run is still active, nothing is started for
                                            // this save.
                                            process.StartInfo.CreateNoWindow = true;
                                            process.StartInfo.Arguments = "Bar;TJ;" + RegisterInfoRecordDto.MedicalRegisterDto.PECode + ";" + LoginUserInstanceModel.UserName + ";" + LoginUserInstanceModel.UserCode + ";";      //设置启动参数
                                            process.Start();
                                        }
                                        // Set after Start, so it only affects a later Start on
                                        // this same object.
                                        process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                                    }

                                    //调用导检单打印
                                    error = 5;
                                    if (IsGuidanceSheet)
                                    {
                                        // The report library is put into DLL proxy mode and
                                        // single-tier deployment before the guidance sheet is
                                        // built.
                                        RMIManager.ProxyMode = "DllMode";

                                        var reportManager = new ReportManager();
                                        // All report templates are downloaded on every
                                        // guidance-sheet print, before the report is built.
                                        reportManager.DownloadAllReport();              //自动更新所有的报表

                                        reportManager.DeployMode = EnumReportDeployMode.SingleTierApplication;


                                        List<ReportSqlParameter> reportParams = new List<ReportSqlParameter>();

                                        // The tjbh parameter passes the PE code to the template
                                        // named by the user's DefaultGuidanceSheet.
                                        reportParams.Add(new ReportSqlParameter()
                                        {
                                            Name = "tjbh",
                                            ReplaceString = true,
                                            Value = RegisterInfoRecordDto.MedicalRegisterDto.PECode
                                        });
                                        //导检单
                                        PreparedReport preparedReport =
                                            reportManager.BuildPreparedReport(LoginUserInstanceModel.DefaultGuidanceSheet, "", reportParams);
                                        // The printer is taken by name from the Printer
                                        // application setting.
                                        var name = System.Configuration.ConfigurationManager.AppSettings["Printer"];
                                        preparedReport.Print(name);

                                        // Reloads the register from the server, then sets only the
                                        // exam date, archive code and printed flag before writing
                                        // it back. The update therefore starts from the stored
                                        // copy rather than the form's copy.
                                        RegisterInfoRecordDto.MedicalRegisterDto = await _patientRegisterClientServices.GetMedicalRegisterByIdPECode(RegisterInfoRecordDto.MedicalRegisterDto.PECode);
                                        RegisterInfoRecordDto.MedicalRegisterDto.PEDate = DateTime.Now;
                                        RegisterInfoRecordDto.MedicalRegisterDto.ArchiveCode = RegisterInfoRecordDto.MedicalArchiveDto.ArchiveCode;
                                        RegisterInfoRecordDto.MedicalRegisterDto.GuideSheetPrintFlag = "1";
                                        await _patientRegisterClientServices.UpdatePatientRegister(RegisterInfoRecordDto.MedicalRegisterDto);
                                        // After the register is written, a separate call updates
                                        // the print count for this PE code.
                                        await _patientRegisterClientServices.UpdatePrintingNumber(RegisterInfoRecordDto.MedicalRegisterDto.PECode);
                                    }
                                    // The success notice appears only after every optional
                                    // printing step finished without throwing.
                                    Application.Current.Dispatcher.Invoke(() => NotificationExtensions.SuccessNotificationWindow("提示", "保存成功"));
                                    viewModel.WaitIndicator(false, "数据加载中");
                                }
                                else
                                {
                                    // Reached when the service returns Success false; none of the
                                    // follow-up steps run.
                                    Application.Current.Dispatcher.Invoke(() => NotificationExtensions.FailNotificationWindow("提示", "保存失败"));
                                    viewModel.WaitIndicator(false, "数据加载中");
                                }
                            }
                            catch (Exception e)
                            {
                                // Stage 0 and stage 1 share the save-failure text. Each later
                                // stage has its own text, and all of them append the exception
                                // message.
                                if (error == 1)
                                {
                                    Application.Current.Dispatcher.Invoke(() => NotificationExtensions.FailNotificationWindow("提示", "保存失败：" + e.Message));
                                }
                                else if (error == 2)
                                {
                                    Application.Current.Dispatcher.Invoke(() => NotificationExtensions.FailNotificationWindow("提示", "数据推送失败：" + e.Message));
                                }
                                else if (error == 3)
                                {
                                    Application.Current.Dispatcher.Invoke(() => NotificationExtensions.FailNotificationWindow("提示", "获取病人列表失败：" + e.Message));
                                }
                                else if (error == 4)
                                {
                                    Application.Current.Dispatcher.Invoke(() => NotificationExtensions.FailNotificationWindow("提示", "调用检验打印失败：" + e.Message));
                                }
                                else if (error == 5)
                                {
                                    Application.Current.Dispatcher.Invoke(() => NotificationExtensions.FailNotificationWindow("提示", "打印机调用失败：" + e.Message));
                                }
                                else
                                {
                                    Application.Current.Dispatcher.Invoke(() => NotificationExtensions.FailNotificationWindow("提示", "保存失败：" + e.Message));
                                }
                                // Only the exception message is logged, not the stack trace.
                                Log.Error("保存:" + e.Message);
                                viewModel.WaitIndicator(false, "数据加载中");
                            }
                        });
                        // Runs after every path of the background task, including validation
                        // returns that do not clear the indicator themselves.
                        viewModel.WaitIndicator(false, "数据加载中");
                    }
                    ));

            }
        }


        /// <summary>
        /// 已选体检卡
        /// </summary>
        public List<PEItemCodeDTO> SelectedCombinations
        {
            get => _selectedCombinations;
            set
            {
                // These setters store the value and raise PropertyChanged with the name as a
                // literal string. Renaming a property means changing that string too.
                _selectedCombinations = value;
                RaisePropertyChanged("SelectedCombinations");
            }
        }
        /// <summary>
        /// 选中体检计划
        /// </summary>
        public object SelectedMedicalPlan
        {
            get => _selectedMedicalPlan;
            set
            {
                _selectedMedicalPlan = value;
                RaisePropertyChanged("SelectedMedicalPlan");
            }
        }

        /// <summary>
        /// 跳格距离
        /// </summary>
        public virtual string PackageWidth
        {
            get => _packageWidth;
            set
            {
                _packageWidth = value;
                RaisePropertyChanged("PackageWidth");
            }
        }

        /// <summary>
        /// 查询单位代码
        /// </summary>
        public virtual ObservableCollection<UnitCodeDTO> SearchUnitCodeList
        {
            get { return _searchUnitCodeList; }
            set
            {
                _searchUnitCodeList = value;
                RaisePropertyChanged("SearchUnitCodeList");
            }
        }

        /// <summary>
        /// 单位代码
        /// </summary>
        public virtual List<UnitCodeDTO> UnitCodeList
        {
            get => _unitCodeList;
            set
            {
                _unitCodeList = value;
                RaisePropertyChanged("UnitCodeList");
            }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get => _unit;
            set
            {
                _unit = value;
                // Also copies the unit into the search criteria, and runs SelectUnit with the new
                // value before the change notification is raised.
                RegisterInfoSearchDto.MedicalRegisterDto.UnitNumber = value;
                SelectUnit(value);

                RaisePropertyChanged("Unit");
            }
        }

        /// <summary>
        /// 科室数据集合
        /// </summary>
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
        /// 检索体检卡
        /// </summary>
        public virtual string SearchPackageList
        {
            get { return _searchPackage; }
            set
            {
                _searchPackage = value;
                RaisePropertyChanged("SearchPackageList");
                string sex;
                if (_sex)
                {
                    sex = ExtensionsConvert.EnumValueToString(SexEnum.男);
                }
                else
                {
                    sex = ExtensionsConvert.EnumValueToString(SexEnum.女);
                }

                // Every assignment reruns the plan search with the new text.
                SearchMedicalPlan(_searchPackage);
            }
        }

        /// <summary>
        /// 检索体检卡
        /// </summary>
        public virtual string SearchItemsList
        {
            get { return _searchItems; }
            set
            {
                _searchItems = value;
                RaisePropertyChanged("SearchItemsList");
                // Every assignment reruns the project code search with the new text.
                SearchProjectCode(value);
            }
        }

        /// <summary>
        /// 检索已选项目
        /// </summary>
        public virtual string SearchSelectedItemsList
        {
            get { return _searchSelectedItems; }
            set
            {
                _searchSelectedItems = value;
                RaisePropertyChanged("SearchSelectedItemsList");
                // Every assignment refilters the selected items with the new text.
                SearchSelectedItems(value);
            }
        }

        /// <summary>
        /// 已选项目总金额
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

        /// <summary>
        /// 筛选单位体检的项目
        /// </summary>
        public virtual ObservableCollection<string> ItemsMenus
        {
            get { return _itemsMenus; }
            set
            {
                _itemsMenus = value;
                RaisePropertyChanged("ItemsMenus");
            }
        }


        /// <summary>
        /// 单位关联项目组
        /// </summary>
        public virtual List<UnitGroupDTO> UnitGroupList
        {
            get { return _unitGroupDTOList; }
            set
            {
                _unitGroupDTOList = value;
                RaisePropertyChanged("UnitGroupList");
            }
        }

        /// <summary>
        /// 查询单位项目组
        /// </summary>
        public virtual ObservableCollection<UnitGroupDTO> SearchUnitGroupDTOList
        {
            get { return _searchUnitGroupDTOList; }
            set
            {
                _searchUnitGroupDTOList = value;
                RaisePropertyChanged("SearchUnitGroupDTOList");
            }
        }

        /// <summary>
        /// 项目代码
        /// </summary>
        public virtual List<PEItemCodeDTO> ProjectCodeDtos
        {
            get { return _projectCodeDtos; }
            set
            {
                _projectCodeDtos = value;
                RaisePropertyChanged("ProjectCodeDtos");
            }
        }


        /// <summary>
        /// 单位部门
        /// </summary>
        public virtual List<UnitDeptCodeDTO> UnitDeptCodeList
        {
            get { return _unitDeptCodeDTOList; }
            set
            {
                _unitDeptCodeDTOList = value;
                RaisePropertyChanged("UnitDeptCodeList");
            }
        }

        /// <summary>
        /// 从his获取的项目组合明细
        /// </summary>
        public virtual List<PEItemGroupRelaDTO> CombinationDetails
        {
            get { return _combinationDetails; }
            set
            {
                _combinationDetails = value;
                RaisePropertyChanged("CombinationDetails");
            }
        }


        /// <summary>
        /// 互斥对比集合
        /// </summary>
        public virtual List<HISContrastDTO> HISContrast
        {
            get { return _hISContrast; }
            set
            {
                _hISContrast = value;
                RaisePropertyChanged("HISContrast");
            }
        }

        /// <summary>
        /// 反填数据集合
        /// </summary>
        public virtual List<MedicalRecordDetailDTO> DataRecordDetails
        {
            get { return _dataRecordDetails; }
            set
            {
                _dataRecordDetails = value;
                RaisePropertyChanged("DataRecordDetails");
            }
        }

        /// <summary>
        /// 登记信息集合
        /// </summary>
        public RegisterInfoDTO RegisterInfoRecordDto
        {
            get { return _registerInfoRecordDto; }
            set
            {
                // Only replacing the whole object raises this notification. The save command
                // changes nested members such as MedicalArchiveDto directly, which does not go
                // through this setter.
                _registerInfoRecordDto = value;
                RaisePropertyChanged("RegisterInfoRecordDto");
            }
        }
    }
}
