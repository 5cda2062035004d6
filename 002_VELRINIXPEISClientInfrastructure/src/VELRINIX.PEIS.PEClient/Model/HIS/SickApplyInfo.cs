using System;

namespace VELRINIX.PEIS.PEClient.Model.HIS
{
    /// <summary>
    /// 门诊患者项目申请信息
    /// </summary>
    public class SickApplyInfo
    {
        /// <summary>
        /// 病历号
        /// </summary>
        public string card_no { get; set; }
        /// <summary>
        /// 姓名
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 性别
        /// </summary>
        public string sex { get; set; }
        /// <summary>
        /// 年龄
        /// </summary>
        public int age { get; set; }
        /// <summary>
        /// HIS单号
        /// </summary>
        public string his_number { get; set; }
        /// <summary>
        /// HQ单号
        /// </summary>
        public string hq_number { get; set; }
        /// <summary>
        /// 申请单号
        /// </summary>
        public string apply_no { get; set; }

        /// <summary>
        /// 诊疗项目编码
        /// </summary>
        public string item_code { get; set; }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string item_name { get; set; }
        /// <summary>
        /// 申请状态
        /// </summary>
        public string apply_status { get; set; }

        /// <summary>
        /// 开立次数
        /// </summary>
        public string apply_times { get; set; }

        /// <summary>
        /// 单项金额
        /// </summary>
        public decimal cost { get; set; }
        /// <summary>
        /// 收取金额
        /// </summary>
        public decimal charges { get; set; }

        /// <summary>
        /// 收费时间
        /// </summary>
        public DateTime fee_time { get; set; }
    }
}
