/*
 * Saves a health-check registration from the form, then brings the hospital's charge applications
 * into line with the chosen items. SaveChargeDetailedDtos first reads the server's current
 * summaries, result details and charge rows for the PECode. It then fills in missing charge rows
 * and age defaults, checks the form field by field, and copies the server's doctor-entered data
 * into the local DTOs before sending the registration. After a successful save it reloads the
 * archive, uploads the head picture, and, only for one hospital code, sends new, updated or
 * cancelled applications to HIS. It then refreshes the list and may launch a barcode program or
 * print a guidance sheet. A stage counter, error, picks the failure message shown by the catch
 * block.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.Infrastructure.Common.Valid;
using VELRINIX.PEIS.ClientInfrastructure.Model.HIS;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.DTO.BookingSystem.Picture;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.WebFramework.Enums;
using Newtonsoft.Json;
using NLog;
using NLog.Fluent;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using PE.WebAPI.Models;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class InformationListViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// 主窗口（加载指示）
        /// </summary>
        private MainWindowViewModel mainWindowViewModel => ViewModelLocator.MainWindowViewModel;

        /// <summary>
        /// Runs the whole save in one pass, and any check that fails stops it with a return. By the
        /// time a check runs, earlier steps have already changed ChargeDetailedDtos, the age
        /// fields, CheckType and Sex in memory. Those changes stay even when a later check stops
        /// the save. Every user message is sent through the application dispatcher, so the
        /// notification window opens on the UI thread whichever thread reaches that point.
        /// </summary>
        public async Task SaveChargeDetailedDtos()
        {
            // Stage marker that the catch block reads to word its message. It is 0 before the
            // save, 1 while SavePatientRegister runs, and 2 from a successful save through the
            // whole HIS section. It becomes 3 for the list refresh, 4 for the barcode launcher and
            // 5 for guidance-sheet printing. Any other value falls through to the plain "save
            // failed" text.
            int error = 0;
            try
            {
                // These three reads happen before validation and before the save, so they hold the
                // server state as it was before this save. The summaries and details are copied
                // back into the form DTOs further down. The summaries also serve later as the list
                // of items already registered. The charge rows provide HisApplyNo values, which
                // control the cancellations.
                var medicalSummaryDtos = await _medicalSummaryClientServices.GetMedicalSummaryListByIdPECode(this.RegisterInfoRecordDto.MedicalRegisterDto.PECode);
                var medicalRecordDetailDtos = await _medicalRecordDetailClientServices.GetMedicalRecordDetailListByIdPECode(
                    this.RegisterInfoRecordDto.MedicalRegisterDto.PECode);
                var chargeDetaileds = await _chargeDetailedClientServices.GetChargeDetaileds(this.RegisterInfoRecordDto.MedicalRegisterDto.PECode);
                // Adds charge rows only when the number of charge rows differs from the number of
                // summary items. In that case each selected item whose ItemNumber has no charge
                // row gets a new one with ItemType "2". For example, with 3 charge rows and 4
                // summaries, selecting items A and B where A already has a row adds only B. When
                // the counts are equal, no rows are added.
                if (this.ChargeDetailedDtos.Count != this.RegisterInfoRecordDto.MedicalSummaryDtos.Count)
                    foreach (var selectedProjectCode in SelectedItems)
                    {
                        // Looks up an existing charge row by item code so that re-saving does not
                        // add a duplicate.
                        var charge = this.ChargeDetailedDtos.FirstOrDefault(q => q.ItemCode == selectedProjectCode.ItemNumber);
                        if (charge == null)
                        {
                            var chargeDetailedDto = new ChargeDetailedDTO()
                            {
                                PECode = this.RegisterInfoRecordDto
                                    .MedicalRegisterDto.PECode,
                                ItemCode = selectedProjectCode.ItemNumber,
                                ItemName = selectedProjectCode.EntryName,
                                ItemType = "2",
                                DeptCode = selectedProjectCode.DepartmentCode
                            };
                            this.ChargeDetailedDtos.Add(chargeDetailedDto);
                        }
                    }
                if (chargeDetaileds.Count > 0)
                {
                    foreach (var chargeDetailed in chargeDetaileds)
                    {
                        // The server's ItemCode is trimmed before comparing, because local codes
                        // are matched without padding. Copying HisApplyNo marks the row as already
                        // applied in HIS. The HIS section below sends a new application only for
                        // rows whose HisApplyNo is still null.
                        ChargeDetailedDTO chargeDetailedDto = this.ChargeDetailedDtos.FirstOrDefault(q => q.ItemCode == chargeDetailed.ItemCode.Trim());
                        if (chargeDetailedDto != null)
                        {
                            chargeDetailedDto.HisApplyNo = chargeDetailed.HisApplyNo;
                        }
                    }
                }
                // Empty age strings become "0" before the save, so the registration is never sent
                // with blank age parts.
                if (string.IsNullOrEmpty(this.RegisterInfoRecordDto.DamageAgeYear))
                {
                    this.RegisterInfoRecordDto.DamageAgeYear = "0";
                }
                if (string.IsNullOrEmpty(this.RegisterInfoRecordDto.DamageAgeMonth))
                {
                    this.RegisterInfoRecordDto.DamageAgeMonth = "0";
                }
                if (string.IsNullOrEmpty(this.RegisterInfoRecordDto.AllAgeMonth))
                {
                    this.RegisterInfoRecordDto.AllAgeMonth = "0";
                }
                if (string.IsNullOrEmpty(this.RegisterInfoRecordDto.AllAgeYear))
                {
                    this.RegisterInfoRecordDto.AllAgeYear = "0";
                }
                // Every save through this method marks the registration as a first examination,
                // whatever CheckType it had before.
                this.RegisterInfoRecordDto.MedicalRegisterDto.CheckType = CheckTypeEnum.FirstExamination.EnumValueToString();
                // Runs before the required-field checks. If another archive with the same
                // certificate number has a different non-null name, the user must confirm
                // overwriting it. Cancel ends the method before anything is saved.
                if (!string.IsNullOrEmpty(this.RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                {
                    var medicalArchive1 = await _medicalArchiveClientServices.GetMedicalArchiveByIdCardNo(this.RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo);
                    if (medicalArchive1.Name != null && medicalArchive1.Name != this.RegisterInfoRecordDto.MedicalArchiveDto.Name)
                    {
                        if (System.Windows.Forms.MessageBox.Show("身份证和姓名不一致，是否覆盖？ ", "对话框标题", MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Question) == DialogResult.Cancel) return;
                    }
                }

                // The required-field checks start here. They run in a fixed order: unit, name,
                // certificate number, birthday, phone, phone length, then the format for each
                // certificate type. Only the first failing check is reported.
                if (string.IsNullOrEmpty(this.RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber))
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        Extensions.NotificationExtensions.WarningNotificationWindow("提示", "单位不能为空");
                    });

                    return;
                }
                if (string.IsNullOrEmpty(this.RegisterInfoRecordDto.MedicalArchiveDto.Name))
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        Extensions.NotificationExtensions.WarningNotificationWindow("提示", "姓名不能为空");
                    });

                    return;
                }

                // An empty certificate number is accepted only when CertificatesType is the
                // literal "88". For every other type, including an empty type, it is rejected.
                if (string.IsNullOrEmpty(this.RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo)
                    && this.RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType != "88")
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        Extensions.NotificationExtensions.WarningNotificationWindow("提示", "证件号码不能为空");
                    });

                    return;
                }

                // A Birthday still holding default(DateTime) (year 1, January 1) counts as not
                // entered.
                if (this.RegisterInfoRecordDto.MedicalArchiveDto.Birthday == default(DateTime))
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        Extensions.NotificationExtensions.WarningNotificationWindow("提示", "出生年月不能为空");
                    });

                    return;
                }

                if (string.IsNullOrEmpty(this.RegisterInfoRecordDto.MedicalArchiveDto.ContactNumber))
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        Extensions.NotificationExtensions.WarningNotificationWindow("提示", "联系电话不能为空");
                    });

                    return;
                }
                // Only the length is checked: exactly 11 characters passes and the content is not
                // examined. A 10-character number is rejected, and so is a 12-character one.
                if (this.RegisterInfoRecordDto.MedicalArchiveDto.ContactNumber.Length != 11)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        Extensions.NotificationExtensions.WarningNotificationWindow("提示", "联系电话格式有误");
                    });

                    return;
                }


                // Types "01" and "02" both go through VerifyIDCardNo, so they accept the same
                // number format.
                if (this.RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "01"
                    && !Valid.VerifyIDCardNo(this.RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        Extensions.NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误");
                    });

                    return;
                }

                if (this.RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "02"
                    && !Valid.VerifyIDCardNo(this.RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        Extensions.NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误");
                    });

                    return;
                }

                // Each remaining type has its own validator, and the warning shows a sample of the
                // expected format. A type not listed here, other than "88" with an empty number,
                // passes without a format check.
                if (this.RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "03"
                    && !Valid.VerifyofPassportCardNo(this.RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        Extensions.NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误（示例：E00000001）");
                    });

                    return;
                }

                if (this.RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "04"
                    && !Valid.VerifyofFicialCardNo(this.RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        Extensions.NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误（示例：甘字第0100000号）");
                    });

                    return;
                }

                if (this.RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "06"
                    && !Valid.VerifyofHongKongAndMacaoCardNo(this.RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        Extensions.NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误（示例：M10000000）");
                    });

                    return;
                }

                if (this.RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "07"
                    && !Valid.VerifyofTaiWanCardNo(this.RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        Extensions.NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误（示例：10000000(B)）");
                    });

                    return;
                }

                // Registrations whose PEStatus is anything other than 0 or 1 cannot have their
                // items changed. The only exception is the user whose UserId equals the literal
                // compared here. The message includes the person's name and says the final check
                // must be cancelled first.
                if (this.RegisterInfoRecordDto.MedicalRegisterDto.PEStatus != 1 && this.RegisterInfoRecordDto.MedicalRegisterDto.PEStatus != 0 &&
                    LoginUserInstanceModel.UserId != "100025")
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        Extensions.NotificationExtensions.WarningNotificationWindow("提示", this.RegisterInfoRecordDto.MedicalArchiveDto.Name + "已经完成总检了,需要取消总检才能修改项目,需要修改请联系总检医生取消总检");
                    });

                    return;
                }

                // Sets IsRecheck to 1 only when the form flag is on; when the flag is off the DTO
                // keeps whatever value it already had.
                if (this.IsRecheck)
                {
                    this.RegisterInfoRecordDto.IsRecheck = 1;
                }

                // The sex toggle is a boolean: true saves the male enum value, false saves the
                // female one, so there is no "unknown" value from this form.
                if (SexSelected)
                    this.RegisterInfoRecordDto.MedicalArchiveDto.Sex = SexEnum.Male.EnumToInt();
                else
                {
                    this.RegisterInfoRecordDto.MedicalArchiveDto.Sex = SexEnum.Female.EnumToInt();
                }

                // An empty selection stops the save here, but the charge rows added earlier in
                // this method remain in ChargeDetailedDtos.
                if (this.SelectedItems.Count() == 0)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        Extensions.NotificationExtensions.WarningNotificationWindow("提示", "未选择项目");
                    });

                    return;
                }

                // Overwrites summary, proposal, doctor, date, status and report fields of each
                // local summary with the server's values, matched on CombinationNumber.
                // Doctor-side data entered since the form loaded is therefore sent back unchanged.
                // Local items with no server match, such as newly selected ones, keep their own
                // values.
                foreach (var medicalSummaryDto in this.RegisterInfoRecordDto.MedicalSummaryDtos)
                {
                    var medicalSummary =
                        medicalSummaryDtos.FirstOrDefault(q => q.CombinationNumber == medicalSummaryDto.CombinationNumber);
                    if (medicalSummary != null)
                    {
                        medicalSummaryDto.Summary = medicalSummary.Summary;
                        medicalSummaryDto.Proposal = medicalSummary.Proposal;
                        medicalSummaryDto.SettlementMark =
                            medicalSummary.SettlementMark;
                        medicalSummaryDto.SummaryDoctor =
                            medicalSummary.SummaryDoctor;
                        medicalSummaryDto.SummaryDoctorName =
                            medicalSummary.SummaryDoctorName;
                        medicalSummaryDto.SummaryDate =
                            medicalSummary.SummaryDate;
                        medicalSummaryDto.ForcedEnd =
                            medicalSummary.ForcedEnd;
                        medicalSummaryDto.Operator =
                            medicalSummary.Operator;
                        medicalSummaryDto.OperatorName =
                            medicalSummary.OperatorName;
                        medicalSummaryDto.InspectionFindings =
                            medicalSummary.InspectionFindings;
                        medicalSummaryDto.InspectionGroupDescription =
                            medicalSummary.InspectionGroupDescription;
                        medicalSummaryDto.ConsolidatedProject =
                            medicalSummary.ConsolidatedProject;
                        medicalSummaryDto.PictureStatus =
                            medicalSummary.PictureStatus;
                        medicalSummaryDto.Reviser =
                            medicalSummary.Reviser;
                        medicalSummaryDto.ModificationDate =
                            medicalSummary.ModificationDate;
                        medicalSummaryDto.ReportStatus =
                            medicalSummary.ReportStatus;
                    }
                }
                // Same refresh for result details, matched on ProjectNumber. Results, units,
                // abnormal flags, examining doctor and inspection date come from the server copy
                // read at the start of the method.
                foreach (var medicalRecordDetailDto in this.RegisterInfoRecordDto.MedicalRecordDetailDtos)
                {
                    var medicalRecordDetail =
                        medicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailDto.ProjectNumber);
                    if (medicalRecordDetail != null)
                    {
                        medicalRecordDetailDto.Result = medicalRecordDetail.Result;
                        medicalRecordDetailDto.ProjectUnit =
                            medicalRecordDetail.ProjectUnit;
                        medicalRecordDetailDto.AbnormalSign =
                            medicalRecordDetail.AbnormalSign;
                        medicalRecordDetailDto.AbnormalPrompt =
                            medicalRecordDetail.AbnormalPrompt;
                        medicalRecordDetailDto.ExaminationDoctor =
                            medicalRecordDetail.ExaminationDoctor;
                        medicalRecordDetailDto.ExaminingDoctorName =
                            medicalRecordDetail.ExaminingDoctorName;
                        medicalRecordDetailDto.InspectionDate =
                            medicalRecordDetail.InspectionDate;
                    }
                }
                // Records the logged-in user's code as the registrant on every save.
                this.RegisterInfoRecordDto.MedicalRegisterDto.Registrant = LoginUserInstanceModel.UserCode;
                // RegisterType is chosen by plan name and then overridden by PEType, so the last
                // matching rule wins. A plan named "健康证" (health certificate) gives
                // PublicHealthCertificate and "公务员" (civil servant) gives CivilServant. When
                // PEType is false the type becomes MedicalTest whatever the plan. A null plan
                // skips both name checks.
                if (this.RegisterInfoRecordDto.MedicalPlanTypeDto?.MedicalPlanName == "健康证")
                {
                    this.RegisterInfoRecordDto.MedicalRegisterDto.RegisterType = RegisterTypeEnum.PublicHealthCertificate.EnumToInt();
                }
                if (this.RegisterInfoRecordDto.MedicalPlanTypeDto?.MedicalPlanName == "公务员")
                {
                    this.RegisterInfoRecordDto.MedicalRegisterDto.RegisterType = RegisterTypeEnum.CivilServant.EnumToInt();
                }
                if (!this.PEType)
                {
                    this.RegisterInfoRecordDto.MedicalRegisterDto.RegisterType = RegisterTypeEnum.MedicalTest.EnumToInt();
                }
                // From here until the save returns, an exception is reported as a failed save
                // together with its message.
                error = 1;
                var saveResult = await _patientRegisterClientServices.SavePatientRegister(this.RegisterInfoRecordDto);
                // Error stage 2 covers everything from the reload through the HIS sync, so
                // exceptions there are shown as "data push failed". The register is read back only
                // to get its ArchiveCode. The archive is then replaced with the server copy, so
                // later steps use the archive code the server assigned.
                if (saveResult.Success)
                {
                    error = 2;
                    var medicalRegister =
                        await _patientRegisterClientServices.GetMedicalRegisterByIdPECode(
                            this.RegisterInfoRecordDto.MedicalRegisterDto
                                .PECode);
                    this.RegisterInfoRecordDto.MedicalArchiveDto =
                        await _medicalArchiveClientServices.GetMedicalArchiveByIdArchiveCode(medicalRegister.ArchiveCode);

                    // Copies results from DataRecordDetails into the matching result details by
                    // ProjectNumber. This happens after SavePatientRegister was called, so these
                    // values are not part of that request.
                    foreach (var dataRecordDetail in this.DataRecordDetails)
                    {
                        var medicalRecordDetail = this.RegisterInfoRecordDto.MedicalRecordDetailDtos
                            .FirstOrDefault(q => q.ProjectNumber == dataRecordDetail.ProjectNumber);
                        if (medicalRecordDetail != null)
                        {
                            medicalRecordDetail.Result = dataRecordDetail.Result;
                        }
                    }

                    // Converts the WPF head picture to a GDI+ bitmap and uploads it as BMP bytes,
                    // keyed by the reloaded ArchiveCode and the PECode. Both branches do the same
                    // conversion and differ only in the thread they run on.
                    if (this.HeadPicture != null)
                    {
                        BitmapSource image = null;
                        if (HeadPicture != null)
                        {
                            image = (BitmapSource)HeadPicture;
                        }

                        // BitmapSource 转 Bitmap

                        if (image.Dispatcher == null)
                        {
                            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(image.PixelWidth, image.PixelHeight,
                                System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                            // Both sides use 32bpp premultiplied ARGB, so CopyPixels can write
                            // straight into the locked bitmap memory. Int32Rect.Empty copies the
                            // whole image. The buffer size is Height × Stride, for example 100
                            // rows × 400 bytes = 40,000 bytes for a 100-pixel-wide image.
                            var data = bitmap.LockBits(
                                new System.Drawing.Rectangle(System.Drawing.Point.Empty, bitmap.Size),
                                System.Drawing.Imaging.ImageLockMode.WriteOnly,
                                System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                            image.CopyPixels(
                                System.Windows.Int32Rect.Empty,
                                data.Scan0,
                                data.Height * data.Stride,
                                data.Stride);
                            // The bits must be unlocked before Save, because GDI+ cannot encode a
                            // bitmap while its memory is locked.
                            bitmap.UnlockBits(data);

                            MemoryStream ms = new MemoryStream();
                            bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                            byte[] bytes = ms.GetBuffer();
                            ms.Close();

                            HeadPortraitDTO headPortraitDto = new HeadPortraitDTO()
                            {
                                ArchiveCode = this.RegisterInfoRecordDto.MedicalArchiveDto
                                    .ArchiveCode,
                                PECode = this.RegisterInfoRecordDto
                                    .MedicalRegisterDto
                                    .PECode,
                                Picture = bytes
                            };
                            await _headPortraitClientServices.SaveHeadPortrait(headPortraitDto);
                        }
                        else
                        {
                            image.Dispatcher.Invoke(new Action(() =>
                            {
                                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(image.PixelWidth, image.PixelHeight,
                                    System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                                var data = bitmap.LockBits(
                                    new System.Drawing.Rectangle(System.Drawing.Point.Empty, bitmap.Size),
                                    System.Drawing.Imaging.ImageLockMode.WriteOnly,
                                    System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                                image.CopyPixels(
                                    System.Windows.Int32Rect.Empty,
                                    data.Scan0,
                                    data.Height * data.Stride,
                                    data.Stride);
                                bitmap.UnlockBits(data);

                                MemoryStream ms = new MemoryStream();
                                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                                byte[] bytes = ms.GetBuffer();
                                ms.Close();

                                HeadPortraitDTO headPortraitDto = new HeadPortraitDTO()
                                {
                                    ArchiveCode = this.RegisterInfoRecordDto.MedicalArchiveDto
                                        .ArchiveCode,
                                    PECode = this.RegisterInfoRecordDto
                                        .MedicalRegisterDto
                                        .PECode,
                                    Picture = bytes
                                };
                                _headPortraitClientServices.SaveHeadPortrait(headPortraitDto);
                            }));
                        }
                    }
                }
                else
                {
                    // When the save reports failure, nothing after this point runs: no head
                    // picture, no HIS sync and no printing. The wait indicator is turned off here
                    // because this path returns without reaching the end of the method.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        Extensions.NotificationExtensions.FailNotificationWindow("提示", "保存失败");
                    });
                    this.mainWindowViewModel.WaitIndicator(false, "数据加载中");
                    return;
                }

                #region   保存收费细目

                // HIS charge syncing runs only when the logged-in hospital code equals this
                // literal. For every other hospital the whole region is skipped, and
                // SaveChargeDetaileds is not called by this method.
                if (LoginUserInstanceModel.Hospital == "WELNOLIN")
                {
                    // Picks between two HIS protocols. A plan price of 0, or PEType false, uses
                    // the CheckAppInfo/ExamAppInfo calls. Any other case uses HisApplyNew and
                    // hisApplyCancel. If MedicalPlanTypeDto is null, Price?.== 0 is false, so the
                    // choice depends on PEType alone.
                    if (this.RegisterInfoRecordDto.MedicalPlanTypeDto?.Price == 0 || !this.PEType)
                    {
                        this.log.Info("体检编号" + this.RegisterInfoRecordDto.MedicalRegisterDto.PECode + "套餐名称:" + this.RegisterInfoRecordDto.MedicalPlanTypeDto?.MedicalPlanName);
                        // medicalSummaryDtos was read before the save, so Count 0 means the server
                        // had no items for this PECode. In that case every charge row without a
                        // HisApplyNo is treated as a new application.
                        if (medicalSummaryDtos.Count == 0)
                        {
                            foreach (var chargeDetailedDto in ChargeDetailedDtos)
                            {
                                if (chargeDetailedDto.HisApplyNo == null)
                                {
                                    // Maps the health-check item code to the HIS charge item code
                                    // through HISContrast. Rows with no mapping are skipped
                                    // without any message.
                                    var itemCode = this.HISContrast
                                        .FirstOrDefault(q => q.ProjectNumber == chargeDetailedDto.ItemCode)?.ChargeItemCode;

                                    if (itemCode != null)
                                    {
                                        // Builds the application: applying department "171", the
                                        // logged-in user as applying doctor, and the executing
                                        // department looked up in HIS by charge item code. It also
                                        // carries the patient, archive and unit data, and status
                                        // "FD". The first branch sets ContactNumber only, while
                                        // the later branches also copy the number into
                                        // PhoneNumber.
                                        CheckAppInfoAddModel checkAppInfoAddModel = new CheckAppInfoAddModel();
                                        checkAppInfoAddModel.applyDeptCode = "171";
                                        checkAppInfoAddModel.applyDoctorName = LoginUserInstanceModel.UserName;
                                        checkAppInfoAddModel.applyDoctorCode = LoginUserInstanceModel.UserCode;
                                        checkAppInfoAddModel.execDeptCode = await this._hISBasicDicClientServices.GetDeptInfo(itemCode);
                                        checkAppInfoAddModel.ItemCode = itemCode;
                                        checkAppInfoAddModel.ItemName = chargeDetailedDto.ItemName;
                                        checkAppInfoAddModel.quantity = "1";
                                        checkAppInfoAddModel.Name = this.RegisterInfoRecordDto.MedicalArchiveDto.Name;
                                        checkAppInfoAddModel.medicalNo = this.RegisterInfoRecordDto.MedicalRegisterDto.PECode;
                                        checkAppInfoAddModel.IdCardNo = this.RegisterInfoRecordDto.MedicalArchiveDto.IdCardNo;
                                        checkAppInfoAddModel.ContactNumber = this.RegisterInfoRecordDto.MedicalArchiveDto.ContactNumber;
                                        checkAppInfoAddModel.Sex = this.RegisterInfoRecordDto.MedicalArchiveDto.Sex;
                                        checkAppInfoAddModel.Birthday = this.RegisterInfoRecordDto.MedicalArchiveDto.Birthday;
                                        checkAppInfoAddModel.Address = this.RegisterInfoRecordDto.MedicalArchiveDto.Address;
                                        checkAppInfoAddModel.MaritalStatus = this.RegisterInfoRecordDto.MedicalArchiveDto.MaritalStatus.ToInt();
                                        checkAppInfoAddModel.PECount = this.RegisterInfoRecordDto.MedicalRegisterDto.PECount.ToString();
                                        checkAppInfoAddModel.ArchiveCode = this.RegisterInfoRecordDto.MedicalArchiveDto.ArchiveCode;
                                        checkAppInfoAddModel.UnitNumber = this.RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber;
                                        checkAppInfoAddModel.PEItemCode = chargeDetailedDto.ItemCode;
                                        checkAppInfoAddModel.StatusCode = "FD";
                                        // The department type of the row's DeptCode decides the
                                        // endpoint. An examination department uses ExamAppInfoAdd
                                        // and a lab department uses CheckAppInfoAdd. Any other
                                        // type sends nothing for the row. A response Code other
                                        // than 1 stops the method, and applications already sent
                                        // for earlier rows stay in HIS.
                                        if (DepartmentCodeList.FirstOrDefault(q => q.DeptCode == chargeDetailedDto.DeptCode).DeptType == DeptTypeEnum.检查科室.EnumValueToString())
                                        {
                                            var data = await _hisApplyClientServices.ExamAppInfoAdd(checkAppInfoAddModel);
                                            if (data.Code != 1)
                                            {
                                                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                                {
                                                    Extensions.NotificationExtensions.FailNotificationWindow("提示", "保存失败");
                                                });
                                                this.mainWindowViewModel.WaitIndicator(false, "数据加载中");
                                                return;
                                            }
                                        }

                                        if (DepartmentCodeList.FirstOrDefault(q => q.DeptCode == chargeDetailedDto.DeptCode).DeptType == DeptTypeEnum.检验科室.EnumValueToString())
                                        {
                                            var data = await _hisApplyClientServices.CheckAppInfoAdd(checkAppInfoAddModel);
                                            if (data.Code != 1)
                                            {
                                                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                                {
                                                    Extensions.NotificationExtensions.FailNotificationWindow("提示", "保存失败");
                                                });
                                                this.mainWindowViewModel.WaitIndicator(false, "数据加载中");
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The server already had items. For each charge row, the matching
                            // server summary is removed from medicalSummaryDtos, whether or not an
                            // application is sent. After this loop the list holds only server
                            // items that no charge row covers any more. For example, server items
                            // A, B, C with charge rows A, B, D leave just C.
                            foreach (var chargeDetailedDto in ChargeDetailedDtos)
                            {
                                var medicalSummaryDto = medicalSummaryDtos.FirstOrDefault(q => q.CombinationNumber == chargeDetailedDto.ItemCode);
                                // Only rows that have never been applied, with a null HisApplyNo,
                                // are sent. Rows already applied just drop their summary from the
                                // list.
                                if (chargeDetailedDto.HisApplyNo == null)
                                {
                                    var itemCode = this.HISContrast
                                            .FirstOrDefault(q => q.ProjectNumber == chargeDetailedDto.ItemCode)?.ChargeItemCode;

                                    if (itemCode != null)
                                    {
                                        CheckAppInfoAddModel checkAppInfoAddModel = new CheckAppInfoAddModel();
                                        checkAppInfoAddModel.applyDeptCode = "171";
                                        checkAppInfoAddModel.applyDoctorName = LoginUserInstanceModel.UserName;
                                        checkAppInfoAddModel.applyDoctorCode = LoginUserInstanceModel.UserCode;
                                        checkAppInfoAddModel.execDeptCode = await this._hISBasicDicClientServices.GetDeptInfo(itemCode);
                                        checkAppInfoAddModel.ItemCode = itemCode;
                                        checkAppInfoAddModel.ItemName = chargeDetailedDto.ItemName;
                                        checkAppInfoAddModel.quantity = "1";
                                        checkAppInfoAddModel.Name = this.RegisterInfoRecordDto.MedicalArchiveDto.Name;
                                        checkAppInfoAddModel.medicalNo = this.RegisterInfoRecordDto.MedicalRegisterDto.PECode;
                                        checkAppInfoAddModel.IdCardNo = this.RegisterInfoRecordDto.MedicalArchiveDto.IdCardNo;
                                        checkAppInfoAddModel.PhoneNumber = this.RegisterInfoRecordDto.MedicalArchiveDto.ContactNumber;
                                        checkAppInfoAddModel.ContactNumber = this.RegisterInfoRecordDto.MedicalArchiveDto.ContactNumber;
                                        checkAppInfoAddModel.Sex = this.RegisterInfoRecordDto.MedicalArchiveDto.Sex;
                                        checkAppInfoAddModel.Birthday = this.RegisterInfoRecordDto.MedicalArchiveDto.Birthday;
                                        checkAppInfoAddModel.Address = this.RegisterInfoRecordDto.MedicalArchiveDto.Address;
                                        checkAppInfoAddModel.MaritalStatus = this.RegisterInfoRecordDto.MedicalArchiveDto.MaritalStatus.ToInt();
                                        checkAppInfoAddModel.PECount = this.RegisterInfoRecordDto.MedicalRegisterDto.PECount.ToString();
                                        checkAppInfoAddModel.ArchiveCode = this.RegisterInfoRecordDto.MedicalArchiveDto.ArchiveCode;
                                        checkAppInfoAddModel.UnitNumber = this.RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber;
                                        checkAppInfoAddModel.PEItemCode = chargeDetailedDto.ItemCode;
                                        checkAppInfoAddModel.StatusCode = "FD";
                                        // Same routing by department type as in the first branch.
                                        // An examination department uses ExamAppInfoAdd and a lab
                                        // department uses CheckAppInfoAdd, and any Code other than
                                        // 1 ends the method.
                                        if (DepartmentCodeList.FirstOrDefault(q => q.DeptCode == chargeDetailedDto.DeptCode).DeptType == DeptTypeEnum.检查科室.EnumValueToString())
                                        {
                                            var data = await _hisApplyClientServices.ExamAppInfoAdd(checkAppInfoAddModel);
                                            if (data.Code != 1)
                                            {
                                                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                                {
                                                    Extensions.NotificationExtensions.FailNotificationWindow("提示", "保存失败");
                                                });
                                                this.mainWindowViewModel.WaitIndicator(false, "数据加载中");
                                                return;
                                            }
                                        }

                                        if (DepartmentCodeList.FirstOrDefault(q => q.DeptCode == chargeDetailedDto.DeptCode).DeptType == DeptTypeEnum.检验科室.EnumValueToString())
                                        {
                                            var data = await _hisApplyClientServices.CheckAppInfoAdd(checkAppInfoAddModel);
                                            if (data.Code != 1)
                                            {
                                                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                                {
                                                    Extensions.NotificationExtensions.FailNotificationWindow("提示", "保存失败");
                                                });
                                                this.mainWindowViewModel.WaitIndicator(false, "数据加载中");
                                                return;
                                            }
                                        }
                                    }
                                    // Removal happens even when the row had no HIS mapping, so an
                                    // unmapped item never reaches the cancellation loop below.
                                    medicalSummaryDtos.Remove(medicalSummaryDto);
                                }
                                else
                                {
                                    medicalSummaryDtos.Remove(medicalSummaryDto);
                                }
                            }

                            // Each server item left over is sent back to HIS with status "CA".
                            // DocumentNo is taken from the server charge row with the same code,
                            // when one exists. The item name comes from ProjectCodeKeepList, and
                            // the department type comes from the summary's own DepartmentCode.
                            foreach (var medicalSummary in medicalSummaryDtos)
                            {
                                var itemCode = this.HISContrast
                                    .FirstOrDefault(q => q.ProjectNumber == medicalSummary.CombinationNumber)?.ChargeItemCode;
                                var chargeDetailed = chargeDetaileds.FirstOrDefault(q => q.ItemCode == medicalSummary.CombinationNumber);
                                if (itemCode != null)
                                {
                                    CheckAppInfoAddModel checkAppInfoAddModel = new CheckAppInfoAddModel();
                                    checkAppInfoAddModel.applyDeptCode = "171";
                                    checkAppInfoAddModel.applyDoctorName = LoginUserInstanceModel.UserName;
                                    checkAppInfoAddModel.applyDoctorCode = LoginUserInstanceModel.UserCode;
                                    checkAppInfoAddModel.execDeptCode = await this._hISBasicDicClientServices.GetDeptInfo(itemCode);
                                    checkAppInfoAddModel.ItemCode = itemCode;
                                    checkAppInfoAddModel.ItemName = this.ProjectCodeKeepList
                                        .FirstOrDefault(q => q.ItemNumber == medicalSummary.CombinationNumber).EntryName;
                                    checkAppInfoAddModel.quantity = "1";
                                    checkAppInfoAddModel.Name = this.RegisterInfoRecordDto.MedicalArchiveDto.Name;
                                    checkAppInfoAddModel.medicalNo = this.RegisterInfoRecordDto.MedicalRegisterDto.PECode;
                                    checkAppInfoAddModel.IdCardNo = this.RegisterInfoRecordDto.MedicalArchiveDto.IdCardNo;
                                    checkAppInfoAddModel.PhoneNumber = this.RegisterInfoRecordDto.MedicalArchiveDto.ContactNumber;
                                    checkAppInfoAddModel.ContactNumber = this.RegisterInfoRecordDto.MedicalArchiveDto.ContactNumber;
                                    checkAppInfoAddModel.Sex = this.RegisterInfoRecordDto.MedicalArchiveDto.Sex;
                                    checkAppInfoAddModel.Birthday = this.RegisterInfoRecordDto.MedicalArchiveDto.Birthday;
                                    checkAppInfoAddModel.Address = this.RegisterInfoRecordDto.MedicalArchiveDto.Address;
                                    checkAppInfoAddModel.MaritalStatus = this.RegisterInfoRecordDto.MedicalArchiveDto.MaritalStatus.ToInt();
                                    checkAppInfoAddModel.PECount = this.RegisterInfoRecordDto.MedicalRegisterDto.PECount.ToString();
                                    checkAppInfoAddModel.ArchiveCode = this.RegisterInfoRecordDto.MedicalArchiveDto.ArchiveCode;
                                    checkAppInfoAddModel.UnitNumber = this.RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber;
                                    checkAppInfoAddModel.PEItemCode = medicalSummary.CombinationNumber;
                                    checkAppInfoAddModel.StatusCode = "CA";
                                    checkAppInfoAddModel.DocumentNo = chargeDetailed?.HisApplyNo;
                                    var departmentCode = DepartmentCodeList.FirstOrDefault(q => q.DeptCode == medicalSummary.DepartmentCode);
                                    // For leftover items, an examination department again uses
                                    // ExamAppInfoAdd, but a lab department uses CheckAppInfoUpdate
                                    // instead of CheckAppInfoAdd. Other department types send
                                    // nothing.
                                    if (departmentCode.DeptType == DeptTypeEnum.检查科室.EnumValueToString())
                                    {
                                        var data = await _hisApplyClientServices.ExamAppInfoAdd(checkAppInfoAddModel);
                                        if (data.Code != 1)
                                        {
                                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                            {
                                                Extensions.NotificationExtensions.FailNotificationWindow("提示", "保存失败");
                                            });
                                            this.mainWindowViewModel.WaitIndicator(false, "数据加载中");
                                            return;
                                        }
                                    }
                                    else if (departmentCode.DeptType == DeptTypeEnum.检验科室.EnumValueToString())
                                    {
                                        var data = await _hisApplyClientServices.CheckAppInfoUpdate(checkAppInfoAddModel);
                                        if (data.Code != 1)
                                        {
                                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                            {
                                                Extensions.NotificationExtensions.FailNotificationWindow("提示", "保存失败");
                                            });
                                            this.mainWindowViewModel.WaitIndicator(false, "数据加载中");
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Paid-plan branch. Applications go through HisApplyNew, and the returned
                        // key is stored on the charge row as its HisApplyNo. SaveChargeDetaileds
                        // then persists those keys at the end of the branch.
                        if (medicalSummaryDtos.Count == 0)
                        {
                            foreach (var chargeDetailedDto in ChargeDetailedDtos)
                            {
                                if (chargeDetailedDto.HisApplyNo == null)
                                {
                                    var itemCode = this.HISContrast
                                        .FirstOrDefault(q => q.ProjectNumber == chargeDetailedDto.ItemCode)?.ChargeItemCode;

                                    if (itemCode != null)
                                    {
                                        // Builds the application: card number, applying department
                                        // "171", and applying doctor as "name/code", for example
                                        // "N/C". It also sets the executing department from the
                                        // HIS dictionary, the charge item code as clinicCode,
                                        // quantity "1", and the PECode as medicalNo.
                                        ApplyFormInfo applyFormInfo = new ApplyFormInfo();
                                        applyFormInfo.cardNo = this.RegisterInfoRecordDto.MedicalArchiveDto.CardNo;
                                        applyFormInfo.applyDeptCode = "171";
                                        applyFormInfo.applyDoctor = LoginUserInstanceModel.UserName + "/" +
                                                                    LoginUserInstanceModel.UserCode;
                                        applyFormInfo.execDeptCode = await this._hISBasicDicClientServices.GetDeptInfo(itemCode);
                                        applyFormInfo.clinicCode = itemCode;
                                        applyFormInfo.quantity = "1";
                                        applyFormInfo.medicalNo = this.RegisterInfoRecordDto.MedicalRegisterDto.PECode;
                                        JsonDataResult jsonResult =
                                            await _hisApplyClientServices.HisApplyNew(applyFormInfo);
                                        JsonDataResult dataResult = jsonResult;
                                        // A null result, a Code other than 1, or a null Data are
                                        // all treated as failure and stop the method. Keys already
                                        // stored on earlier rows are then not saved, because
                                        // SaveChargeDetaileds is never reached.
                                        if (dataResult == null || dataResult.Code != 1 || dataResult.Data == null)
                                        {
                                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                            {
                                                Extensions.NotificationExtensions.FailNotificationWindow("提示", "保存失败");
                                            });
                                            this.mainWindowViewModel.WaitIndicator(false, "数据加载中");
                                            return;
                                        }
                                        // Only pkValues is used: the response Data as a string
                                        // becomes the row's HisApplyNo. The other ReturnMsg fields
                                        // are filled in but not read in this method.
                                        ReturnMsg returnMsg = new ReturnMsg()
                                        {
                                            returnCode = dataResult.Code.ToString(),
                                            returnMessage = dataResult.Message,
                                            pkValues = dataResult.Data.ToString()
                                        };
                                        chargeDetailedDto.HisApplyNo = returnMsg.pkValues;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A row is applied when the server has no summary for it, or when it
                            // has no HisApplyNo yet. Its summary is removed from
                            // medicalSummaryDtos only after a successful application. A row that
                            // has a summary and no HisApplyNo but no HIS mapping keeps its summary
                            // in the list, and so reaches the cancellation loop.
                            foreach (var chargeDetailedDto in ChargeDetailedDtos)
                            {
                                var medicalSummaryDto = medicalSummaryDtos.FirstOrDefault(q => q.CombinationNumber == chargeDetailedDto.ItemCode);
                                if (medicalSummaryDto == null || chargeDetailedDto.HisApplyNo == null)
                                {
                                    var itemCode = this.HISContrast
                                        .FirstOrDefault(q => q.ProjectNumber == chargeDetailedDto.ItemCode)?.ChargeItemCode;

                                    if (itemCode != null)
                                    {
                                        ApplyFormInfo applyFormInfo = new ApplyFormInfo();
                                        applyFormInfo.cardNo = this.RegisterInfoRecordDto.MedicalArchiveDto.CardNo;
                                        applyFormInfo.applyDeptCode = "171";
                                        applyFormInfo.applyDoctor = LoginUserInstanceModel.UserName + "/" + LoginUserInstanceModel.UserCode;
                                        applyFormInfo.execDeptCode = await this._hISBasicDicClientServices.GetDeptInfo(itemCode);
                                        applyFormInfo.clinicCode = itemCode;
                                        applyFormInfo.quantity = "1";
                                        applyFormInfo.medicalNo = this.RegisterInfoRecordDto.MedicalRegisterDto.PECode;
                                        JsonDataResult jsonResult = await _hisApplyClientServices.HisApplyNew(applyFormInfo);
                                        JsonDataResult dataResult = jsonResult;
                                        if (dataResult == null || dataResult.Code != 1 || dataResult.Data == null)
                                        {
                                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                            {
                                                Extensions.NotificationExtensions.FailNotificationWindow("提示", "保存失败");
                                            });
                                            this.mainWindowViewModel.WaitIndicator(false, "数据加载中");
                                            return;
                                        }
                                        ReturnMsg returnMsg = new ReturnMsg()
                                        {
                                            returnCode = dataResult.Code.ToString(),
                                            returnMessage = dataResult.Message,
                                            pkValues = dataResult.Data.ToString()
                                        };
                                        chargeDetailedDto.HisApplyNo = returnMsg.pkValues;
                                        medicalSummaryDtos.Remove(medicalSummaryDto);
                                    }
                                }
                                else
                                {
                                    // The row already has both a server summary and an application
                                    // number, so nothing is sent. Its summary is removed so the
                                    // item is not cancelled below.
                                    medicalSummaryDtos.Remove(medicalSummaryDto);
                                }
                            }

                            // Each server item left over after matching counts as deselected. Its
                            // application is cancelled only when a server charge row exists for it
                            // and that row's SFJS is not "1". Items with no server charge row, or
                            // with SFJS "1", are left alone.
                            foreach (var medicalSummary in medicalSummaryDtos)
                            {

                                var chargeDetailed = chargeDetaileds.FirstOrDefault(q => q.ItemCode == medicalSummary.CombinationNumber);
                                if (chargeDetailed != null && chargeDetailed.SFJS != "1")
                                {
                                    HisApplyCancelModel hisApplyCancelModel = new HisApplyCancelModel()
                                    {
                                        hisApplyNo = chargeDetailed.HisApplyNo,
                                        @operator = LoginUserInstanceModel.UserName + "/" + LoginUserInstanceModel.UserCode
                                    };
                                    // The cancel request uses the stored HisApplyNo and names the
                                    // operator as "name/code". Only a Code of -1 counts as failure
                                    // and stops the method with a "void failed" message. Every
                                    // other code is accepted.
                                    var dataResult = await _hisApplyClientServices.hisApplyCancel(hisApplyCancelModel);
                                    if (dataResult.Code == -1)
                                    {
                                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                        {
                                            Extensions.NotificationExtensions.FailNotificationWindow("提示", "作废失败");
                                        });
                                        this.mainWindowViewModel.WaitIndicator(false, "数据加载中");
                                        return;
                                    }
                                }
                            }
                        }

                        // Persists the charge rows, including any HisApplyNo values just received,
                        // only in the HisApplyNew branch. The CheckAppInfo branch does not save
                        // ChargeDetailedDtos.
                        await _chargeDetailedClientServices.SaveChargeDetaileds(this.ChargeDetailedDtos);
                    }
                }
                #endregion

                // Stage 3 labels a failure while reloading the registration list.
                error = 3;
                this.GetAllRegisterInfo();
                error = 4;
                // Starts the external barcode program with arguments of the form
                // "Bar;TJ;PECode;UserName;UserCode;", for example "Bar;TJ;P1;N;C;". The Process
                // object is kept in a field. It is created on the first use and started again only
                // after it has exited. While it is still running, no new start happens, so this
                // PECode is not passed to it.
                if (this.IsLisBarcode)
                {
                    if (process == null)
                    {
                        process = new Process();
                        process.StartInfo.FileName = @"C:\Program Files\LisClient\AutoUpdate.exe"; //要启动的程序
                        process.StartInfo.Arguments = "Bar;TJ;" + this.RegisterInfoRecordDto.MedicalRegisterDto.PECode + ";" + LoginUserInstanceModel.UserName + ";" + LoginUserInstanceModel.UserCode + ";"; //启动参数
                        process.Start();
                    }
                    else
                    {
                        if (process.HasExited)
                        {
                            process.StartInfo.CreateNoWindow = true;
                            process.StartInfo.Arguments = "Bar;TJ;" + this.RegisterInfoRecordDto.MedicalRegisterDto.PECode + ";" + LoginUserInstanceModel.UserName + ";" + LoginUserInstanceModel.UserCode + ";"; //启动参数
                            process.Start();
                        }
                    }
                    // StartInfo is read when Start is called, so setting WindowStyle here affects
                    // only later starts of the same Process object.
                    process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                }
                error = 5;
                // Prints the guidance sheet named by the user's DefaultGuidanceSheet, with the
                // report parameter "tjbh" replaced by the PECode. It goes to the printer named by
                // the "Printer" app setting. A missing setting gives a null printer name, which is
                // passed as it is.
                if (this.IsGuidanceSheet)
                {
                    NE.Common.RMI.RMIManager.ProxyMode = "DllMode";
                    NE.Reports.ReportManager theReportManager = new NE.Reports.ReportManager();
                    theReportManager.DownloadAllReport();
                    theReportManager.DeployMode = NE.Reports.EnumReportDeployMode.DLLMode;
                    List<NE.Reports.ReportSqlParameter> lstParameter = new List<NE.Reports.ReportSqlParameter>();
                    lstParameter.Add(new NE.Reports.ReportSqlParameter() { Name = "tjbh", ReplaceString = true, Value = this.RegisterInfoRecordDto.MedicalRegisterDto.PECode });
                    NE.Reports.PreparedReport preReport = theReportManager.BuildPreparedReport(LoginUserInstanceModel.DefaultGuidanceSheet, "", lstParameter);
                    string printerName = ConfigurationManager.AppSettings["Printer"];
                    preReport.Print(printerName);
                    // After printing, the register is read back and its PEDate is set to now. It
                    // also gets the archive code from the reloaded archive, is written back with
                    // UpdatePatientRegister, and then UpdatePrintingNumber is called for the same
                    // PECode.
                    var medicalRegister =
                        await _patientRegisterClientServices.GetMedicalRegisterByIdPECode(
                            this.RegisterInfoRecordDto.MedicalRegisterDto
                                .PECode);
                    this.RegisterInfoRecordDto.MedicalRegisterDto = medicalRegister;
                    this.RegisterInfoRecordDto.MedicalRegisterDto.PEDate = DateTime.Now;
                    this.RegisterInfoRecordDto.MedicalRegisterDto.ArchiveCode =
                        this.RegisterInfoRecordDto.MedicalArchiveDto.ArchiveCode;
                    await _patientRegisterClientServices.UpdatePatientRegister(RegisterInfoRecordDto.MedicalRegisterDto);
                    await _patientRegisterClientServices.UpdatePrintingNumber(this.RegisterInfoRecordDto.MedicalRegisterDto
                        .PECode);
                }

                // Success is reported only after every enabled step has finished, and then the
                // wait indicator is turned off.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    Extensions.NotificationExtensions.SuccessNotificationWindow("提示", "保存成功");
                });
                this.mainWindowViewModel.WaitIndicator(false, "数据加载中");
            }
            catch (Exception exception)
            {
                // Chooses the message from the stage reached. For example, an exception inside the
                // HIS calls happens while error is 2, so the user sees "数据推送失败" (data push failed)
                // followed by the exception message. Stage 0, before the save call, uses the plain
                // "save failed" text.
                var e = exception;
                if (error == 1)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        Extensions.NotificationExtensions.FailNotificationWindow("提示", "保存失败：" + e.Message);
                    });
                }
                else
                 if (error == 2)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        Extensions.NotificationExtensions.FailNotificationWindow("提示", "数据推送失败：" + e.Message);
                    });
                }
                else
                   if (error == 3)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        Extensions.NotificationExtensions.FailNotificationWindow("提示", "获取病人列表失败：" + e.Message);
                    });
                }
                else
                  if (error == 4)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        Extensions.NotificationExtensions.FailNotificationWindow("提示", "调用检验打印失败：" + e.Message);
                    });
                }
                else
                  if (error == 5)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        Extensions.NotificationExtensions.FailNotificationWindow("提示", "打印机调用失败：" + e.Message);
                    });
                }
                else
                { 
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        Extensions.NotificationExtensions.FailNotificationWindow("提示", "保存失败：" + e.Message);
                    });
                }
                // Only the exception message is logged, and the wait indicator is turned off so
                // the UI is not left blocked after a failure.
                Log.Error("保存:" + e.Message);
                this.mainWindowViewModel.WaitIndicator(false, "数据加载中");
            }
        }
    }
}
