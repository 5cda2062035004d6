/*
 * Runs the automatic summary for one examination department of an examinee. It checks who may
 * summarize, loads the automatic-diagnosis rules, and walks the department's result rows to build
 * the summary text and the advice (Proposal). It then saves the rows and the summary and notifies
 * the rest of the client. Internal and surgical departments get blood pressure, BMI and waist–hip
 * lines, and numeric rows are checked against ProjectCodes limits. Ultrasound rows are checked
 * against each row's own ReferenceRange instead. Every row can also match rule numbers, which are
 * turned into formula strings, evaluated by Calculator, and add advice when true.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI.ModuleInjection;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.Calculate;
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.Infrastructure.Common.Valid;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.PEClient.Model;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.WebFramework.Enums;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DTO = VELRINIX.PEIS.DTO;
using Messenger = GalaSoft.MvvmLight.Messaging.Messenger;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class DiagnosticTableViewModel : BaseViewModel
    {
        
        /// <summary>
        /// Command handler with no use of its argument; being async void, any exception it does not
        /// catch itself would escape to the dispatcher, which is why the whole body sits inside one
        /// try block.
        /// </summary>
        private async void txtSummary_Click(object obj)
        {
            // Every step below, including the service calls and the many
            // FirstOrDefault(...).Member lookups that throw when nothing matches, ends in the
            // single catch that shows a generic failure message.
            try
            {
                // Working state for one run: a row list that can shrink, collected rule numbers
                // and their formula strings kept in matching order, and the summary copy being
                // built.
                List<MedicalRecordDetailDTO> medicalRecordDetailDtos;
                ObservableCollection<MedicalRecordDetailDTO> temp;
                List<AutomaticDiagnosisStatisticsDTO> automaticDiagnosisStatistics;
                List<string> automaticDiagnosisStatisticsStrs;
                List<string> formulasStrs;
                MedicalSummaryDTO medicalSummary;
                // Another doctor's existing summary blocks the run unless the current user has
                // GeneralInspectionAuthority "1", AuditPower "1", or is the fixed user id 100025;
                // a summary with no SummaryDoctor, or one written by the current user, always
                // passes.
                if (!string.IsNullOrEmpty(MedicalSummary.SummaryDoctor) && MedicalSummary.SummaryDoctor != LoginUserInstanceModel.UserId && LoginUserInstanceModel.GeneralInspectionAuthority != "1" && LoginUserInstanceModel.AuditPower != "1" && LoginUserInstanceModel.UserId != "100025")
                {
                    // The warning says the item is already summarized and names SummaryDoctorName
                    // as the doctor to contact; nothing is changed.
                    DXMessageBox.Show("已小结，如果对小结信息有疑问，请联系" + MedicalSummary.SummaryDoctorName + " 医生", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else
                {
                    // The rules are fetched on every run and stored in the
                    // AutomaticDiagnosisStatistics property, which is what the matching loops and
                    // formula building below read, not this local.
                    automaticDiagnosisStatistics = await _automaticDiagnosisStatisticsClientServices.GetAutomaticDiagnosisStatistics();
                    AutomaticDiagnosisStatistics = automaticDiagnosisStatistics;
                    #region 自动小结前校验
                    // With no summary selected there is nothing to fill, so the run stops silently
                    // after the rules were loaded.
                    if (MedicalSummary == null)
                    {
                        return;
                    }
                    else if (MedicalSummary.SettlementMark == "2")//无法小结
                    {
                        DXMessageBox.Show("无法自动小结弃检的项目", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);//提示
                        return;
                    }
                    else if (RegisterInfoRecordDto.MedicalRegisterDto.PEStatus > 2 && LoginUserInstanceModel.UserId != "100025")
                    {
                        DXMessageBox.Show("该体检者已总检。\n如需修改,请与总检医生联系,取消总检", "提示",
                         MessageBoxButton.OK, MessageBoxImage.Warning);//提示
                        return;
                    }
                    #endregion
                    // Rule numbers and formula strings are appended in step later, so index i of
                    // one list always belongs to index i of the other.
                    automaticDiagnosisStatisticsStrs = new List<string>();//初始化自动小结数据
                    formulasStrs = new List<string>();
                    // A separate list of the same rows, so that height, weight, waist and hip rows
                    // can be removed from the per-row loop without removing them from the bound
                    // MedicalRecordDetail collection.
                    medicalRecordDetailDtos = new List<MedicalRecordDetailDTO>(MedicalRecordDetail);
                    // Set on the current summary before it is copied, so each copy made below
                    // carries SettlementMark "1".
                    MedicalSummary.SettlementMark = "1";

                    // All rows reading "未检" (not examined) gives a summary of just that text and
                    // no advice; an empty collection also takes this path, since 0 equals 0, and
                    // skips the rule evaluation entirely.
                    if (MedicalRecordDetail.Where(q => q.Result == "未检").Count() == MedicalRecordDetail.Count())
                    {
                        MedicalSummaryDTO medicalSummaryDtos = MedicalSummary.MapTo<MedicalSummaryDTO>();
                        medicalSummaryDtos.Summary = "未检";
                        medicalSummaryDtos.Proposal = "";
                        MedicalSummary = medicalSummaryDtos;
                    }
                    else
                    {
                        // A fresh mapped copy is built and assigned to MedicalSummary before its
                        // Summary and Proposal are cleared; the DepartmentCode lookup that follows
                        // reads it through the property.
                        medicalSummary = MedicalSummary.MapTo<MedicalSummaryDTO>();
                        MedicalSummary = medicalSummary;
                        medicalSummary.Summary = "";//初始化
                        medicalSummary.Proposal = "";//初始化
                        // The department is found in DepartmentCodeList by DepartmentCode and its
                        // DeptType compared with the Internal and Surgery enum strings; a code
                        // missing from the list throws here and ends in the catch.
                        if ((DepartmentCodeList.FirstOrDefault(q => q.DeptCode == MedicalSummary.DepartmentCode).DeptType == ExtensionsConvert.EnumValueToString(DeptTypeEnum.Internal)) || (DepartmentCodeList.FirstOrDefault(q => q.DeptCode == MedicalSummary.DepartmentCode).DeptType == ExtensionsConvert.EnumValueToString(DeptTypeEnum.Surgery)))//内科和外科
                        {
                            #region 获取血压
                            // Blood pressure is written only when both the systolic (收缩压) and
                            // diastolic (舒张压) rows exist with non-null results, as
                            // "systolic/diastolic mmHg"; both rows stay in the working list and
                            // still go through the per-row checks below.
                            if (medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "舒张压") != null && medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "收缩压") != null)
                            {
                                if (medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "舒张压").Result != null && medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "收缩压").Result != null)
                                {
                                    medicalSummary.Summary += "血压：" + medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "收缩压").Result + "/" + medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "舒张压").Result + "mmHg；";
                                }
                            }
                            #endregion
                            #region 身高体重BIM
                            // Height (身高, cm) and weight (体重, kg) are handled together, and both
                            // must exist for either to be reported.
                            if (medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "身高") != null && medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "体重") != null)
                            {
                                if (medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "身高").Result != null && medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "体重").Result != null)
                                {
                                    // Summary lines are appended with a trailing "；", which is the
                                    // only separator between entries in the built text.
                                    medicalSummary.Summary += "身高：" + medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "身高").Result + "cm ；";//自动小结
                                    medicalSummary.Summary += "体重：" + medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "体重").Result + "kg ；";//自动小结
                                    // BMI is weight divided by the square of height in metres,
                                    // passed through ToDecimal(2); for example 70 kg and 170 cm
                                    // give 70 / (1.7 × 1.7) ≈ 24.22.
                                    medicalSummary.Summary += $"体重指数BMI：{ (((medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "体重").Result).ToDecimal() / ((medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "身高").Result).ToDecimal() / 100 * ((medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "身高").Result).ToDecimal() / 100))).ToDecimal(2))}；";
                                    // The same BMI is recomputed for each band test: 24 up to but
                                    // not including 28 adds overweight (超重), 28 or more adds obese
                                    // (肥胖), and below 24 adds no line; 24.22 lands in the
                                    // overweight band.
                                    if ((((medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "体重").Result).ToDecimal() / ((medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "身高").Result).ToDecimal() / 100 * ((medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "身高").Result).ToDecimal() / 100))).ToDecimal(2)) >= (decimal)24)
                                    {
                                        if ((((medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "体重").Result).ToDecimal() / ((medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "身高").Result).ToDecimal() / 100 * ((medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "身高").Result).ToDecimal() / 100))).ToDecimal(2)) < (decimal)28)
                                        {

                                            medicalSummary.Summary += "超重；";
                                            // Advice is looked up by the band name with
                                            // null-conditional access, so a missing advice entry
                                            // does not throw and the bracketed heading is still
                                            // appended to Proposal.
                                            var medicalAdvice = MedicalAdvices.FirstOrDefault(q => q.Name == "超重");
                                            medicalSummary.Proposal += "[" + medicalAdvice?.Name + "]\n" + medicalAdvice?.SuggestedContent + "\n\n";
                                        }
                                        else if ((((medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "体重").Result).ToDecimal() / ((medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "身高").Result).ToDecimal() / 100 * ((medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "身高").Result).ToDecimal() / 100))).ToDecimal(2)) >= (decimal)28)
                                        {
                                            medicalSummary.Summary += "肥胖；";
                                            var medicalAdvice = MedicalAdvices.FirstOrDefault(q => q.Name == "肥胖");
                                            medicalSummary.Proposal += "[" + medicalAdvice?.Name + "]\n" + medicalAdvice?.SuggestedContent + "\n\n";
                                        }
                                    }
                                }

                                // Removal happens whenever both rows exist, even when a result was
                                // null and no BMI line was written, so these rows never reach the
                                // per-row loop; the item found in the bound collection is the same
                                // row held in the working list.
                                medicalRecordDetailDtos.Remove(MedicalRecordDetail.FirstOrDefault(q => q.EntryName == "身高"));
                                medicalRecordDetailDtos.Remove(MedicalRecordDetail.FirstOrDefault(q => q.EntryName == "体重"));
                            }
                            #endregion
                            #region 腰围臀围
                            // Waist (腰围) and hip (臀围) rows are reported and removed only when both
                            // results are non-null; otherwise they stay in the list and are judged
                            // by the per-row loop like any other row.
                            if (medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "腰围") != null && medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "臀围") != null)
                            {
                                if (medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "腰围").Result != null && medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "臀围").Result != null)
                                {
                                    medicalSummary.Summary += "腰围：" + medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "腰围").Result + "cm ；";//自动小结
                                    // The waist row is marked normal because it leaves the working
                                    // list right after and is never judged by the loop.
                                    medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "腰围").AbnormalSign = '0';
                                    // The waist–hip ratio is waist divided by hip through
                                    // ToDecimal(2), for example 85 cm and 100 cm give 0.85.
                                    medicalSummary.Summary += "腰臀比：" + ((medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "腰围").Result).ToDecimal() / (medicalRecordDetailDtos.FirstOrDefault(q => q.EntryName == "臀围").Result).ToDecimal()).ToDecimal(2) + "；";//自动小结
                                    medicalRecordDetailDtos.Remove(MedicalRecordDetail.FirstOrDefault(q => q.EntryName == "腰围"));
                                    medicalRecordDetailDtos.Remove(MedicalRecordDetail.FirstOrDefault(q => q.EntryName == "臀围"));
                                }
                            }
                            #endregion
                            #region 循环
                            // Each remaining row is first judged by itself (normal, abnormal text
                            // or out-of-range number) and then matched against the
                            // automatic-diagnosis rules.
                            foreach (var medicalRecordDetail in medicalRecordDetailDtos)
                            {
                               
                                if (!medicalRecordDetail.Result.IsNumber())//判断是是数字类型
                                {
                                    var project = this.ProjectCodes.FirstOrDefault(q => q.ItemNumber == medicalRecordDetail.ProjectNumber);
                                    // Text results count as normal when they read "未见异常" or "正常",
                                    // are "/", empty or null, or equal the project's
                                    // DefaultResults; this needs the row's ProjectNumber to exist
                                    // in ProjectCodes, since project is dereferenced without a
                                    // check.
                                    if (medicalRecordDetail.Result == "未见异常" || medicalRecordDetail.Result == "正常" || medicalRecordDetail.Result == "/" || medicalRecordDetail.Result == "" || medicalRecordDetail.Result == null || medicalRecordDetail.Result == project.DefaultResults)
                                    {
                                        medicalRecordDetail.AbnormalSign = '0';
                                    }
                                    else
                                    {
                                        // The service is called once for each abnormal text row to
                                        // get the project's predefined results.
                                        var projectResults = await _projectResultsClientServices.GetProjectResults(medicalRecordDetail.ProjectNumber);
                                        if (projectResults != null)//判断这个项目是否有专用结论
                                        {
                                            // A predefined result with the same text decides the
                                            // row: IsDisease "1" adds a summary line, marks the
                                            // row abnormal and adds advice named after that
                                            // result, while a non-disease match adds nothing and
                                            // leaves AbnormalSign as it was.
                                            var projectResult = projectResults.FirstOrDefault(q => q.Result == medicalRecordDetail.Result);
                                            if (projectResult != null)
                                            {
                                                if (projectResult.IsDisease == "1")//当前类似属于疾病
                                                {
                                                    medicalSummary.Summary += medicalRecordDetail.EntryName + "：" + medicalRecordDetail.Result + "；";
                                                    medicalRecordDetail.AbnormalSign = '1';
                                                    var medicalAdvice = MedicalAdvices.FirstOrDefault(q => q.Name == projectResult.Result);//查询建议
                                                    if (medicalAdvice != null)
                                                    {
                                                        medicalSummary.Proposal += "[" + medicalAdvice.Name + "]\n" + medicalAdvice.SuggestedContent + "\n\n";//生成建议
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Text not among the predefined results is reported
                                                // verbatim and marked abnormal.
                                                medicalSummary.Summary += medicalRecordDetail.EntryName + "：" + medicalRecordDetail.Result + "；";
                                                medicalRecordDetail.AbnormalSign = '1';//是否类异常
                                            }

                                        }
                                        else//文字类
                                        {
                                            // Without any predefined results, every non-normal
                                            // text is reported and marked abnormal.
                                            medicalSummary.Summary += medicalRecordDetail.EntryName + "：" + medicalRecordDetail.Result + "；";
                                            medicalRecordDetail.AbnormalSign = '1';//是否类异常
                                        }
                                    }

                                }
                                else
                                {
                                    // Numeric rows are judged only when the project exists and its
                                    // ReferenceCategory is "X-Y"; other categories and unknown
                                    // projects add nothing here.
                                    var projectCode = ProjectCodes.FirstOrDefault(q => q.ItemNumber == medicalRecordDetail.ProjectNumber);
                                    if (projectCode != null)
                                    {
                                        if (projectCode.ReferenceCategory == "X-Y")
                                        {
                                            // Limits of 0 to 0 are treated as unset and skip the
                                            // check; otherwise, with upper 5.5 and a result of
                                            // 6.1, the row is reported with its unit and marked
                                            // abnormal, and a value equal to a limit is not.
                                            if (projectCode.ReferenceUpperLimit > 0 || projectCode.ReferenceLowerLimit < 0)
                                            {
                                                if (projectCode.ReferenceUpperLimit < medicalRecordDetail.Result.ToDecimal())
                                                {
                                                    medicalSummary.Summary += medicalRecordDetail.EntryName + "：" + medicalRecordDetail.Result + medicalRecordDetail.ProjectUnit + "；";
                                                    medicalRecordDetail.AbnormalSign = '1';
                                                }
                                                else if (projectCode.ReferenceLowerLimit > medicalRecordDetail.Result.ToDecimal())
                                                {
                                                    medicalSummary.Summary += medicalRecordDetail.EntryName + "：" + medicalRecordDetail.Result + medicalRecordDetail.ProjectUnit + "；";
                                                    medicalRecordDetail.AbnormalSign = '1';
                                                }
                                            }
                                        }
                                    }
                                }

                                #region 自动小结
                                // Rule matching depends on the result kind: non-decimal text
                                // matches rules for the same EntryName whose ResultJudgmentMark or
                                // Result equals the text exactly, while decimal values use
                                // ExompleAcquisition with the rule's Result and
                                // ResultJudgmentMark; empty or null results match nothing.
                                if (!medicalRecordDetail.Result.IsDecimal() && !string.IsNullOrEmpty(medicalRecordDetail.Result))
                                {
                                    foreach (var automaticDiagnosisStatistic in AutomaticDiagnosisStatistics.Where(q => q.EntryName == medicalRecordDetail.EntryName && ((q.ResultJudgmentMark == medicalRecordDetail.Result) || (q.Result == medicalRecordDetail.Result))).OrderBy(q => q.Sort).ToList())
                                    {
                                        // Each AutomaticNumber is kept once, in order of first
                                        // match, so a rule spanning several rows yields one
                                        // formula later.
                                        if (automaticDiagnosisStatisticsStrs.FirstOrDefault(q => q == automaticDiagnosisStatistic.AutomaticNumber) == null)
                                        {
                                            automaticDiagnosisStatisticsStrs.Add(automaticDiagnosisStatistic.AutomaticNumber);
                                        }
                                    }
                                }
                                else if (medicalRecordDetail.Result.IsDecimal() && !string.IsNullOrEmpty(medicalRecordDetail.Result))
                                {
                                    foreach (var automaticDiagnosisStatistic in AutomaticDiagnosisStatistics.Where(q => q.EntryName == medicalRecordDetail.EntryName && ExompleAcquisition(q.Result, q.ResultJudgmentMark, medicalRecordDetail.Result)).OrderBy(q => q.Sort).ToList())//判断结论是表达式取值 
                                    {
                                        if (automaticDiagnosisStatisticsStrs.FirstOrDefault(q => q == automaticDiagnosisStatistic.AutomaticNumber) == null)
                                        {
                                            automaticDiagnosisStatisticsStrs.Add(automaticDiagnosisStatistic.AutomaticNumber);
                                        }
                                    }
                                }
                                #endregion
                            }
                            #endregion
                        }
                        #region 超声
                        else if (DepartmentCodeList.FirstOrDefault(q => q.DeptCode == MedicalSummary.DepartmentCode).DeptType == ExtensionsConvert.EnumValueToString(DeptTypeEnum.Ultrasound))//超声科
                        {
                            foreach (var medicalRecordDetail in medicalRecordDetailDtos)
                            {
                                
                                if (!medicalRecordDetail.Result.IsNumber())//判断是是数字类型
                                {
                                    var project = this.ProjectCodes.FirstOrDefault(q => q.ItemNumber == medicalRecordDetail.ProjectNumber);
                                    if (medicalRecordDetail.Result == "未见异常" || medicalRecordDetail.Result == "正常" || medicalRecordDetail.Result == "/" || medicalRecordDetail.Result == "" || medicalRecordDetail.Result == null || medicalRecordDetail.Result == project.DefaultResults)
                                    {
                                        medicalRecordDetail.AbnormalSign = '0';
                                    }
                                    else
                                    {
                                        var projectResults = await _projectResultsClientServices.GetProjectResults(medicalRecordDetail.ProjectNumber);


                                        if (projectResults != null)//判断这个项目是否有专用结论
                                        {
                                            var projectResult = projectResults.FirstOrDefault(q => q.Result == medicalRecordDetail.Result);
                                            if (projectResult != null)
                                            {
                                                
                                                if (projectResult.IsDisease == "1")//当前类似属于疾病
                                                {
                                                    medicalSummary.Summary += medicalRecordDetail.EntryName + "：" + medicalRecordDetail.Result + "；";
                                                    medicalRecordDetail.AbnormalSign = '1';
                                                    var medicalAdvice = MedicalAdvices.FirstOrDefault(q => q.Name == projectResult.Result);//查询建议
                                                    if (medicalAdvice != null)
                                                    {
                                                        medicalSummary.Proposal += "[" + medicalAdvice.Name + "]\n" + medicalAdvice.SuggestedContent + "\n\n";//生成建议


                                                    }

                                                }
                                            }
                                            else
                                            {
                                                medicalSummary.Summary += medicalRecordDetail.EntryName + "：" + medicalRecordDetail.Result + "；";
                                                medicalRecordDetail.AbnormalSign = '1';//是否类异常
                                            }
                                        }
                                        else//文字类
                                        {
                                            medicalSummary.Summary += medicalRecordDetail.EntryName + "：" + medicalRecordDetail.Result + "；";
                                            medicalRecordDetail.AbnormalSign = '1';//是否类异常
                                        }
                                    }

                                }
                                else
                                {
                                    // Defaults of 0 to 1000 apply when ReferenceRange is empty or
                                    // does not split into two numeric parts.
                                    int maximumReferenceRange = 1000;//最大值
                                    int minimumReferenceRange = 0;//最小值
                                    if (!string.IsNullOrEmpty(medicalRecordDetail.ReferenceRange))
                                    {
                                        // A range such as "3-8" splits into 3 and 8; a result of 9
                                        // is above 8 and gets the up arrow.
                                        var referenceRange = medicalRecordDetail.ReferenceRange.Split("-");
                                        if (referenceRange.Length > 1 && referenceRange[0].IsNumber() && referenceRange[1].IsNumber())
                                        {
                                            minimumReferenceRange = referenceRange[0].ToInt();
                                            maximumReferenceRange = referenceRange[1].ToInt();
                                        }
                                    }
                                    // The upper and lower tests are separate ifs, each adding a
                                    // summary line with an arrow, advice named EntryName plus "升高"
                                    // (raised) or "降低" (lowered) when such advice exists, and
                                    // AbnormalPrompt and AbnormalSign on the row.
                                    if (maximumReferenceRange < medicalRecordDetail.Result.ToDecimal())
                                    {
                                        medicalSummary.Summary += medicalRecordDetail.EntryName + "↑；";
                                        var medicalAdvice = MedicalAdvices.FirstOrDefault(q => q.Name == medicalRecordDetail.EntryName + "升高");//自动小结建议
                                        if (medicalAdvice != null)
                                        {
                                            medicalSummary.Proposal += "[" + medicalAdvice.Name + "]\n" + medicalAdvice.SuggestedContent + "\n\n";//生成建议
                                        }
                                        medicalRecordDetail.AbnormalPrompt = "↑";
                                        medicalRecordDetail.AbnormalSign = '1';
                                    }

                                    if (minimumReferenceRange > medicalRecordDetail.Result.ToDecimal())
                                    {
                                        medicalSummary.Summary += medicalRecordDetail.EntryName + "↓；";
                                        var medicalAdvice = MedicalAdvices.FirstOrDefault(q => q.Name == medicalRecordDetail.EntryName + "降低");//自动小结建议
                                        if (medicalAdvice != null)
                                        {
                                            medicalSummary.Proposal += "[" + medicalAdvice.Name + "]\n" + medicalAdvice.SuggestedContent + "\n\n";//生成建议
                                        }
                                        medicalRecordDetail.AbnormalPrompt = "↓";
                                        medicalRecordDetail.AbnormalSign = '1';
                                    }
                                }



                                #region 自动小结

                                // Same rule collection as in the internal and surgical loop,
                                // feeding the same list of rule numbers.
                                if (!medicalRecordDetail.Result.IsDecimal() && !string.IsNullOrEmpty(medicalRecordDetail.Result))
                                {
                                    foreach (var automaticDiagnosisStatistic in AutomaticDiagnosisStatistics.Where(q => q.EntryName == medicalRecordDetail.EntryName && ((q.ResultJudgmentMark == medicalRecordDetail.Result) || (q.Result == medicalRecordDetail.Result))).OrderBy(q => q.Sort).ToList())
                                    {
                                        if (automaticDiagnosisStatisticsStrs.FirstOrDefault(q => q == automaticDiagnosisStatistic.AutomaticNumber) == null)
                                        {
                                            automaticDiagnosisStatisticsStrs.Add(automaticDiagnosisStatistic.AutomaticNumber);
                                        }
                                    }
                                }
                                else if (medicalRecordDetail.Result.IsDecimal() && !string.IsNullOrEmpty(medicalRecordDetail.Result))
                                {
                                    foreach (var automaticDiagnosisStatistic in AutomaticDiagnosisStatistics.Where(q => q.EntryName == medicalRecordDetail.EntryName && ExompleAcquisition(q.Result, q.ResultJudgmentMark, medicalRecordDetail.Result)).OrderBy(q => q.Sort).ToList())//判断结论是表达式取值 
                                    {
                                        if (automaticDiagnosisStatisticsStrs.FirstOrDefault(q => q == automaticDiagnosisStatistic.AutomaticNumber) == null)
                                        {
                                            automaticDiagnosisStatisticsStrs.Add(automaticDiagnosisStatistic.AutomaticNumber);
                                        }
                                    }
                                }

                                #endregion
                            }
                        }

                        #endregion
                        #region 自动小结
                        // Every collected rule number becomes one formula string built from all
                        // rule rows sharing that number, not only the rows that matched.
                        foreach (var automaticDiagnosisStatisticsStr in automaticDiagnosisStatisticsStrs)
                        {
                            // Rule rows are joined in Sort order, each contributing its opening
                            // bracket, operand, operator, reference, closing bracket and
                            // Relationship; operands come from the full MedicalRecordDetail by
                            // ItemNumber, so rows removed from the working list can still be used.
                            var medicalRecordDetails = AutomaticDiagnosisStatistics.Where(q => q.AutomaticNumber == automaticDiagnosisStatisticsStr).OrderBy(q => q.Sort).ToList();
                            var onlyMagicString = "";
                            foreach (var automaticDiagnosisStatistic in medicalRecordDetails)
                            {
                                if (automaticDiagnosisStatistic.Operator == "like")
                                {
                                    // For "like", the row result is quoted and the reference
                                    // wrapped in %, e.g. brackets "(" and ")", result "positive",
                                    // reference "pos" and relationship "and" give "( 'positive'
                                    // like '%pos%') and ".
                                    onlyMagicString += automaticDiagnosisStatistic?.OpeningBracket + " '" + MedicalRecordDetail.FirstOrDefault(q => q.ProjectNumber == automaticDiagnosisStatistic.ItemNumber)?.Result + "' " + automaticDiagnosisStatistic?.Operator + " '%" + automaticDiagnosisStatistic?.Reference + "%'" + automaticDiagnosisStatistic?.TrailingBracket + " " + automaticDiagnosisStatistic?.Relationship + " ";
                                }
                                else
                                {
                                    // Other operators use the result as a decimal printed with the
                                    // invariant culture, so the decimal point is always "."
                                    // whatever the machine's locale, e.g. "( 6.1 > 5.5) and ".
                                    onlyMagicString += automaticDiagnosisStatistic?.OpeningBracket + " " + (MedicalRecordDetail.FirstOrDefault(q => q.ProjectNumber == automaticDiagnosisStatistic.ItemNumber)?.Result).ToDecimal().ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + automaticDiagnosisStatistic?.Operator + " " + automaticDiagnosisStatistic?.Reference + automaticDiagnosisStatistic?.TrailingBracket + " " + automaticDiagnosisStatistic?.Relationship + " ";
                                }
                            }
                            formulasStrs.Add(onlyMagicString);
                        }

                        // Index i of formulasStrs was built from index i of
                        // automaticDiagnosisStatisticsStrs, which is how a true formula finds its
                        // rule number.
                        for (var i = 0; i < formulasStrs.Count; i++)
                        {
                            // The evaluator's result is cast to bool; an evaluation error or a
                            // result that is not a bool ends in the catch below.
                            if ((bool)Calculator.FormulaCalculate(formulasStrs[i]))
                            {
                                // Advice is fetched by rule number; its Name is appended to
                                // Summary as is and Name with SuggestedContent to Proposal.
                                var medicalAdvice = this.GetMedicalAdvices(automaticDiagnosisStatisticsStrs[i]);
                                if (medicalAdvice != null)
                                {
                                    medicalSummary.Summary += medicalAdvice.Name;
                                    medicalSummary.Proposal += "[" + medicalAdvice.Name + "]\n" + medicalAdvice.SuggestedContent + "\n\n";
                                }
                            }
                        }
                        #endregion
                        // A summary with no lines at all reads "未见异常" (no abnormality found).
                        if (medicalSummary.Summary == "")
                        {
                            medicalSummary.Summary = "未见异常";
                            medicalSummary.SettlementMark = "1";
                        }
                        MedicalSummary = medicalSummary;
                    }

                    #region 血常规
                    // For combination "0705" the first row's ResultJudgmentMark overrides the
                    // built text: "未见异常" or "未检查" is copied into that row's Result and the summary
                    // and advice are cleared on a fresh copy; this runs after either earlier path,
                    // including the all-"未检" one.
                    if (MedicalSummary.CombinationNumber == "0705" &&
                        MedicalRecordDetail.Count > 0)
                    {
                        if (MedicalRecordDetail[0].ResultJudgmentMark == "未见异常")
                        {
                            MedicalRecordDetail[0].Result = "未见异常";
                            MedicalSummaryDTO medicalSummaryDtos = MedicalSummary.MapTo<MedicalSummaryDTO>();
                            medicalSummaryDtos.Summary = "";
                            medicalSummaryDtos.Proposal = "";
                            MedicalSummary = medicalSummaryDtos;
                        }
                        else if (MedicalRecordDetail[0].ResultJudgmentMark == "未检查")
                        {
                            MedicalRecordDetail[0].Result = "未检查";
                            MedicalSummaryDTO medicalSummaryDtos = MedicalSummary.MapTo<MedicalSummaryDTO>();
                            medicalSummaryDtos.Summary = "";
                            medicalSummaryDtos.Proposal = "";
                            MedicalSummary = medicalSummaryDtos;

                        }
                    }

                    // Rows are saved before the summary, and a failed row update shows the service
                    // message and stops, so the summary is then not saved; with no rows this step
                    // is skipped.
                    if (MedicalRecordDetail.Count > 0)
                    {
                        JsonDataResult result =
                            await _medicalRecordDetailClientServices.UpdateMedicalRecordDetail(
                                MedicalRecordDetail.MapToList<MedicalRecordDetailDTO>());
                        if (!result.Success)
                        {
                            System.Windows.MessageBox.Show(result.Message);
                            return;
                        }
                    }
                    #endregion

                    // The bound collection is replaced with a new instance holding the same rows
                    // after they were saved.
                    temp = new ObservableCollection<MedicalRecordDetailDTO>(MedicalRecordDetail);
                    MedicalRecordDetail = temp;

                    MedicalSummary.SummaryDate = DateTime.Now;

                    #region 医生处理

                    // SummaryDoctor becomes the job number of the employee named
                    // ExaminationDoctor; with no such employee it falls back to the first row's
                    // ExaminationDoctor value, or null when no row has one.
                    if (EmployeeList.FirstOrDefault(q => q.EmployeeName == ExaminationDoctor) == null)
                    {
                        if (MedicalRecordDetail.FirstOrDefault(q => q.ExaminationDoctor != null) != null)
                        {
                            MedicalSummary.SummaryDoctor =MedicalRecordDetail.FirstOrDefault(q => q.ExaminationDoctor != null).ExaminationDoctor;
                        }
                        else
                        {
                            MedicalSummary.SummaryDoctor = null;
                        }
                    }
                    else
                    {
                        MedicalSummary.SummaryDoctor = this.EmployeeList.FirstOrDefault(q => q.EmployeeName == ExaminationDoctor).EmployeeJobNumber;
                    }
                    // The display name is always ExaminationDoctor, even when the job number came
                    // from the fallback.
                    MedicalSummary.SummaryDoctorName = ExaminationDoctor;//小结医生

                    MedicalSummary.Operator = LoginUserInstanceModel.UserId;
                    MedicalSummary.OperatorName = LoginUserInstanceModel.UserName;
                    #endregion

                    // The matching entry in MedicalSummaryList gets the same text so the list
                    // shows it; an entry missing for this CombinationNumber throws and ends in the
                    // catch, after the rows were already saved.
                    MedicalSummaryList.FirstOrDefault(q => q.CombinationNumber == MedicalSummary.CombinationNumber).Summary = MedicalSummary.Summary;//为体检小结批量生成结论的是时候显示结论
                    MedicalSummaryList.FirstOrDefault(q => q.CombinationNumber == MedicalSummary.CombinationNumber).Proposal = MedicalSummary.Proposal;//为体检小结批量生成建议的是时候显示结论

                    // The summary is saved only after the rows succeeded and all its fields above
                    // were set.
                    await _medicalSummaryClientServices.SaveMedicalSummaryDto(MedicalSummary);

                    GteItem();
                    // Setting the flag true then false means anything reacting to changes of
                    // IstxtPECode sees both transitions, and the flag always ends false.
                    IstxtPECode = true;
                    IstxtPECode = false;
                    // The examinee's status is refreshed through the service only after the
                    // summary was saved.
                    await _patientRegisterClientServices.PEStatusChange(this.PECode);
                    // Recipients registered for the "txtSummary" token receive an empty string as
                    // the signal that a summary was written.
                    Messenger.Default.Send(string.Empty, "txtSummary");
                }
            }
            catch (Exception)
            {
                // Any failure anywhere above shows only a generic "auto summary failed" warning;
                // steps already done, such as the row update, are not undone here.
                DXMessageBox.Show("自动小结失败", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);//提示
            }
        }
    }
}
