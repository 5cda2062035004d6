/*
 * Saves an occupational-disease registration for one examinee, first reconciling the on-screen
 * charge rows against the summaries and charges already stored on the server. The save command
 * runs its work on a background task: it fetches the stored summaries, record details and charges
 * for the current PECode, marks each charge row with a status, checks the form fields in a fixed
 * order and stops at the first failure, and asks for confirmation where data differs. After a
 * successful save it reloads the register and archive, uploads the head picture, sends an order
 * request, refreshes the list, and can start the barcode program or print the guidance sheet.
 * Warnings go to the UI thread through the application dispatcher, and the wait indicator is
 * cleared after the task ends on any path.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.Infrastructure.Common.Valid;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.DTO.BookingSystem.Picture;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.WebFramework.Enums;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Drawing.Imaging;
using System.IO;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Forms;
using Image = System.Drawing.Image;
using Point = System.Drawing.Point;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using MessageBox = System.Windows.Forms.MessageBox;
using System.Diagnostics;
namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class ODInformationListViewModel : ViewModelBase
    {
        #region Public Routine Command
        /// <summary>
        /// Command bound to the save action; it is created once and cached in _saveCmd, so every
        /// binding shares the same RelayCommand instance.
        /// </summary>
        public RelayCommand SaveCmd
        {
            get
            {
                // The async lambda is async void from RelayCommand's point of view, so exceptions
                // are caught inside the Task.Run body rather than by the caller.
                return _saveCmd ?? (_saveCmd = new RelayCommand(async () =>
                {

                    // Register type fields are fixed before any validation, so a save from this
                    // view always sends the zybDetection type with RegisterType2 "2" and its
                    // occupational-disease label, whatever was loaded.
                    RegisterInfoRecordDto.MedicalRegisterDto.RegisterType = RegisterTypeEnum.zybDetection.EnumToInt();
                    RegisterInfoRecordDto.MedicalRegisterDto.RegisterType2 = "2";
                    RegisterInfoRecordDto.MedicalRegisterDto.RegisterType2Name = "职业病";
                    var mainWindowViewModel = ViewModelLocator.MainWindowViewModel;
                    // The indicator is shown on the UI thread before work moves to the pool; it is
                    // turned off again at the end of the success and failure branches, in the
                    // catch, and finally after the awaited task at the end.
                    mainWindowViewModel.WaitIndicator(true, "数据加载中");
                    // Everything below runs on a thread-pool thread, which is why each
                    // notification is wrapped in Dispatcher.Invoke.
                    await Task.Run(async () =>
                    {
                        try
                        {
                            // Dropping entries with a null ProjectNumber lets the later lookup
                            // call ProjectNumber.Trim() without a null check.
                            HISContrast = HISContrast.Where(q => { return q.ProjectNumber != null; }).ToList();
                        var medicalSummaryList = await _medicalSummaryClientServices.GetMedicalSummaryListByIdPECode(RegisterInfoRecordDto.MedicalRegisterDto.PECode);
                        // A mapped copy is used as a working list: entries are removed from it
                        // while matching charge rows, and whatever is left are stored summaries
                        // that no current charge row still covers.
                        var newMedicalSummaryList = medicalSummaryList.MapToList<MedicalSummaryDTO>();
                        // The view model's Birthday is copied into the archive here so the later
                        // MinValue check tests the value the user entered.
                        RegisterInfoRecordDto.MedicalArchiveDto.Birthday = Birthday;
                        var medicalRecordDetailList = await _medicalRecordDetailClientServices.GetMedicalRecordDetailListByIdPECode(RegisterInfoRecordDto.MedicalRegisterDto.PECode);
                        // Every row is reset to status 0 so marks left by an earlier save do not
                        // carry over; the loops below raise it to 1, or append stored rows with -1
                        // or -2.
                        foreach (var item in ChargeDetailedDtos)
                        {
                            item.Status = 0;
                        }
                        var chargeDetailed = await _chargeDetailedClientServices.GetChargeDetaileds(RegisterInfoRecordDto.MedicalRegisterDto.PECode);
                        // Rows whose SFJS is "-1" are ignored throughout; this is a lazy LINQ
                        // query, so it is re-evaluated each time it is counted, enumerated or
                        // searched below.
                        var chargeDetailedList = chargeDetailed.Where(q => { return q.SFJS != "-1"; });
                        if (chargeDetailedList.Count() > 0)
                            {
                                // For each stored charge the on-screen row with the same item code
                                // (stored code trimmed) receives the stored HisApplyNo and SFJS,
                                // which the next loops use to decide whether the row still needs
                                // sending.
                                foreach (var chargeDetailed1 in chargeDetailedList)
                                {
                                    ChargeDetailedDTO? chargeDetailedDto = ChargeDetailedDtos.FirstOrDefault(q => { return q.ItemCode == chargeDetailed1.ItemCode.Trim(); });
                                    if (chargeDetailedDto != null)
                                    {
                                        chargeDetailedDto.HisApplyNo = chargeDetailed1.HisApplyNo;
                                        chargeDetailedDto.SFJS = chargeDetailed1.SFJS;
                                    }
                                }
                                
                            }
                            // Rows are added from SelectedItems only when the row count differs
                            // from the summary count. For example, 3 charge rows and 4 summaries
                            // means a selected item with no matching ItemCode gets a new row with
                            // ItemType "2" and its unit price.
                            if (ChargeDetailedDtos.Count != RegisterInfoRecordDto.MedicalSummaryDtos.Count)
                            {
                                foreach (var selectedProjectCode in SelectedItems)
                            {
                                if (ChargeDetailedDtos.FirstOrDefault(q => { return q.ItemCode == selectedProjectCode.ItemNumber; }) == null)
                                {
                                    ChargeDetailedDTO? chargeDetailedDto = new ChargeDetailedDTO()
                                    {
                                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                        ItemCode = selectedProjectCode.ItemNumber,
                                        ItemName = selectedProjectCode.EntryName,
                                        ItemType = "2",
                                        DeptCode = selectedProjectCode.DepartmentCode,
                                        YSJE = selectedProjectCode.UnitPrice.ToString(),
                                        AmountActuallyReceived = selectedProjectCode.UnitPrice
                                    };
                                        ChargeDetailedDtos.Add(chargeDetailedDto);
                                    }
                                }
                            }


                            // Classifies each charge row. A row with both a stored summary and a
                            // HisApplyNo keeps status 0, and that summary is dropped from the
                            // working list. A row lacking either gets status 1, plus HIS codes and
                            // DeptType, but only when its department code is found in
                            // DepartmentCodeList.
                            foreach (var chargeDetailedDto in ChargeDetailedDtos)
                            {
                                // Codes are compared trimmed on both sides; a null working list
                                // yields no match and sends the row into the status-1 branch.
                                MedicalSummaryDTO? medicalSummaryDto = newMedicalSummaryList?.FirstOrDefault(q => { return q.CombinationNumber.Trim() == chargeDetailedDto.ItemCode.Trim(); });
                                if (medicalSummaryDto == null|| chargeDetailedDto.HisApplyNo==null)
                                {
                                    var hisContrastDto = HISContrast.FirstOrDefault(q => { return q.ProjectNumber == chargeDetailedDto.ItemCode; });
                                    var departmentCodeDto = DepartmentCodeList.FirstOrDefault(q => { return q.DeptCode.Trim() == chargeDetailedDto.DeptCode.Trim(); });
                                    if (departmentCodeDto != null)
                                    {
                                        // This looks the row up again by ItemCode in the same
                                        // collection, so with duplicate item codes only the first
                                        // row with that code is updated.
                                        var chargeDetailedInfo = ChargeDetailedDtos.FirstOrDefault(q => { return q.ItemCode == chargeDetailedDto.ItemCode; });
                                        if (chargeDetailedInfo != null)
                                        {
                                            // HIS charge and execution department codes are copied
                                            // only when a contrast entry exists; DeptType and
                                            // status are set either way.
                                            if (hisContrastDto != null)
                                            {
                                                chargeDetailedInfo.HisChargeItemCode = hisContrastDto.ChargeItemCode;
                                                chargeDetailedInfo.execDeptCode = hisContrastDto.ExecDeptCode;
                                            }
                                            chargeDetailedInfo.DeptType = departmentCodeDto.DeptType;
                                            chargeDetailedInfo.Status = 1;
                                            // Removing the matched summary here keeps a summary
                                            // whose row merely lacked a HisApplyNo from being
                                            // treated as dropped in the next loop.
                                            newMedicalSummaryList.Remove(medicalSummaryDto);
                                        }

                                    }
                                }
                                else
                                {
                                    // Matched and already applied: the summary is taken off the
                                    // working list and the row keeps status 0.
                                    newMedicalSummaryList.Remove(medicalSummaryDto);
                                }
                            }
                            // Summaries still in the working list are stored items no current row
                            // covers. Their stored charge, when its department is known, is
                            // appended with status -1 if SFJS is "0" or null, or -2 for any other
                            // value (never "-1", which was filtered out).
                            if (newMedicalSummaryList?.Count() > 0)
                            {
                                foreach (var newMedicalSummary in newMedicalSummaryList)
                                {
                                    // The Trim on ProjectNumber is safe because of the null filter
                                    // applied at the start of the try block.
                                    var hisContrastDto = HISContrast.FirstOrDefault(q => { return q.ProjectNumber.Trim() == newMedicalSummary.CombinationNumber.Trim(); });
                                    var departmentCodeDto = DepartmentCodeList.FirstOrDefault(q => { return q.DeptCode.Trim() == newMedicalSummary.DepartmentCode.Trim(); });
                                    if (departmentCodeDto != null)
                                    {
                                        var chargeDetailedDto = chargeDetailedList.FirstOrDefault(q => { return q.ItemCode.Trim() == newMedicalSummary.CombinationNumber.Trim(); });
                                        if ((chargeDetailedDto != null && chargeDetailedDto.SFJS == "0") || (chargeDetailedDto != null && chargeDetailedDto.SFJS == null))
                                        {
                                            if (hisContrastDto != null)
                                            {
                                                chargeDetailedDto.HisChargeItemCode = hisContrastDto.ChargeItemCode;
                                                chargeDetailedDto.execDeptCode = hisContrastDto.ExecDeptCode;
                                            }

                                            chargeDetailedDto.DeptType = departmentCodeDto.DeptType;
                                            chargeDetailedDto.Status = -1;
                                        }
                                        else if (chargeDetailedDto != null)
                                        {
                                            if (hisContrastDto != null)
                                            {
                                                chargeDetailedDto.HisChargeItemCode = hisContrastDto.ChargeItemCode;
                                                chargeDetailedDto.execDeptCode = hisContrastDto.ExecDeptCode;
                                            }

                                            chargeDetailedDto.DeptType = departmentCodeDto.DeptType;
                                            chargeDetailedDto.Status = -2;
                                        }

                                        // Only stored charges that were found are appended; a
                                        // summary without a stored charge row is skipped.
                                        if (chargeDetailedDto != null)
                                        {
                                            ChargeDetailedDtos.Add(chargeDetailedDto);
                                        }
                                    }

                                }
                            }
                            // Empty damage years and months default to "0" so the combined text
                            // below reads, for example, "0年3月" when only the month is filled in.
                            if (string.IsNullOrEmpty(RegisterInfoRecordDto.DamageAgeYear))
                            {
                                RegisterInfoRecordDto.DamageAgeYear = "0";
                            }
                            if (string.IsNullOrEmpty(RegisterInfoRecordDto.DamageAgeMonth))
                            {
                                RegisterInfoRecordDto.DamageAgeMonth = "0";
                            }
                            // CheckType is set on every save regardless of what was loaded.
                            RegisterInfoRecordDto.MedicalRegisterDto.CheckType = CheckTypeEnum.Table.EnumValueToString();
                            // The checks from here run in order and stop at the first failure.
                            // Each one shows its warning on the UI thread and then returns from
                            // the task; the return inside the dispatcher lambda only ends that
                            // lambda.
                            if (string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalRegisterDto.WorkType))
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                                {
                                    NotificationExtensions.WarningNotificationWindow("提示", "工种不能为空"); return;
                                }));
                                return;
                            }
                            // The display name comes from the work-type dictionary, unless the
                            // matching entry's name contains the "other" text, in which case the
                            // free-text WorkTypeOtherName is stored instead.
                            if (WorkTypeList.FirstOrDefault(q => { return q.DictCode == RegisterInfoRecordDto.MedicalRegisterDto.WorkType; }).DictName.Contains("其他") == false)
                            {
                                RegisterInfoRecordDto.MedicalRegisterDto.WorkTypeName = WorkTypeList.FirstOrDefault(q => { return q.DictCode == RegisterInfoRecordDto.MedicalRegisterDto.WorkType; }).DictName;
                            }
                            else
                            {
                                RegisterInfoRecordDto.MedicalRegisterDto.WorkTypeName = RegisterInfoRecordDto.WorkTypeOtherName;
                            }
                            if (string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalRegisterDto.JobState))
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                                {
                                    NotificationExtensions.WarningNotificationWindow("提示", "在岗状态不能为空"); return;
                                }));
                                return;
                            }
                            // The job state name is taken from the dictionary entry whose code
                            // equals the selected job state.
                            RegisterInfoRecordDto.MedicalRegisterDto.JobStateName = JobStateList.FirstOrDefault(q => { return q.DictCode == RegisterInfoRecordDto.MedicalRegisterDto.JobState; }).DictName;
                            if (string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalRegisterDto.RiskFactors))
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                                {
                                    NotificationExtensions.WarningNotificationWindow("提示", "危害因素不能为空"); return;
                                }));
                                return;
                            }
                            // Both periods are stored as year-month text. AllAgeYear and
                            // AllAgeMonth get no default, so with year "2" and a null month the
                            // text is "2年月".
                            RegisterInfoRecordDto.MedicalRegisterDto.DamageWorkYears = RegisterInfoRecordDto.DamageAgeYear + "年" + RegisterInfoRecordDto.DamageAgeMonth + "月";
                            RegisterInfoRecordDto.MedicalRegisterDto.WorkingYears = RegisterInfoRecordDto.AllAgeYear + "年" + RegisterInfoRecordDto.AllAgeMonth + "月";
                            // DateTime.MinValue is treated as an empty date, both here and for the
                            // birthday below.
                            if (RegisterInfoRecordDto.MedicalRegisterDto.RegisterDate == DateTime.MinValue)
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                                {
                                    NotificationExtensions.WarningNotificationWindow("提示", "登记日期不能为空"); return;
                                }));
                                return;
                            }
                            if (string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber))
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                                {
                                    NotificationExtensions.WarningNotificationWindow("提示", "单位不能为空"); return;
                                }));
                                return;
                            }
                            if (string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalArchiveDto.Name))
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                                {
                                    NotificationExtensions.WarningNotificationWindow("提示", "姓名不能为空"); return;
                                }));
                                return;
                            }
                            if (string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType))
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                                {
                                    NotificationExtensions.WarningNotificationWindow("提示", "证件类别不能为空"); return;
                                }));
                                return;
                            }
                            // The certificate number may be empty only when the certificate type
                            // is "88".
                            if (string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo) && RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType != "88")
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                                {
                                    NotificationExtensions.WarningNotificationWindow("提示", "证件号码不能为空"); return;
                                }));
                                return;
                            }
                            if (RegisterInfoRecordDto.MedicalArchiveDto.Birthday == DateTime.MinValue)
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                                {
                                    NotificationExtensions.WarningNotificationWindow("提示", "生日不能为空"); return;
                                }));
                                return;
                            }
                            if (string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalArchiveDto.ContactNumber))
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                                {
                                    NotificationExtensions.WarningNotificationWindow("提示", "联系电话不能为空"); return;
                                }));
                                return;
                            }
                            // Only the length is checked: exactly 11 characters pass, whatever
                            // they are.
                            if (RegisterInfoRecordDto.MedicalArchiveDto.ContactNumber.Length != 11)
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                                {
                                    NotificationExtensions.WarningNotificationWindow("提示", "联系电话格式有误"); return;
                                }));
                                return;
                            }
                            // Each certificate type code is paired with its own validator from
                            // Valid. Types "01" and "02" both use VerifyIDCardNo, and codes
                            // without a check here pass on to the next step.
                            if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "01" && !Valid.VerifyIDCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                                {
                                    NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误"); return;
                                }));
                                return;
                            }
                            if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "02" && !Valid.VerifyIDCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                                {
                                    NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误"); return;
                                }));
                                return;
                            }
                            if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "03" && !Valid.VerifyofPassportCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                                {
                                    NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误（示例：E00000001）"); return;
                                }));
                                return;
                            }
                            if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "04" && !Valid.VerifyofFicialCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                                {
                                    NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误（示例：甘字第0100000号）"); return;
                                }));
                                return;
                            }
                            if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "06" && !Valid.VerifyofHongKongAndMacaoCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                                {
                                    NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误（示例：M10000000）"); return;
                                }));
                                return;
                            }
                            if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "07" && !Valid.VerifyofTaiWanCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                                {
                                    NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误（示例：1000000000(B)）"); return;
                                }));
                                return;
                            }
                            // A PEStatus other than 0, 1 or 2 blocks the save, and the message
                            // asks to cancel the overall check first; only the user whose UserId
                            // equals the listed value skips this check.
                            if (RegisterInfoRecordDto.MedicalRegisterDto.PEStatus != 1 && RegisterInfoRecordDto.MedicalRegisterDto.PEStatus != 0 && RegisterInfoRecordDto.MedicalRegisterDto.PEStatus != 2 && LoginUserInstanceModel.UserId != "100025")
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                                {
                                    NotificationExtensions.WarningNotificationWindow("提示", RegisterInfoRecordDto.MedicalArchiveDto.Name + "已经完成总检了,需要取消总检才能修改项目,需要修改请联系总检医生取消总检"); return;
                                }));
                                return;
                            }
                            // The bool flags of the view are turned into the stored forms:
                            // IsRecheck as 1 or 0, and SexSelected as the Man or Female enum
                            // value.
                            if (this.IsRecheck) { RegisterInfoRecordDto.IsRecheck = 1; } else { RegisterInfoRecordDto.IsRecheck = 0; }
                            if (this.SexSelected) { RegisterInfoRecordDto.MedicalArchiveDto.Sex = SexEnum.Man.EnumToInt(); }
                            else
                            { RegisterInfoRecordDto.MedicalArchiveDto.Sex = SexEnum.Female.EnumToInt(); }
                            // At least one selected item is required; this check comes after the
                            // charge rows were already rebuilt above.
                            if (SelectedItems.Count() == 0)
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                                {
                                    NotificationExtensions.WarningNotificationWindow("提示", "未选择项目"); return;
                                }));
                                return;
                            }
                            //根据身份证查询与姓名是否一致
                            if (!string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                            {
                                // The archive stored for this certificate number is looked up.
                                // When it has a name that differs from the entered one, the user
                                // must confirm with OK before the save continues, and Cancel ends
                                // the save.
                                MedicalArchiveDTO medicalArchiveDTO = await _medicalArchiveClientServices.GetMedicalArchiveByIdCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo);
                                //非空校验
                                System.Windows.Forms.DialogResult dr;
                                if (medicalArchiveDTO.Name != null)
                                {
                                    if (medicalArchiveDTO.Name != RegisterInfoRecordDto.MedicalArchiveDto.Name)
                                    {
                                        dr = MessageBox.Show("身份证和姓名不一致，是否覆盖？ ", "对话框标题", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                                        if (dr == System.Windows.Forms.DialogResult.Cancel)
                                        {
                                            return;
                                        }
                                    }
                                }
                            }
                            // Doctor-side fields of each summary (results, doctors, dates, report
                            // and picture status) are overwritten with the values just fetched
                            // from the server, matched by CombinationNumber. The saved record
                            // therefore carries what is currently stored rather than what the form
                            // loaded.
                            foreach (var medicalSummaryDto in RegisterInfoRecordDto.MedicalSummaryDtos)
                            {
                                var newMedicalSummaryDto = medicalSummaryList.FirstOrDefault(q => { return q.CombinationNumber == medicalSummaryDto.CombinationNumber; });
                                if (newMedicalSummaryDto != null)
                                {
                                    medicalSummaryDto.Summary = newMedicalSummaryDto.Summary;
                                    medicalSummaryDto.Proposal = newMedicalSummaryDto.Proposal;
                                    medicalSummaryDto.SettlementMark = newMedicalSummaryDto.SettlementMark;
                                    medicalSummaryDto.SummaryDoctor = newMedicalSummaryDto.SummaryDoctor;
                                    medicalSummaryDto.SummaryDoctorName = newMedicalSummaryDto.SummaryDoctorName;
                                    medicalSummaryDto.SummaryDate = newMedicalSummaryDto.SummaryDate;
                                    medicalSummaryDto.ForcedEnd = newMedicalSummaryDto.ForcedEnd;
                                    medicalSummaryDto.Operator = newMedicalSummaryDto.Operator;
                                    medicalSummaryDto.OperatorName = newMedicalSummaryDto.OperatorName;
                                    medicalSummaryDto.InspectionFindings = newMedicalSummaryDto.InspectionFindings;
                                    medicalSummaryDto.InspectionGroupDescription = newMedicalSummaryDto.InspectionGroupDescription;
                                    medicalSummaryDto.ConsolidatedProject = newMedicalSummaryDto.ConsolidatedProject;
                                    medicalSummaryDto.PictureStatus = newMedicalSummaryDto.PictureStatus;
                                    medicalSummaryDto.Reviser = newMedicalSummaryDto.Reviser;
                                    medicalSummaryDto.ModificationDate = newMedicalSummaryDto.ModificationDate;
                                    medicalSummaryDto.ReportStatus = newMedicalSummaryDto.ReportStatus;
                                }
                            }
                            // In the same way, result and examining-doctor fields of each record
                            // detail are refreshed from the server, matched by ProjectNumber.
                            foreach (var medicalRecordDetailDto in RegisterInfoRecordDto.MedicalRecordDetailDtos)
                            {
                                var newMedicalRecordDetailDto = medicalRecordDetailList.FirstOrDefault(q => { return q.ProjectNumber == medicalRecordDetailDto.ProjectNumber; });
                                if (newMedicalRecordDetailDto != null)
                                {
                                    medicalRecordDetailDto.Result = newMedicalRecordDetailDto.Result;
                                    medicalRecordDetailDto.ProjectUnit = newMedicalRecordDetailDto.ProjectUnit;
                                    medicalRecordDetailDto.AbnormalSign = newMedicalRecordDetailDto.AbnormalSign;
                                    medicalRecordDetailDto.AbnormalPrompt = newMedicalRecordDetailDto.AbnormalPrompt;
                                    medicalRecordDetailDto.ExaminationDoctor = newMedicalRecordDetailDto.ExaminationDoctor;
                                    medicalRecordDetailDto.ExaminingDoctorName = newMedicalRecordDetailDto.ExaminingDoctorName;
                                    medicalRecordDetailDto.InspectionDate = newMedicalRecordDetailDto.InspectionDate;
                                }

                            }
                            // Registrant and administrative department come from the logged-in
                            // user, not from the form.
                            RegisterInfoRecordDto.MedicalRegisterDto.Registrant = LoginUserInstanceModel.UserCode;
                            RegisterInfoRecordDto.MedicalRegisterDto.AdministrativeDeptCode = LoginUserInstanceModel.AdministrativeDeptCode;
                            var basicDeptDtos = await _basicDeptClientServices.GetBasicDeptDtos(); 
                                // AdministrativeDeptName is filled only when the user's department
                                // code exists in the basic department list, and it is filled with
                                // that same code.
                                if (basicDeptDtos.FirstOrDefault(q => { return q.DeptNo == LoginUserInstanceModel.AdministrativeDeptCode; }) != null)
                            {
                                RegisterInfoRecordDto.MedicalRegisterDto.AdministrativeDeptName = LoginUserInstanceModel.AdministrativeDeptCode;
                            }
                            // When stored summaries exist, a changed item set asks for
                            // confirmation. For example, 5 stored against 4 local prompts in the
                            // first branch; 5 against 5 where one local code is not among the
                            // stored codes prompts in the second branch. Cancel ends the save.
                            if (medicalSummaryList?.Count() > 0)
                            {
                                if (RegisterInfoRecordDto.MedicalSummaryDtos.Count > medicalSummaryList.Count() ||
                                    RegisterInfoRecordDto.MedicalSummaryDtos.Count < medicalSummaryList.Count())
                                {
                                    DialogResult result = MessageBox.Show("项目发生变动是否保存", "对话框标题", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                                    if (result == DialogResult.Cancel)
                                    {
                                        return;
                                    }
                                }
                               else if (RegisterInfoRecordDto.MedicalSummaryDtos.Where(x => medicalSummaryList.Any(o => o.CombinationNumber.Trim() == x.CombinationNumber.Trim()) == false).ToList().Count!=0)
                                {
                                    DialogResult result = MessageBox.Show("项目发生变动是否保存", "对话框标题", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                                    if (result == DialogResult.Cancel)
                                    {
                                        return;
                                    }
                                }
                            }
                            // Only a Success result leads to the follow-up steps; any other result
                            // shows the failure notification.
                            var createOperationResult = await _patientRegisterClientServices.SavePatientRegister(RegisterInfoRecordDto);
                            if (createOperationResult.Success == true)
                            {
                                // The register is read back by PECode and the archive is reloaded
                                // by its ArchiveCode, so the picture upload below uses the archive
                                // code returned by the server.
                                var medicalRegisterDto = await _patientRegisterClientServices.GetMedicalRegisterByIdPECode(RegisterInfoRecordDto.MedicalRegisterDto.PECode);
                                RegisterInfoRecordDto.MedicalArchiveDto = await _medicalArchiveClientServices.GetMedicalArchiveByIdArchiveCode(medicalRegisterDto.ArchiveCode);
                                // Results held in DataRecordDetails are copied onto record details
                                // with the same ProjectNumber after the save; record details with
                                // no counterpart keep their value.
                                foreach (var dataRecordDetail in DataRecordDetails)
                                {
                                    var ret = RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => { return q.ProjectNumber == dataRecordDetail.ProjectNumber; });
                                    if (ret != null) { RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => { return q.ProjectNumber == dataRecordDetail.ProjectNumber; }).Result = dataRecordDetail.Result; }
                                }
                                if (this.HeadPicture != null)
                                {
                                    // The picture is copied into a 32-bit premultiplied GDI+
                                    // bitmap, written as BMP into memory, and uploaded with the
                                    // archive code and PECode. Int32Rect.Empty copies the whole
                                    // image into a buffer of Height times Stride bytes.
                                    var source = (BitmapSource)this.HeadPicture;
                                    // A null Dispatcher means the image has no owning thread, such
                                    // as a frozen image, so it can be read here; otherwise the
                                    // same conversion has to run on the image's own dispatcher
                                    // thread.
                                    if (source.Dispatcher == null)
                                    {
                                        var bmp = new Bitmap(source.PixelWidth, source.PixelHeight, PixelFormat.Format32bppPArgb);
                                        var data = bmp.LockBits(new Rectangle(Point.Empty, bmp.Size), ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb);
                                        source.CopyPixels(Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
                                        bmp.UnlockBits(data);
                                        MemoryStream stream = new MemoryStream();
                                        bmp.Save(stream, ImageFormat.Bmp);
                                        byte[] data1 = stream.GetBuffer();
                                        stream.Close();
                                        HeadPortraitDTO ac = new HeadPortraitDTO() { ArchiveCode = RegisterInfoRecordDto.MedicalArchiveDto.ArchiveCode, PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode, Picture = data1 };
                                        await _headPortraitClientServices.SaveHeadPortrait(ac);
                                    }
                                    else
                                    {
                                        // Invoke with a Func<Task> returns the lambda's task, and
                                        // awaiting it waits for the upload to finish, not only for
                                        // the conversion to start.
                                        await source.Dispatcher.Invoke((Func<Task>)(async () =>
                                        {
                                            var bmp = new Bitmap(source.PixelWidth, source.PixelHeight, PixelFormat.Format32bppPArgb);
                                            var data = bmp.LockBits(new Rectangle(Point.Empty, bmp.Size), ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb);
                                            source.CopyPixels(Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
                                            bmp.UnlockBits(data);
                                            MemoryStream stream = new MemoryStream();
                                            bmp.Save(stream, ImageFormat.Bmp);
                                            byte[] data1 = stream.GetBuffer();
                                            stream.Close();
                                            HeadPortraitDTO ac = new HeadPortraitDTO() { ArchiveCode = RegisterInfoRecordDto.MedicalArchiveDto.ArchiveCode, PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode, Picture = data1 };
                                            await _headPortraitClientServices.SaveHeadPortrait(ac);
                                        }));
                                    }
                                }

                                // The order request bundles the register, the HIS contrast list,
                                // the classified charge rows, departments, the stored summaries
                                // and charges, and the user. PEType becomes 1 when true and 2
                                // otherwise; the call is not awaited.
                                _hisApplyClientServices.Order(new OrderDTO()
                                {
                                    RegisterInfoRecordDto = RegisterInfoRecordDto,
                                    HISContrastList = HISContrast,
                                    ChargeDetailedDtos = ChargeDetailedDtos,
                                    DepartmentCodeList = DepartmentCodeList,
                                    medicalSummaryList = medicalSummaryList,
                                    ProjectCodeKeepList = ProjectCodeKeepList,
                                    chargeDetailedList = chargeDetailedList.ToList(),
                                    UserName = LoginUserInstanceModel.UserName,
                                    UserCode = LoginUserInstanceModel.UserCode,
                                    PEType = PEType ? 1 : 2
                                });

                                // Refreshes the register list so it shows the saved record.
                                GetAllRegisterInfo();
                                // The barcode program is started with semicolon-separated
                                // arguments ("Bar;TJ;" then PECode, user name and user code). One
                                // Process object is reused: it is created on first use, restarted
                                // only after it has exited, and nothing is launched while it is
                                // still running.
                                if (IsLisBarcode)
                                {
                                    if (process == null)
                                    {
                                        process = new Process();
                                        process.StartInfo.FileName = @"C:\Program Files\LisClient\AutoUpdate.exe";
                                        process.StartInfo.Arguments = "Bar;TJ;" + RegisterInfoRecordDto.MedicalRegisterDto.PECode + ";" + LoginUserInstanceModel.UserName + ";" + LoginUserInstanceModel.UserCode + ";";
                                        process.Start();
                                    }
                                    else
                                    {
                                        if (process.HasExited == true)
                                        {
                                            process.StartInfo.CreateNoWindow = true;
                                            process.StartInfo.Arguments = "Bar;TJ;" + RegisterInfoRecordDto.MedicalRegisterDto.PECode + ";" + LoginUserInstanceModel.UserName + ";" + LoginUserInstanceModel.UserCode + ";";
                                            process.Start();
                                        }
                                    }
                                    // This is set after Start, so it only affects later restarts
                                    // of the same Process object.
                                    process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                                }
                                if (IsGuidanceSheet)
                                {
                                    // Guidance sheet printing: the report library is switched to
                                    // DLL and local modes, all reports are downloaded, and the
                                    // user's default guidance sheet is built with the PECode
                                    // replacing the "tjbh" parameter. It is printed to the printer
                                    // named by the "Printer" app setting.
                                    NE.Common.RMI.RMIManager.ProxyMode = "DllMode";
                                    NE.Reports.ReportManager reportManager = new NE.Reports.ReportManager();
                                    reportManager.DownloadAllReport();
                                    reportManager.DeployMode = NE.Reports.EnumReportDeployMode.LocalMode;
                                    List<NE.Reports.ReportSqlParameter> reportSqlParameters = new List<NE.Reports.ReportSqlParameter>();
                                    reportSqlParameters.Add(new NE.Reports.ReportSqlParameter() { Name = "tjbh", ReplaceString = true, Value = RegisterInfoRecordDto.MedicalRegisterDto.PECode });
                                    var report = reportManager.BuildPreparedReport(LoginUserInstanceModel.DefaultGuidanceSheet, "", reportSqlParameters);
                                    var printer = System.Configuration.ConfigurationManager.AppSettings["Printer"];
                                    report.Print(printer);
                                    // The print count is raised locally and on the server, so both
                                    // match after one print.
                                    RegisterInfoRecordDto.MedicalRegisterDto.PrintingNumber++;
                                    await _patientRegisterClientServices.UpdatePrintingNumber(RegisterInfoRecordDto.MedicalRegisterDto.PECode);
                                }
                                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                                {
                                    NotificationExtensions.SuccessNotificationWindow("提示", "保存成功"); 
                                }));
                                // The success path turns off the indicator and returns; the outer
                                // call after the task turns it off again harmlessly.
                                mainWindowViewModel.WaitIndicator(false, "数据加载中");
                                return;
                            }
                            else
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                                {
                                    NotificationExtensions.FailNotificationWindow("提示", "保存失败"); 
                                }));
                                mainWindowViewModel.WaitIndicator(false, "数据加载中");
                            }
                        }
                        catch (Exception e)
                        {
                            // Any exception in the whole sequence is logged with its message and
                            // shown to the user, and the same indicator call as the other paths
                            // ends the wait.
                            NLog.Fluent.Log.Error("保存:" + e.Message);
                            System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                NotificationExtensions.FailNotificationWindow("提示", "保存失败："+e.Message); 
                            }));
                            mainWindowViewModel.WaitIndicator(false, "数据加载中");
                        }
                    });
                    // Runs after the background task finishes on every path, including the
                    // validation returns that never clear the indicator themselves.
                    mainWindowViewModel.WaitIndicator(false, "数据加载中");
                }));
            }
        }
        #endregion
    }
}
