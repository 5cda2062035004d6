using System;

namespace VELRINIX.PEIS.DTO.BookingSystem.Report
{
    /// <summary>
    /// 报告发送任务
    /// </summary>
    public class ReportTaskDTO
    {
        /// <summary>
        /// 体检编号
        /// </summary>
        public string PECode { get; set; }
        /// <summary>
        /// 状态（1 成功，0 失败）
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// 发送时间
        /// </summary>
        public DateTime SendDate { get; set; }
        /// <summary>
        /// 上传电子病历结果（1 成功，0 失败）
        /// </summary>
        public string ImportEMRResult { get; set; }
        /// <summary>
        /// 上传电子病历返回编号/信息
        /// </summary>
        public string ImportEMRNo { get; set; }
    }
}
