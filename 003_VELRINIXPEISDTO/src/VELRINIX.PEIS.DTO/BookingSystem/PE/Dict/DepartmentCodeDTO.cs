using System;

namespace VELRINIX.PEIS.DTO.BookingSystem.PE.Dict
{
    /// <summary>
    /// 科室编码DTO
    /// <summary>
    public class DepartmentCodeDTO
    {
        /// <summary>
        /// 科室编码
        /// <summary>
        public string DeptCode { get; set; }
        /// <summary>
        /// 科室
        /// <summary>
        public string DeptName { get; set; }
        /// <summary>
        /// 顺序
        /// <summary>
        public string Sort { get; set; }
        /// <summary>
        /// 科室类型
        /// <summary>
        public string DeptType { get; set; }
        /// <summary>
        /// 科室简介
        /// <summary>
        public string DeptMessage { get; set; }
        /// <summary>
        /// 拼音简码
        /// <summary>
        public string PinyinAbbreviation { get; set; }
        /// <summary>
        /// 五笔简码
        /// <summary>
        public string FiveStrokesAbbreviation { get; set; }
        /// <summary>
        /// 自定义码
        /// <summary>
        public string CustomCode { get; set; }
        /// <summary>
        /// 标志
        /// <summary>
        public string FLAG { get; set; }
        /// <summary>
        /// 备注
        /// <summary>
        public string Remarks { get; set; }
        /// <summary>
        /// 最后修改人
        /// <summary>
        public string LastReviser { get; set; }
        /// <summary>
        /// 最后修改日期
        /// <summary>
        public DateTime LastModifiedDate { get; set; }
        /// <summary>
        /// 科室医生默认值
        /// <summary>
        public string ChargeDoctor { get; set; }
        /// <summary>
        /// 科室小结类型
        /// <summary>
        public string SummaryType { get; set; }
        /// <summary>
        /// 自动小结
        /// <summary>
        public string AutomaticSummary { get; set; }
        /// <summary>
        /// 右键符号
        /// <summary>
        public string RightClickSymbol { get; set; }
        /// <summary>
        /// 科室小结信息
        /// <summary>
        public string SummaryMessage { get; set; }
        /// <summary>
        /// 科室标题
        /// <summary>
        public string ReportTitle { get; set; }
        /// <summary>
        /// 科室显示排序
        /// <summary>
        public string ReportSort { get; set; }
        /// <summary>
        /// 科室报告格式
        /// <summary>
        public string ReportFormat { get; set; }
        /// <summary>
        /// 输入方式
        /// <summary>
        public string InputMode { get; set; }
        /// <summary>
        /// 科室小结方式
        /// <summary>
        public string SummaryMode { get; set; }
        /// <summary>
        /// 科室小结来源
        /// <summary>
        public string SummarySource { get; set; }
        /// <summary>
        /// 对应国家编码
        /// <summary>
        public string CDCDM { get; set; }
        /// <summary>
        /// 健康证报户否
        /// <summary>
        public bool IsReportDisplay { get; set; }
        /// <summary>
        /// 是否自动总检
        /// <summary>
        public bool IsSummary { get; set; }
        /// <summary>
        /// 是否显示
        /// <summary>
        public string IsShow { get; set; }
        /// <summary>
        /// IsChecked, like IsReportDisplay and IsSummary, is a bool, while IsShow is a string. Sort
        /// and ReportSort are strings too, so any ordering by them is textual: "10" sorts before
        /// "9" unless the values are converted to numbers first.
        /// </summary>
        public bool IsChecked { get; set; }
    }
}
