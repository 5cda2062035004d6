using System;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// One item result on a specimen, with its combination (CombinationCode) and ordering fields.
    /// AbnormalSign and BarcodePrinting are char, so their unset value is '\0', not a space or
    /// null.
    /// </summary>
    public class MedicalRecordDetailDTO
    {
        /// <summary>
        /// 标本号(PECODE)
        /// </summary>
        public string PECode { get; set; }
        /// <summary>
        /// 项目编号(PROJECT_NUMBER)
        /// </summary>
        public string ProjectNumber { get; set; }
        /// <summary>
        /// 组合编号(COMBINATION_CODE)
        /// </summary>
        public string CombinationCode { get; set; }
        /// <summary>
        /// 项目录入名称(ENTRY_NAME)
        /// </summary>
        public string EntryName { get; set; }

        /// <summary>
        /// Raw result text. ResultsDiagnosis and ResultJudgmentMark hold a separate result and its
        /// mark as strings, while AbnormalSign is a single char.
        /// </summary>
        public string Result { get; set; }
        /// <summary>
        /// 单位(PROJECT_UNIT)
        /// </summary>
        public string ProjectUnit { get; set; }
        /// <summary>
        /// 参考范围(REFERENCE_RANGE)
        /// </summary>
        public string ReferenceRange { get; set; }
        /// <summary>
        /// 异常符号(ABNORMAL_SIGN)
        /// </summary>
        public char AbnormalSign { get; set; }
        /// <summary>
        /// 异常提示(ABNORMAL_PROMPT)
        /// </summary>
        public string AbnormalPrompt { get; set; }
        /// <summary>
        /// 是否组合(IS_COMBINATION)
        /// </summary>
        public string IsCombination { get; set; }
        /// <summary>
        /// 项目排序(DISPLAY_ORDER)
        /// </summary>
        public int DisplayOrder { get; set; }
        /// <summary>
        /// 科室编码(DEPARTMENT_CODE)
        /// </summary>
        public string DepartmentCode { get; set; }
        /// <summary>
        /// 检查日期(INSPECTION_DATE))
        /// </summary>
        public DateTime? InspectionDate { get; set; }
        /// <summary>
        /// 检查医生(EXAMINATION_DOCTOR)
        /// </summary>
        public string ExaminationDoctor { get; set; }
        /// <summary>
        /// 检查医生姓名(ExaminingDoctorName)
        /// </summary>
        public string ExaminingDoctorName { get; set; }
        /// <summary>
        /// 组合排序(COMBINATION_ORDER)
        /// </summary>
        public int CombinationOrder { get; set; }
        /// <summary>
        /// 条形码号(BARCODE_NUMBER)
        /// </summary>
        public string BarcodeNumber { get; set; }
        /// <summary>
        /// 条码打印(BARCODE_PRINTING)
        /// </summary>
        public char BarcodePrinting { get; set; }

        /// <summary>
        /// 检查结果
        /// </summary>
        public string ResultsDiagnosis { get; set; }

        /// <summary>
        /// 检查结果异常符号
        /// </summary>
        public string ResultJudgmentMark { get; set; }

    }
}
