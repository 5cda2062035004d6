using System;

namespace VELRINIX.PEIS.DTO.BookingSystem.PE.System
{
    /// <summary>
    /// 报表
    /// </summary>
    public class SysReportDTO
    {
        /// <summary>
        /// 报表名称
        /// </summary>
        public string RepName { get; set; }
        /// <summary>
        ///报表类型Table\Form\Word\CrossTable
        /// </summary>
        public int RepVersionType { get; set; }
        /// <summary>
        /// SQL脚本
        /// </summary>
        public string RepSql { get; set; }
        /// <summary>
        /// 参数
        /// </summary>
        public string RepParam { get; set; }
        /// <summary>
        /// 数据库
        /// </summary>
        public string ConnId { get; set; }
        /// <summary>
        /// 有效状态（0\1）
        /// </summary>
        public int DelFlag { get; set; }
        /// <summary>
        /// 排序号
        /// </summary>
        public int SortOrder { get; set; }
        /// <summary>
        /// 拼音简码
        /// </summary>
        public string PYCode { get; set; }
        /// <summary>
        /// 五笔简码
        /// </summary>
        public string WBCode { get; set; }
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 最后更新
        /// </summary>
        public DateTime LastupdateTime { get; set; }
        /// <summary>
        /// 0/是否系统预置
        /// </summary>
        public int SysDefault { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string RepDesc { get; set; }
        /// <summary>
        /// RepSql2 has no doc comment. It is a second string alongside RepSql, and nothing in this
        /// type relates the two. CreateTime and LastupdateTime are non-nullable and read as
        /// DateTime.MinValue when unset.
        /// </summary>
        public string RepSql2 { get; set; }
    }
}
