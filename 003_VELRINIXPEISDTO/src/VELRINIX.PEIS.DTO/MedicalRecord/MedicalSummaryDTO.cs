using System;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// Per-combination summary for one specimen, ordered by DeptOrder and then CombinationOrder.
    /// SummaryDate and ModificationDate are nullable. IsChecked is a selection flag, and
    /// IsReportShow is an int flag.
    /// </summary>
    public class MedicalSummaryDTO
    {
        /// <summary>
        /// 标本号(PECODE)
        /// </summary>
        public string PECode { get; set; }
        /// <summary>
        /// 科室编码(DEPARTMENT_CODE)
        /// </summary>
        public string DepartmentCode { get; set; }
        /// <summary>
        /// 科室排序(DEPT_ORDER)
        /// </summary>
        public int DeptOrder { get; set; }
        /// <summary>
        /// 组合编号(COMBINATION_NUMBER)
        /// </summary>
        public string CombinationNumber { get; set; }
        /// <summary>
        /// 结果描述(SUMMARY)
        /// </summary>
        public string Summary { get; set; }
        /// <summary>
        /// 体检建议(PROPOSAL)
        /// </summary>
        public string Proposal { get; set; }

        /// <summary>
        /// 结算标志(SETTLEMENT_MARK)
        /// </summary>
        public string SettlementMark { get; set; }

        public string SettlementMarkTxt
        {
            get
            {
                // Three-way display: "0" gives an empty cell, "1" gives √, and everything else
                // gives ×. Null does not match "0", so an unset mark shows × rather than blank.
                if (SettlementMark == "0")
                {
                    return "";
                }
                if (SettlementMark == "1")
                {
                    return "√";
                }
                return "×";
            }
            // Assignments are ignored, so the text always follows SettlementMark.
            set { }
        }
        /// <summary>
        /// 总检医生(SUMMARY_DOCTOR)
        /// </summary>
        public string SummaryDoctor { get; set; }
        /// <summary>
        /// 总检医生姓名
        /// </summary>
        public string SummaryDoctorName { get; set; }
        /// <summary>
        /// 总检时间(SUMMARY_DATE)
        /// </summary>
        public DateTime? SummaryDate { get; set; }
        /// <summary>
        /// 是否强制终止(FORCED_END)
        /// </summary>
        public string ForcedEnd { get; set; }
        /// <summary>
        /// 操作人(OPERATOR)
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// 操作人姓名
        /// </summary>
        public string OperatorName { get; set; }
        /// <summary>
        /// 检查所见(INSPECTION_FINDINGS)
        /// </summary>
        public string InspectionFindings { get; set; }
        /// <summary>
        /// 检查组说明(INSPECTION_GROUP_DESCRIPTION)
        /// </summary>
        public string InspectionGroupDescription { get; set; }
        /// <summary>
        /// 合并简码(CONSOLIDATED_PROJECT)
        /// </summary>
        public string ConsolidatedProject { get; set; }
        /// <summary>
        /// 图片状态(PICTURE_STATUS)
        /// </summary>
        public string PictureStatus { get; set; }
        /// <summary>
        /// 修改人(Reviser)
        /// </summary>
        public string Reviser { get; set; }
        /// <summary>
        /// 修改日期(ModificationDate)
        /// </summary>
        public DateTime? ModificationDate { get; set; }
        /// <summary>
        /// 分类报告状态(ReportStatus)
        /// </summary>
        public string ReportStatus { get; set; }
        /// <summary>
        /// 组合名称(COMBINATION_NAME)
        /// </summary>
        public string CombinationName { get; set; }
        /// <summary>
        /// 组合排序(COMBINATION_ORDER)
        /// </summary>
        public int CombinationOrder { get; set; }
        /// <summary>
        /// HIS申请单号(HIS_APPLY_NO)
        /// </summary>
        public string HisApplyNo { get; set; }
        /// <summary>
        /// 是否计费(CHARGE_STATUS)
        /// </summary>
        public string ChargeStatus { get; set; }
        /// <summary>
        /// 是否报告单显示(IS_REPORT_SHOW)
        /// </summary>
        public int IsReportShow { get; set; }

        /// <summary>
        /// 选择标记
        /// </summary>
        public bool IsChecked { get; set; }
    }
}
