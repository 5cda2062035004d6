namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// Maps an exam project to a HIS charge item. ProjectNumber carries the same field name that
    /// MedicalRecordDTO and MedicalAdviceDTO use for a project. Id is decimal, and NumberOfFees
    /// holds an amount, not a count.
    /// </summary>
    public class HISContrastDTO
    {
        /// <summary>
        /// 自增ID
        /// </summary>
        public decimal Id { get; set; }

        /// <summary>
        /// HIS项目代码
        /// </summary>
        public string ProjectNumber { get; set; }

        /// <summary>
        /// HIS项目编码
        /// </summary>
        public string ChargeItemCode { get; set; }

        /// <summary>
        /// HIS开发科室
        /// </summary>
        public string ExecDeptCode { get; set; }

        /// <summary>
        /// HIS项目名称
        /// </summary>
        public string CostName { get; set; }

        /// <summary>
        /// HIS项目级别
        /// </summary>
        public decimal CostLevel { get; set; }

        /// <summary>
        /// HIS项目单位
        /// </summary>
        public string CostUnit { get; set; }

        /// <summary>
        /// HIS体检编码
        /// </summary>
        public string ExternalInspectionNo { get; set; }

        /// <summary>
        /// HIS项目归并
        /// </summary>
        public string CostConsolidation { get; set; }

        /// <summary>
        /// HIS费用类别
        /// </summary>
        public string ExpenseCategory { get; set; }

        /// <summary>
        /// HIS应收金额
        /// </summary>
        public decimal NumberOfFees { get; set; }
    }
}
