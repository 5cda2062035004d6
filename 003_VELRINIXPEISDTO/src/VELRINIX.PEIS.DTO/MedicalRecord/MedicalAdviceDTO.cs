namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// Dictionary entry for a diagnosis with its advice text. The yes/no fields (IsDisease,
    /// IsCommonDiseases, IsExtraLargeDisease, SFSF) are strings, so their values are matched as
    /// text. ResultType is a string code as well.
    /// </summary>
    public class MedicalAdviceDTO
    {
        /// <summary>
        /// 序号(NUMBER)
        /// </summary>
        public int Number { get; set; }
        /// <summary>
        /// 名称(NAME)
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 字典类型(CATEGORY_CODE)
        /// </summary>
        public string CategoryCode { get; set; }
        /// <summary>
        /// 推荐健康指导(SUGGESTED_CONTENT)
        /// </summary>
        public string SuggestedContent { get; set; }
        /// <summary>
        /// 是否疾病(IS_DISEASE)
        /// </summary>
        public string IsDisease { get; set; }

        /// <summary>
        /// Checkmark for display. Only the exact string "1" shows √. "0", null, "true" or anything
        /// else shows ×.
        /// </summary>
        public string IsDiseaseTxt
        {
            get
            {
                if (IsDisease == "1")
                {
                    return "√";
                }
                return "×";
            }
            // Ignored, so binding a value back never changes IsDisease.
            set { }
        }

        /// <summary>
        /// 疾病类型-国标代码(DISEASE_NUMBER)
        /// </summary>
        public string DiseaseNumber { get; set; }
        /// <summary>
        /// 是否常见病(IS_COMMON_DISEASES)
        /// </summary>
        public string IsCommonDiseases { get; set; }
        /// <summary>
        /// 男性结果解释下限(MINIMUMLIMIT)
        /// </summary>
        public int Minimumlimit { get; set; }
        /// <summary>
        /// 女性结果解释上限(MAXIMUMLIMIT)
        /// </summary>
        public int Maximumlimit { get; set; }
        /// <summary>
        /// 项目编码(PROJECT_NUMBER)
        /// </summary>
        public string ProjectNumber { get; set; }

        /// <summary>
        /// 结果类型;0其他;1数值类型;(RESULT_TYPE)
        /// </summary>
        public string ResultType { get; set; }

        /// <summary>
        /// 排序字段(DISPLAY_ORDER)
        /// </summary>
        public int DisplayOrder { get; set; }
        /// <summary>
        /// 参与服务人数(NUMBER_OF_SERVICES)
        /// </summary>
        public int NumberOfServices { get; set; }
        /// <summary>
        /// 是否确诊大病(IS_EXTRA_LARGE_DISEASE)
        /// </summary>
        public string IsExtraLargeDisease { get; set; }
        /// <summary>
        /// 典型特征(TYPICAL_FEATURES)
        /// </summary>
        public string TypicalFeatures { get; set; }
        /// <summary>
        /// 拼音简码(PinyinAbbreviation)
        /// </summary>
        public string PinyinAbbreviation { get; set; }
        /// <summary>
        /// 医保编号(YBBH)
        /// </summary>
        public string YBBH { get; set; }
        /// <summary>
        /// 是否上报(SFSF)
        /// </summary>
        public string SFSF { get; set; }
        /// <summary>
        /// 上报时间(SFSJ)
        /// </summary>
        public string SFSJ { get; set; }
        /// <summary>
        /// 科室编码(DEPARTMENT_CODE)
        /// </summary>
        public string DepartmentCode { get; set; }
        /// <summary>
        /// 健康科普说明(POPULAR_SCIENCE_EXPLANATION)
        /// </summary>
        public string PopularScienceExplanation { get; set; }
        /// <summary>
        /// 备注(REMARKS)
        /// </summary>
        public string Remarks { get; set; }

    }
}
