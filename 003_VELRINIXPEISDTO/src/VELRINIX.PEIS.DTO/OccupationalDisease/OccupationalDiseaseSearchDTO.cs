using System;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// 职业病检查统计查询条件DTO
    /// </summary>
    public class OccupationalDiseaseSearchDTO
    {
        /// <summary>
        /// 工作单位地址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 职业病单位
        /// </summary>
        public string EnterpriseName { get; set; }

        /// <summary>
        /// 标本号
        /// </summary>
        public string PECode { get; set; }

        /// <summary>
        /// 档案编号
        /// </summary>
        public string ArchiveCode { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public int Sex { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 身份证号码
        /// </summary>
        public string IDNumber { get; set; }

        /// <summary>
        /// 检查日期
        /// </summary>
        public DateTime PEDate { get; set; }

        /// <summary>
        /// 岗位状态
        /// </summary>
        public string JobState { get; set; }

        /// <summary>
        /// 是否有复查意见
        /// </summary>
        public int IsRecheck { get; set; }

        /// <summary>
        /// 提交状态
        /// </summary>
        public int State { get; set; }

        /// <summary>
        /// 危害因素
        /// </summary>
        public string HazardFactors { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartDateTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndDateTime { get; set; }

        /// <summary>
        /// 社会统一信用代码（行业标识码）
        /// </summary>
        public string SocialCreditCode { get; set; }

        /// <summary>
        /// 是否有复查意见
        /// </summary>
        public bool IsRecheckYes { get; set; }

        /// <summary>
        /// 是否有复查意见
        /// </summary>
        public bool IsRecheckNo { get; set; }

        /// <summary>
        /// 是否提交
        /// </summary>
        public bool IsSubmitYes { get; set; }

        /// <summary>
        /// 是否提交
        /// </summary>
        public bool IsSubmitNo { get; set; }
    }
}
