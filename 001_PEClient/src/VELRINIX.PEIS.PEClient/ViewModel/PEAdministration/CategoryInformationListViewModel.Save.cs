/*
 * Saves the registration that is open in the form when the save command runs. It first merges the
 * chosen optional items and rebuilds the charge rows against the server's current summaries and
 * charges, giving each changed row a status code. It then checks the form, copies the server's
 * latest summary and detail fields onto the local copies, asks for confirmation if the item set
 * changed, and calls SavePatientRegister. On success it runs follow-up steps in order: appointment
 * update, archive reload, head portrait upload, HIS order, lab barcode program and guidance sheet
 * print. All of this runs on a thread-pool task, with UI messages sent through the dispatcher and
 * an `error` stage number that picks the failure text.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Configuration;
using System.Threading.Tasks;
using NLog.Fluent;
using NE.Common.RMI;
using NE.Reports;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using DevExpress.Xpf.Core;
using DevExpress.Data.Filtering;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.Infrastructure.Common.Valid;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.DTO.BookingSystem.SystemConfig;
using VELRINIX.PEIS.DTO.BookingSystem.Picture;
using VELRINIX.PEIS.PEClient.Model;
using VELRINIX.PEIS.PEClient.Model.BookingSystem;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.WebFramework;
using VELRINIX.PEIS.WebFramework.Enums;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class CategoryInformationListViewModel : ViewModelBase
    {
        #region  写入数据库
        /// <summary>
        /// 保存--写入数据库
        /// </summary>
        public RelayCommand SaveCmd
        {
            // The command is created on first access and cached in _saveCmd. The async lambda
            // returns at its first await, so the wait indicator set here is cleared by the last
            // statement of the lambda once the background task ends.
            get { return _saveCmd ?? (_saveCmd = new RelayCommand(async () => {

                // Only selected items whose ProjectType is "自选" are merged into
                // SelectedProjectCodes. The list is copied with ToList first, so later changes to
                // SelectedItems do not affect this loop.
                var selectedItemsList = SelectedItems.ToList().Where(q => q.ProjectType == "自选").ToList();
                foreach (var selectedItem in selectedItemsList)
                {
                    // Items are matched on trimmed ItemNumber, so the same item is never added
                    // twice. For example, an existing "A01 " and a selected "A01" both trim to
                    // "A01", and the selected one is skipped.
                    if (RegisterInfoRecordDto.SelectedProjectCodes.FirstOrDefault(q => q.ItemNumber.Trim() == selectedItem.ItemNumber.Trim()) == null)
                    {
                        RegisterInfoRecordDto.SelectedProjectCodes.Add(selectedItem);
                    }
                }

                // The stage number starts at 0 and is raised to 1 to 5 as the save moves forward.
                // The catch block reads it to choose the message. Any exception thrown before
                // stage 1, including failures while refreshing from the server or during
                // validation lookups, is reported as a general save failure.
                int error = 0;//捕获异常想起哪个方法报错的
                RegisterInfoRecordDto.MedicalRegisterDto.RegisterType = RegisterTypeEnum.Normal.EnumToInt();
                var mainWindowViewModel = ViewModelLocator.MainWindowViewModel;
                // This indicator is hidden on each exit path: in the success and failure branches,
                // in the catch block, and again after Task.Run, which also covers the early
                // returns from validation.
                mainWindowViewModel.WaitIndicator(true, "数据加载中");
                // All the work runs on a thread-pool thread. Each notification is sent to the UI
                // thread through Application.Current.Dispatcher.Invoke, so it can be shown from
                // here.
                await Task.Run(async () =>
                {
                    try
                    {
                        /* 这里一定要先刷新他，确保是最新的数据，否则会出现数据库多余后台代码覆盖的情况 */
                        var medicalSummaryList = await _medicalSummaryClientServices.GetMedicalSummaryListByIdPECode(RegisterInfoRecordDto.MedicalRegisterDto.PECode);
                        var newMedicalSummaryList = medicalSummaryList.MapToList<MedicalSummaryDTO>();
                        RegisterInfoRecordDto.MedicalArchiveDto.Birthday = Birthday;

                        /* 这里一定要先刷新他，确保是最新的数据，否则会出现数据库多余后台代码覆盖的情况 */
                        var medicalRecordDetailList = await _medicalRecordDetailClientServices
                                    .GetMedicalRecordDetailListByIdPECode(RegisterInfoRecordDto.MedicalRegisterDto
                                        .PECode);

                        // Every local charge row is reset to Status 0 here. The reconciliation
                        // below sets 1, -1 or -2 only on rows it changes, so 0 marks a row that is
                        // left as it was.
                        foreach (var chargeDetailedDTO in ChargeDetailedDtos)
                        {
                            chargeDetailedDTO.Status = 0;
                        }
                        var chargeDetails = await _chargeDetailedClientServices.GetChargeDetaileds(RegisterInfoRecordDto.MedicalRegisterDto.PECode);
                        var chargeDetailedList = chargeDetails.Where(q=>q.SFJS!="-1");
                        if (chargeDetailedList.Count() > 0)
                        {
                            foreach (var chargeDetailed in chargeDetailedList)
                            {
                                var chard = ChargeDetailedDtos.FirstOrDefault(q => q.ItemCode == chargeDetailed.ItemCode.Trim());
                                if (chard != null)
                                {
                                    chard.HisApplyNo = chargeDetailed.HisApplyNo;
                                    chard.SFJS = chargeDetailed.SFJS;
                                }
                            }
                        }
                        if (ChargeDetailedDtos.Count != RegisterInfoRecordDto.MedicalSummaryDtos.Count)
                        {
                            foreach (var selectedProjectCode in SelectedItems)
                            {
                                if (ChargeDetailedDtos.FirstOrDefault(q => q.ItemCode == selectedProjectCode.ItemNumber) == null)
                                {
                                    var ChargeDetailedDTO = new ChargeDetailedDTO
                                    {
                                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                        ItemCode = selectedProjectCode.ItemNumber,
                                        ItemName = selectedProjectCode.EntryName,
                                        ItemType = "2",
                                        DeptCode = selectedProjectCode.DepartmentCode,
                                        YSJE = selectedProjectCode.UnitPrice.ToString(),
                                        AmountActuallyReceived = selectedProjectCode.UnitPrice,
                                    };
                                    ChargeDetailedDtos.Add(ChargeDetailedDTO);
                                }
                            }
                        }
                        // Each charge row is matched to a server summary by trimmed code. A row
                        // with no server summary or no HIS apply number is treated as new and may
                        // be marked Status 1. A row that has both is kept as it is. In both cases
                        // the matched summary is removed from newMedicalSummaryList, so the
                        // summaries left over are those with no kept charge row.
                        foreach (var chargeDetailedDto in ChargeDetailedDtos)
                        {
                            var medicalSummary = newMedicalSummaryList.FirstOrDefault(q =>
                                q.CombinationNumber.Trim() == chargeDetailedDto.ItemCode.Trim());
                            if (medicalSummary == null || chargeDetailedDto.HisApplyNo == null)
                            {
                                // A row that is not among SelectedItems, or whose department is
                                // not in DepartmentCodeList, gets no status change. Its server
                                // summary, if any, also stays in newMedicalSummaryList, so that
                                // summary is handled by the leftover loop below.
                                if(SelectedItems.FirstOrDefault(q => q.ItemNumber == chargeDetailedDto.ItemCode) != null)
                                {
                                    var hisContrast = HISContrast.FirstOrDefault(q => q.ProjectNumber == chargeDetailedDto.ItemCode);
                                    var departmentCode =
                                        DepartmentCodeList.FirstOrDefault(q =>
                                            q.DeptCode.Trim() == chargeDetailedDto.DeptCode.Trim());
                                    if (departmentCode != null)
                                    {
                                        // This lookup returns the first charge row with the same
                                        // ItemCode. That is the current row unless two rows share
                                        // a code, in which case the earlier row is the one
                                        // updated.
                                        var medicalSummaryDto = ChargeDetailedDtos.FirstOrDefault(q => q.ItemCode == chargeDetailedDto.ItemCode);
                                        if (medicalSummaryDto != null)
                                        {
                                            if (hisContrast != null)
                                            {
                                                medicalSummaryDto.HisChargeItemCode = hisContrast.ChargeItemCode;
                                                medicalSummaryDto.execDeptCode = hisContrast.ExecDeptCode;
                                            }
                                            medicalSummaryDto.DeptType = departmentCode.DeptType;
                                            medicalSummaryDto.Status = 1;
                                            // When there is no server summary, medicalSummary is
                                            // null. Removing null finds nothing and leaves the
                                            // list unchanged.
                                            newMedicalSummaryList.Remove(medicalSummary);
                                        }
                                    }
                                    
                                } 
                            }
                            else
                                newMedicalSummaryList.Remove(medicalSummary);
                        }
                        /* 这里是呀项目，只有一个项目，所以有重复就应该为空，后面重新组装 */
                        if (newMedicalSummaryList.Count>0)
                        {
                            // Each leftover server summary belongs to an item that is on the
                            // server but not kept locally. If its department is known and a server
                            // charge row exists for it, that server row is filled with the HIS
                            // charge code, execution department and DeptType, and then added to
                            // ChargeDetailedDtos with a negative status.
                            foreach (var newMedicalSummary in newMedicalSummaryList)
                            {
                                var hisContrast = HISContrast.FirstOrDefault(q =>
                                    q.ProjectNumber.Trim() == newMedicalSummary.CombinationNumber.Trim());
                                var departmentCode = DepartmentCodeList.FirstOrDefault(q =>
                                    q.DeptCode.Trim() == newMedicalSummary.DepartmentCode.Trim());
                                if (departmentCode != null)
                                {
                                    var chargeDetailedDto = chargeDetailedList.FirstOrDefault(q =>
                                        q.ItemCode.Trim() == newMedicalSummary.CombinationNumber.Trim());
                                    if (chargeDetailedDto != null)
                                    {
                                        // The status depends on the server row's SFJS value. "0"
                                        // or null gives Status -1. Any other value that passed the
                                        // "-1" filter, such as "1", gives Status -2. For example,
                                        // if the server had item X with SFJS "0" and the user
                                        // removed X, X comes back as a charge row with Status -1.
                                        if ((chargeDetailedDto!=null && chargeDetailedDto.SFJS=="0") || (chargeDetailedDto != null && chargeDetailedDto.SFJS == null))
                                        {
                                            if (hisContrast != null)
                                            {
                                                chargeDetailedDto.HisChargeItemCode = hisContrast.ChargeItemCode;
                                                chargeDetailedDto.execDeptCode = hisContrast.ExecDeptCode;
                                            }
                                            chargeDetailedDto.DeptType = departmentCode.DeptType;
                                            chargeDetailedDto.Status = -1;
                                        }
                                        else
                                        {
                                            if (hisContrast != null)
                                            {
                                                chargeDetailedDto.HisChargeItemCode = hisContrast.ChargeItemCode;
                                                chargeDetailedDto.execDeptCode = hisContrast.ExecDeptCode;
                                            }
                                            chargeDetailedDto.DeptType = departmentCode.DeptType;
                                            chargeDetailedDto.Status = -2;
                                        }
                                        // The appended row is the server's own object from
                                        // chargeDetails, not a copy. Later changes to it are
                                        // therefore also seen through chargeDetailedList.
                                        ChargeDetailedDtos.Add(chargeDetailedDto);
                                    }
                                }

                            }
                        }
                        // The check type is always set to Normal on this path, before any
                        // validation runs.
                        RegisterInfoRecordDto.MedicalRegisterDto.CheckType = (CheckTypeEnum.Normal).EnumValueToString();
                        //根据身份证信息查询是否存在相关信息
                        if (!string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                        {
                            // If an archive already exists for this certificate number under a
                            // different trimmed name, the user must confirm. Cancel ends the save
                            // before anything has been written to the server.
                            var medicalArchiveMedicalArchiveDto = await
                                _medicalArchiveClientServices.GetMedicalArchiveByIdCardNo(RegisterInfoRecordDto
                                    .MedicalArchiveDto.CertificatesNo);
                            // The comparison is made only when the stored archive has a name. A
                            // null stored name skips the prompt.
                            if (medicalArchiveMedicalArchiveDto.Name != null && medicalArchiveMedicalArchiveDto.Name.Trim() != RegisterInfoRecordDto.MedicalArchiveDto.Name.Trim())
                            {
                                System.Windows.Forms.DialogResult dialogResults = System.Windows.Forms.MessageBox.Show("身份证和姓名不一致，是否覆盖？ ", "对话框标题", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
                                if (dialogResults == System.Windows.Forms.DialogResult.Cancel)
                                {
                                    return;
                                }
                            }
                        }
                        // The checks below run in a fixed order, and only the first failure is
                        // shown. Each failure shows a warning on the UI thread and returns from
                        // the task lambda, and the wait indicator is then cleared after Task.Run.
                        // In-memory changes already made to ChargeDetailedDtos and
                        // SelectedProjectCodes stay in place after these returns.
                        if (string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber))
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                NotificationExtensions.WarningNotificationWindow("提示", "单位不能为空");
                            });
                            return;
                        }
                        if (string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalArchiveDto.Name))
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                NotificationExtensions.WarningNotificationWindow("提示", "姓名不能为空");
                            });
                            return;
                        }
                        // An empty certificate number is accepted only when CertificatesType is
                        // "88".
                        if (string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo) && RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType != "88")
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                NotificationExtensions.WarningNotificationWindow("提示", "证件号码不能为空");
                            });
                            return;
                        }
                        if (RegisterInfoRecordDto.MedicalArchiveDto.Birthday == DateTime.MinValue)
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                NotificationExtensions.WarningNotificationWindow("提示", "出生年月不能为空");
                            });
                            return;
                        }
                        if (string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalArchiveDto.ContactNumber))
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                NotificationExtensions.WarningNotificationWindow("提示", "联系电话不能为空");
                            });
                            return;
                        }
                        // Only the length is checked, and it must be exactly 11 characters. For
                        // example, "0931-1234567" has 12 characters and is rejected. Content is
                        // not checked, so 11 letters would pass.
                        if (RegisterInfoRecordDto.MedicalArchiveDto.ContactNumber.Length != 11)
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                NotificationExtensions.WarningNotificationWindow("提示", "联系电话格式有误");
                            });
                            return;
                        }

                        // Types "01" and "02" both use VerifyIDCardNo. Types 03, 04, 06 and 07
                        // each have their own validator. Any other type, such as "88", gets no
                        // format check.
                        if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "01" && !Valid.VerifyIDCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误");
                            });
                            return;
                        }
                        if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "02" && !Valid.VerifyIDCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误");
                            });
                            return;
                        }
                        if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "03" && !Valid.VerifyofPassportCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误（示例：E00000001）");
                            });
                            return;
                        }
                        if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "04" && !Valid.VerifyofFicialCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误（示例：甘字第0100000号）");
                            });
                            return;
                        }
                        if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "06" && !Valid.VerifyofHongKongAndMacaoCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误（示例：M10000000）");
                            });
                            return;
                        }
                        if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "07" && !Valid.VerifyofTaiWanCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误（示例：10000000）");
                            });
                            return;
                        }
                        // RegisterType2 is required only when register types were loaded. The
                        // else-if is reached only when that check passes, so the occupation rules
                        // for type "5" never run together with the missing-type warning.
                        if (RegisterTypeDtos.Count > 0 && RegisterInfoRecordDto.MedicalRegisterDto.RegisterType2 == null)
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                NotificationExtensions.WarningNotificationWindow("提示", RegisterInfoRecordDto.MedicalArchiveDto.Name + "，登记类型不能为空");
                            });
                            return;
                        }
                        else if (RegisterInfoRecordDto.MedicalRegisterDto.RegisterType2 == "5")
                        {
                            if (RegisterInfoRecordDto.MedicalArchiveDto.Occupation == null)
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                {
                                    NotificationExtensions.WarningNotificationWindow("提示", RegisterInfoRecordDto.MedicalArchiveDto.Name + "，登记类型为核酸时，职业分类不能为空");
                                });
                                return;
                            }
                            // The subclass is required only when OccupationalSubclassList has
                            // entries. An empty list lets a null subclass through.
                            if (OccupationalSubclassList.Count() > 0 && RegisterInfoRecordDto.MedicalArchiveDto.OccupationalSubclass == null)
                            {
                                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                {
                                    NotificationExtensions.WarningNotificationWindow("提示", RegisterInfoRecordDto.MedicalArchiveDto.Name + "，职业子分类列表不为空时，职业子分类不能为空");
                                });
                                return;
                            }
                        }
                        // The display name is looked up from the chosen RegisterType2 code. It
                        // becomes null when no entry in RegisterTypeDtos matches.
                        RegisterInfoRecordDto.MedicalRegisterDto.RegisterType2Name = RegisterTypeDtos.FirstOrDefault(q => q.DictCode == RegisterInfoRecordDto.MedicalRegisterDto.RegisterType2)?.DictName;
                        // Items can be changed only while PEStatus is 0, 1 or 2. The single user
                        // id compared here is exempt from this check.
                        if (RegisterInfoRecordDto.MedicalRegisterDto.PEStatus != 1 && RegisterInfoRecordDto.MedicalRegisterDto.PEStatus != 0 && RegisterInfoRecordDto.MedicalRegisterDto.PEStatus != 2 && LoginUserInstanceModel.UserId != "100025")
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                NotificationExtensions.WarningNotificationWindow("提示", RegisterInfoRecordDto.MedicalArchiveDto.Name + "已经完成总检了,需要取消总检才能修改项目,需要修改请联系总检医生取消总检");
                            });
                            return;
                        }
                        // Only the true case is written. When IsRecheck is false, the DTO keeps
                        // whatever IsRecheck value it already had.
                        if (IsRecheck)//老板需要复检
                        {
                            RegisterInfoRecordDto.IsRecheck = 1;
                        }
                        // The boolean form field maps directly to sex: true gives Male and false
                        // gives Female. There is no unset state on this path.
                        if (SexSelected)
                        {
                            RegisterInfoRecordDto.MedicalArchiveDto.Sex = SexEnum.Male.EnumToInt();
                        }
                        else
                        {
                            RegisterInfoRecordDto.MedicalArchiveDto.Sex = SexEnum.Female.EnumToInt();
                        }
                        // This check comes after the charge reconciliation, so returning here does
                        // not undo that earlier work.
                        if (SelectedItems.Count() == 0)
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                NotificationExtensions.WarningNotificationWindow("提示", "未选择项目");
                            });
                            return;
                        }
                        // Server values are copied onto the local summaries by exact
                        // CombinationNumber, without trimming (unlike the earlier matches). The
                        // save then sends the server's current summary, doctor, report and picture
                        // fields, not those loaded when the form opened. Local summaries with no
                        // server match keep their own values.
                        foreach (
                            var medicalSummaryDto in
                                RegisterInfoRecordDto.MedicalSummaryDtos)
                        {
                            var medicalSummary = medicalSummaryList.FirstOrDefault(q => q.CombinationNumber == medicalSummaryDto.CombinationNumber);
                            if (medicalSummary != null)
                            {
                                medicalSummaryDto.Summary = medicalSummary.Summary;
                                medicalSummaryDto.Proposal = medicalSummary.Proposal;
                                medicalSummaryDto.SettlementMark = medicalSummary.SettlementMark;
                                medicalSummaryDto.SummaryDoctor = medicalSummary.SummaryDoctor;
                                medicalSummaryDto.SummaryDoctorName = medicalSummary.SummaryDoctorName;
                                medicalSummaryDto.SummaryDate = medicalSummary.SummaryDate;
                                medicalSummaryDto.ForcedEnd = medicalSummary.ForcedEnd;
                                medicalSummaryDto.Operator = medicalSummary.Operator;
                                medicalSummaryDto.OperatorName = medicalSummary.OperatorName;
                                medicalSummaryDto.InspectionFindings = medicalSummary.InspectionFindings;
                                medicalSummaryDto.InspectionGroupDescription = medicalSummary.InspectionGroupDescription;
                                medicalSummaryDto.ConsolidatedProject = medicalSummary.ConsolidatedProject;
                                medicalSummaryDto.PictureStatus = medicalSummary.PictureStatus;
                                medicalSummaryDto.Reviser = medicalSummary.Reviser;
                                medicalSummaryDto.ModificationDate = medicalSummary.ModificationDate;
                                medicalSummaryDto.ReportStatus = medicalSummary.ReportStatus;
                            }
                        }
                        // Results, units, abnormal flags, examining doctor and date are taken from
                        // the freshly loaded server details, matched by exact ProjectNumber.
                        foreach (var medicalRecordDetailDto in
                                RegisterInfoRecordDto.MedicalRecordDetailDtos)
                        {
                            var medicalRecordDetail = medicalRecordDetailList.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailDto.ProjectNumber);
                            if (medicalRecordDetail != null)
                            {
                                medicalRecordDetailDto.Result = medicalRecordDetail.Result;
                                medicalRecordDetailDto.ProjectUnit = medicalRecordDetail.ProjectUnit;
                                medicalRecordDetailDto.AbnormalSign = medicalRecordDetail.AbnormalSign;
                                medicalRecordDetailDto.AbnormalPrompt = medicalRecordDetail.AbnormalPrompt;
                                medicalRecordDetailDto.ExaminationDoctor = medicalRecordDetail.ExaminationDoctor;
                                medicalRecordDetailDto.ExaminingDoctorName = medicalRecordDetail.ExaminingDoctorName;
                                medicalRecordDetailDto.InspectionDate = medicalRecordDetail.InspectionDate;
                            }
                        }
                        // Registrant and department code come from the logged-in user. The
                        // department name is filled only when GetBasicDeptDtos returns a
                        // department with that code. Otherwise the old name stays.
                        RegisterInfoRecordDto.MedicalRegisterDto.Registrant = LoginUserInstanceModel.UserCode;
                        RegisterInfoRecordDto.MedicalRegisterDto.AdministrativeDeptCode = LoginUserInstanceModel.AdministrativeDeptCode;
                        var basicDepts = await _basicDeptClientServices.GetBasicDeptDtos();
                        var basicDept = basicDepts.FirstOrDefault(q => q.DeptNo == LoginUserInstanceModel.AdministrativeDeptCode);
                        if (basicDept != null)
                        {
                            RegisterInfoRecordDto.MedicalRegisterDto.AdministrativeDeptName = basicDept.DeptName;
                        }
                        // The overrides are applied in order, so later ones win. For example, a
                        // "健康证" plan sets HealthCertificates, but if PEType is false the result is
                        // Free.
                        if (RegisterInfoRecordDto.MedicalPlanTypeDto?.MedicalPlanName == "健康证")
                        {
                            RegisterInfoRecordDto.MedicalRegisterDto.RegisterType = RegisterTypeEnum.HealthCertificates.EnumToInt();
                        }
                        //将公务员单位登记类型改成04，公务员，方便统计
                        if (RegisterInfoRecordDto.MedicalPlanTypeDto?.MedicalPlanName == "公务员")
                        {
                            RegisterInfoRecordDto.MedicalRegisterDto.RegisterType = RegisterTypeEnum.Qualify.EnumToInt();
                        }
                        //将单位团检改成03，方便统计
                        if (!PEType)
                        {
                            RegisterInfoRecordDto.MedicalRegisterDto.RegisterType = RegisterTypeEnum.Free.EnumToInt();
                        }
                        #region
                        //如果存在项目
                        if (medicalSummaryList.Count() > 0)
                        {
                            // The confirmation is asked only when the server already has
                            // summaries, so a first save never prompts. A different count always
                            // prompts. With equal counts, it prompts only if some local code is
                            // missing on the server: server [A,B] with local [A,C] gives arr [C]
                            // and a prompt, while local [B,A] gives none.
                            if (RegisterInfoRecordDto.MedicalSummaryDtos.Count > medicalSummaryList.Count || RegisterInfoRecordDto.MedicalSummaryDtos.Count < medicalSummaryList.Count)
                            {
                                System.Windows.Forms.DialogResult dialogResults = System.Windows.Forms.MessageBox.Show("项目发生变动是否保存", "对话框标题", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
                                if (dialogResults == System.Windows.Forms.DialogResult.Cancel)
                                {
                                    return;
                                }
                            }
                            else
                            {
                                // 获取到新的 自选项目 组>组合项目
                                List<MedicalSummaryDTO> arr = RegisterInfoRecordDto.MedicalSummaryDtos.ToList().Where((x, _) => !medicalSummaryList.Any(@if => @if.CombinationNumber.Trim() == x.CombinationNumber.Trim())).ToList();
                                if (arr.Count() != 0)
                                {
                                    System.Windows.Forms.DialogResult dialogResults = System.Windows.Forms.MessageBox.Show("项目发生变动是否保存", "对话框标题", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
                                    if (dialogResults == System.Windows.Forms.DialogResult.Cancel)
                                    {
                                        return;
                                    }
                                }
                            }
                        }

                        #endregion
                        // From here on, an exception is reported as a save failure that includes
                        // the exception message.
                        error = 1;//保存登记表

                        // A snapshot of SelectedItems is sent with the registration, so later
                        // changes to the form's selection do not change what was saved.
                        RegisterInfoRecordDto.SelectedItems = SelectedItems.ToList();

                        // res.Success decides between the success path and the failure path. The
                        // failure path also removes data already inserted for this PECode.
                        var res = await _patientRegisterClientServices.SavePatientRegister(RegisterInfoRecordDto);
                        if (res.Success)
                        {
                            // The appointment state is updated only when the form was opened from
                            // an appointment, meaning MedicalAppointmentDto is set.
                            if (MedicalAppointmentDto != null)//预约登记
                            {
                                await _medicalAppointmentClientServices.UpdateMedicalAppointmentState(MedicalAppointmentDto);//预约登记
                            }

                            await GetMedicalAppointmentInfo();
                            // Stage 2 covers reloading the register and archive, uploading the
                            // head portrait and the HIS order call.
                            error = 2;
                            var medicalRegister = await _patientRegisterClientServices.GetMedicalRegisterByIdPECode(RegisterInfoRecordDto.MedicalRegisterDto.PECode);
                            RegisterInfoRecordDto.MedicalArchiveDto = await _medicalArchiveClientServices.GetMedicalArchiveByIdArchiveCode(medicalRegister.ArchiveCode);
                            // Results in DataRecordDetails are copied onto the record details with
                            // the same ProjectNumber. This changes only the in-memory DTO that is
                            // passed to the HIS order below.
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
                                // The cast throws when HeadPicture is not a BitmapSource. A frozen
                                // bitmap has no Dispatcher and can be read from this thread.
                                // Otherwise the pixels must be read on the bitmap's owning thread,
                                // which the else branch does.
                                var bitmapSource = (BitmapSource)HeadPicture;
                                if (bitmapSource.Dispatcher == null)
                                {
                                    // The bitmap is converted to 32-bit premultiplied ARGB.
                                    // Int32Rect.Empty copies the whole image, and the buffer size
                                    // is Height times Stride: a 100x120 image has a stride of 400
                                    // and needs 48,000 bytes. The result is encoded as BMP for
                                    // HeadPortraitDTO.Picture.
                                    var bitmap = new System.Drawing.Bitmap(bitmapSource.PixelWidth, bitmapSource.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                                    var bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, bitmap.Size), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                                    bitmapSource.CopyPixels(Int32Rect.Empty, bitmapData.Scan0, bitmapData.Height * bitmapData.Stride, bitmapData.Stride);
                                    bitmap.UnlockBits(bitmapData);
                                    var memoryStream = new MemoryStream();
                                    bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Bmp);
                                    var picture = memoryStream.GetBuffer();
                                    memoryStream.Close();
                                    var headPortraitDto = new HeadPortraitDTO
                                    {
                                        ArchiveCode = RegisterInfoRecordDto.MedicalArchiveDto.ArchiveCode,
                                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                        Picture = picture
                                    };
                                    await _headPortraitClientServices.SaveHeadPortrait(headPortraitDto);
                                }
                                else
                                {
                                    // InvokeAsync with an async lambda produces an operation whose
                                    // result is the inner task. Task.Unwrap lets the await wait
                                    // until SaveHeadPortrait finishes, not just until the lambda
                                    // reaches its first await.
                                    await bitmapSource.Dispatcher.InvokeAsync(async () =>
                                    {
                                        var bitmap = new System.Drawing.Bitmap(bitmapSource.PixelWidth, bitmapSource.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                                        var bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, bitmap.Size), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                                        bitmapSource.CopyPixels(Int32Rect.Empty, bitmapData.Scan0, bitmapData.Height * bitmapData.Stride, bitmapData.Stride);
                                        bitmap.UnlockBits(bitmapData);
                                        var memoryStream = new MemoryStream();
                                        bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Bmp);
                                        var picture = memoryStream.GetBuffer();
                                        memoryStream.Close();
                                        var headPortraitDto = new HeadPortraitDTO
                                        {
                                            ArchiveCode = RegisterInfoRecordDto.MedicalArchiveDto.ArchiveCode,
                                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                            Picture = picture
                                        };
                                        await _headPortraitClientServices.SaveHeadPortrait(headPortraitDto);
                                    }).Task.Unwrap();
                                }
                            }

                            // The HIS order is sent only for the two Hospital values checked here,
                            // and both send the same payload. Other hospitals skip it. PEType is
                            // sent as 1 when true and 2 when false. The charge list passed in is
                            // the deferred filtered query, together with the reconciled charge
                            // rows and their status codes.
                            if (LoginUserInstanceModel.Hospital == "BRIVOTIA")
                            {
                                await _hisApplyClientServices.Order(new OrderDTO
                                {
                                    RegisterInfoRecordDto = RegisterInfoRecordDto,
                                    HISContrastList = HISContrast,
                                    ChargeDetailedDtos = ChargeDetailedDtos,
                                    DepartmentCodeList = DepartmentCodeList,
                                    medicalSummaryList = medicalSummaryList,
                                    ProjectCodeKeepList = ProjectCodeKeepList,
                                    chargeDetailedList = chargeDetailedList,
                                    UserName= LoginUserInstanceModel.UserName,
                                    UserCode = LoginUserInstanceModel.UserCode,
                                    PEType = PEType ? 1 : 2
                                });
                            }
                            else if (LoginUserInstanceModel.Hospital == "WELNOLIN")
                            {
                                await _hisApplyClientServices.Order(new OrderDTO
                                {
                                    RegisterInfoRecordDto = RegisterInfoRecordDto,
                                    HISContrastList = HISContrast,
                                    ChargeDetailedDtos = ChargeDetailedDtos,
                                    DepartmentCodeList = DepartmentCodeList,
                                    medicalSummaryList = medicalSummaryList,
                                    ProjectCodeKeepList = ProjectCodeKeepList,
                                    chargeDetailedList = chargeDetailedList,
                                    UserName = LoginUserInstanceModel.UserName,
                                    UserCode = LoginUserInstanceModel.UserCode,
                                    PEType = PEType ? 1 : 2
                                });
                            }

                            // Stage 3 labels a failure in GetAllRegisterInfo. It is called without
                            // await, so only an exception it throws directly is caught here.
                            error = 3;//调用划价单接口
                            GetAllRegisterInfo();
                            error = 4;//检验打印
                            // The external barcode program is started only when no process exists
                            // yet or the previous one has exited. If it is still running, no new
                            // start happens. Arguments are joined with semicolons: PECode "P001",
                            // user "u1" and code "C1" give "Bar;TJ;P001;u1;C1;".
                            if (IsLisBarcode)
                            {
                                if (process == null)
                                {
                                    process = new Process();
                                    process.StartInfo.FileName = "C:\\Program Files\\LisClient\\AutoUpdate.exe";
                                    process.StartInfo.Arguments = "Bar;TJ;" + RegisterInfoRecordDto.MedicalRegisterDto.PECode + ";" + LoginUserInstanceModel.UserName + ";" + LoginUserInstanceModel.UserCode + ";";
                                    process.Start();
                                }
                                else if (process.HasExited)
                                {
                                    process.StartInfo.CreateNoWindow = true;
                                    process.StartInfo.Arguments = "Bar;TJ;" + RegisterInfoRecordDto.MedicalRegisterDto.PECode + ";" + LoginUserInstanceModel.UserName + ";" + LoginUserInstanceModel.UserCode + ";";
                                    process.Start();
                                }

                                // WindowStyle is set after Start, so it has no effect on the run
                                // that just began. It is kept in StartInfo and applies the next
                                // time the process field is started again.
                                process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                            }
                            error = 5;//打印指引单
                            // The report name starts from the user's default. It is replaced only
                            // when the chosen register type has a "GuidanceSheet" config entry
                            // whose DictCodeId equals that type's Id.
                            if (IsGuidanceSheet)
                            {
                                var defaultGuidanceSheet = LoginUserInstanceModel.DefaultGuidanceSheet; //指导单
                                var registerTypeDto = RegisterTypeDtos.FirstOrDefault(q => q.DictCode == RegisterInfoRecordDto.MedicalRegisterDto.RegisterType2);
                                if (registerTypeDto != null)
                                {
                                    // The filtered list is assigned back to ServiceConfigs. After
                                    // one print, the field holds only the GuidanceSheet entries.
                                    ServiceConfigs = ServiceConfigs.Where(q => q.ConfigEnName == "GuidanceSheet").ToList(); //指导单分组
                                    if (ServiceConfigs.Count() > 0)
                                    {
                                        var serviceConfig = ServiceConfigs.FirstOrDefault(q => q.DictCodeId == registerTypeDto.Id.ToString());
                                        if (serviceConfig != null)
                                        {
                                            defaultGuidanceSheet = serviceConfig.ConfigValue;
                                        }
                                    }
                                }
                                // The report is built from locally downloaded report files. The
                                // parameter "tjbh" carries the PECode with ReplaceString set. The
                                // printer name comes from the "Printer" app setting.
                                RMIManager.ProxyMode = "DllMode";
                                var reportManager = new ReportManager();
                                reportManager.DownloadAllReport();
                                reportManager.DeployMode = EnumReportDeployMode.LocalDownloadReport;
                                var parameters = new List<ReportSqlParameter>();
                                parameters.Add(new ReportSqlParameter() { Name = "tjbh", Value = RegisterInfoRecordDto.MedicalRegisterDto.PECode, ReplaceString = true });
                                var preparedReportResult = reportManager.BuildPreparedReport(defaultGuidanceSheet, "", parameters);
                                var printer = ConfigurationManager.AppSettings["Printer"];
                                preparedReportResult.Print(printer);
                                // The register is reloaded before the update, so
                                // UpdatePatientRegister writes the server's current row plus the
                                // date, archive code and print flag set below. Without the reload,
                                // it would write the stale client copy.
                                RegisterInfoRecordDto.MedicalRegisterDto = await _patientRegisterClientServices.GetMedicalRegisterByIdPECode(RegisterInfoRecordDto.MedicalRegisterDto.PECode);
                                RegisterInfoRecordDto.MedicalRegisterDto.PEDate = DateTime.Now;//指导单打印后，要给体检日期赋值，否则修改后体检日期会变化
                                RegisterInfoRecordDto.MedicalRegisterDto.ArchiveCode = RegisterInfoRecordDto.MedicalArchiveDto.ArchiveCode;//健康库org患者id,修改时，不会变化
                                RegisterInfoRecordDto.MedicalRegisterDto.GuideSheetPrintFlag = "1";
                                await _patientRegisterClientServices.UpdatePatientRegister(RegisterInfoRecordDto.MedicalRegisterDto);//体检日期=登记时间
                                await _patientRegisterClientServices.UpdatePrintingNumber(RegisterInfoRecordDto.MedicalRegisterDto.PECode);//更新指导单打印次数
                            }
                            // The success message is shown only after every enabled follow-up step
                            // has finished. An exception in any of them goes to the catch block
                            // instead.
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                NotificationExtensions.SuccessNotificationWindow("提示", "保存成功");
                            });
                            mainWindowViewModel.WaitIndicator(false, "数据加载中");
                            return;
                        }
                        else
                        {
                            // This branch runs only when the save call returns Success false, not
                            // when it throws. An exception during the save is reported by the
                            // catch block and does not trigger the delete below.
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                NotificationExtensions.FailNotificationWindow("提示", "保存失败");
                            });
                            //调用后台接口 删除登记和检查表中已插入的数据
                            List<string> PECodeList = new List<string>();
                            PECodeList.Add(RegisterInfoRecordDto.MedicalRegisterDto.PECode);
                            // AllDelete takes a list of codes. Here it always gets exactly one:
                            // this registration's PECode.
                            await _patientRegisterClientServices.AllDelete(PECodeList);
                            mainWindowViewModel.WaitIndicator(false, "数据加载中");
                            return;
                        }
                    }
                    catch (Exception e)
                    {
                        // The message depends on the last stage number set before the exception.
                        // For example, a throw inside the guidance sheet printing, after error was
                        // set to 5, is reported as a printer failure.
                        if (error == 1)
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                NotificationExtensions.FailNotificationWindow("提示", "保存失败：" + e.Message);
                            });
                        }
                        else if (error == 2)
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                NotificationExtensions.FailNotificationWindow("提示", "数据推送失败：" + e.Message);
                            });
                        }
                        else if (error == 3)
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                NotificationExtensions.FailNotificationWindow("提示", "获取病人列表失败：" + e.Message);
                            });
                        }
                        else if (error == 4)
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                NotificationExtensions.FailNotificationWindow("提示", "调用检验打印失败：" + e.Message);
                            });
                        }
                        else if (error == 5)
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                NotificationExtensions.FailNotificationWindow("提示", "打印机调用失败：" + e.Message);
                            });
                        }
                        else
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                NotificationExtensions.FailNotificationWindow("提示", "保存失败：" + e.Message);
                            });
                        }
                        Log.Error("保存:" + e.Message);
                        mainWindowViewModel.WaitIndicator(false, "数据加载中");
                    }

                });
                // This runs after the background task completes. It clears the indicator for
                // validation returns and confirmation cancels, which do not hide it themselves.
                mainWindowViewModel.WaitIndicator(false, "数据加载中");
            }, false)); }
        }
        #endregion
    }
}
