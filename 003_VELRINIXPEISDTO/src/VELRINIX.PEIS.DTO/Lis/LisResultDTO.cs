using System;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// One LIS result row for a specimen. Every field except ReportDate is a string, including Age
    /// and ItemNo, so numeric sorting or comparison needs parsing first. An unset ReportDate is
    /// DateTime.MinValue rather than null.
    /// </summary>
    public class LisResultDTO
    {
        /// <summary>
        /// 标本号(PECODE)
        /// </summary>
        public string PECode { get; set; }
        /// <summary>
        /// 姓名(PATIENT_NAME)
        /// </summary>
        public string PatientName { get; set; }
        /// <summary>
        /// 性别(SEX)
        /// </summary>
        public string Sex { get; set; }
        /// <summary>
        /// 年龄(AGE)
        /// </summary>
        public string Age { get; set; }
        /// <summary>
        /// 年龄单位(AGE_UNIT)
        /// </summary>
        public string AgeUnit { get; set; }
        /// <summary>
        /// 序号(ITEMNO)
        /// </summary>
        public string ItemNo { get; set; }
        /// <summary>
        /// 项目编码(ITEM_CODE)
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 项目名称(ITEM_NAME)
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 项目结果(ITEM_RESULT)
        /// </summary>
        public string ItemResult { get; set; }
        /// <summary>
        /// 单位(ITEM_UNIT)
        /// </summary>
        public string ItemUnit { get; set; }
        /// <summary>
        /// 参考值(REFERENCE_VALUE)
        /// </summary>
        public string ReferenceValue { get; set; }
        /// <summary>
        /// 高低标志(HIGH_LOW_SIGN)
        /// </summary>
        public string HighLowSign { get; set; }
        /// <summary>
        /// 检验医师(LABORATORY_DOCTOR)
        /// </summary>
        public string LaboratoryDoctor { get; set; }
        /// <summary>
        /// 报告日期(REPORT_DATE)
        /// </summary>
        public DateTime ReportDate { get; set; }
        /// <summary>
        /// 英文名称(ENGLISH_NAME)
        /// </summary>
        public string EnglishName { get; set; }
    }
}
