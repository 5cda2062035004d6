using System;

namespace VELRINIX.PEIS.DTO.BookingSystem.PE
{
    /// <summary>
    /// 全部结果：体检者的一条项目结果（取自检查明细）
    /// </summary>
    public class AllProjectresultsDTO
    {
        /// <summary>
        /// 体检号
        /// </summary>
        public string PECode { get; set; }
        /// <summary>
        /// 科室编码
        /// </summary>
        public string DepartmentCode { get; set; }
        /// <summary>
        /// 组合编号
        /// </summary>
        public string CombinationCode { get; set; }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string EntryName { get; set; }
        /// <summary>
        /// 结果
        /// </summary>
        public string Result { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string ProjectUnit { get; set; }
        /// <summary>
        /// 参考范围
        /// </summary>
        public string ReferenceRange { get; set; }
        /// <summary>
        /// 异常提示
        /// </summary>
        public string AbnormalPrompt { get; set; }
        /// <summary>
        /// 检查医生姓名
        /// </summary>
        public string ExaminingDoctorName { get; set; }
        /// <summary>
        /// 检查日期
        /// </summary>
        public DateTime? InspectionDate { get; set; }
    }
}
