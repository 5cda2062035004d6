using System;

namespace VELRINIX.PEIS.DTO.BookingSystem.MedicalHistory
{
    /// <summary>
    /// M_病史工作场所情况信息
    /// </summary>
    public class WorkHistoryRecordDTO
    {
        /// <summary>
        /// StartDateTime and EndDateTime are non-nullable, so an unset period reads as
        /// DateTime.MinValue; StartAndEnd carries the same period as separate text.
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// 体检编号
        /// </summary>
        public string PECode { get; set; }
        /// <summary>
        /// 档案编号
        /// </summary>
        public string ArchiveCode { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartDateTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndDateTime { get; set; }
        /// <summary>
        /// 起始止期文本
        /// </summary>
        public string StartAndEnd { get; set; }
        /// <summary>
        /// 工作单位
        /// </summary>
        public string WorkUnit { get; set; }
        /// <summary>
        /// 部门/车间
        /// </summary>
        public string DepartmentWorkshop { get; set; }
        /// <summary>
        /// 工种编码
        /// </summary>
        public string WorkType { get; set; }
        /// <summary>
        /// 危害因素编码
        /// </summary>
        public string RiskFactorsValue { get; set; }
        /// <summary>
        /// 危害因素编码文本
        /// </summary>
        public string RiskFactors { get; set; }
        /// <summary>
        /// 危害因素
        /// </summary>
        public string RiskFactorsName { get; set; }
        /// <summary>
        /// 防护措施编码
        /// </summary>
        public string ProtectiveMeasuresValue { get; set; }
        /// <summary>
        /// 防护措施编码文本
        /// </summary>
        public string ProtectiveMeasures { get; set; }
        /// <summary>
        /// 防护措施
        /// </summary>
        public string ProtectiveMeasuresName { get; set; }


        /// <summary>
        /// Of the medical history record DTOs, only this one carries UpdatorName.
        /// </summary>
        public int IsDelete { set; get; }
        public DateTime CreateTime { set; get; }
        /// <summary>
        /// CreatorId and UpdatorId are long here, while the other medical history DTOs hold them as
        /// strings; convert when copying audit fields between them.
        /// </summary>
        public long CreatorId { set; get; }
        public string CreatorName { set; get; }
        public DateTime UpdateTime { set; get; }
        public long UpdatorId { set; get; }
        public string UpdatorName { set; get; }
    }
}
