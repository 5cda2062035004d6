using System;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// Exam package or plan definition. Sign defaults to "0", so a new instance counts as 有效 until
    /// Sign is set otherwise. ReportDate is a string here, unlike the DateTime report dates
    /// elsewhere. IsReturnResult and IsFinalCheck are int flags.
    /// </summary>
    public class MedicalPlanTypeDTO
    {
        /// <summary>
        /// 方案编码(MEDICAL_PLAN_CODE)
        /// </summary>
        public string MedicalPlanCode { set; get; }
        /// <summary>
        /// 方案名称（MEDICAL_PLAN_NAME）
        /// </summary>
        public string MedicalPlanName { set; get; }
        /// <summary>
        /// 价格（PRICE）
        /// </summary>
        public decimal Price { set; get; }
        /// <summary>
        /// 套餐类型（PACKAGE_TYPE）
        /// </summary>
        public string PackageType { set; get; }
        /// <summary>
        /// 备注（REMARKS）
        /// </summary>
        public string Remarks { set; get; }
        /// <summary>
        /// 排序字段（DISPLAY_ORDER）
        /// </summary>
        public int DisplayOrder { set; get; }
        /// <summary>
        /// 适用范围（SCOPE_OF_APPLICATION）
        /// </summary>
        public string ScopeOfApplication { set; get; }
        /// <summary>
        /// 拼音简码（PinyinAbbreviation）
        /// </summary>
        public string PinyinAbbreviation { set; get; }
        /// <summary>
        /// 五笔简码（FiveStrokesAbbreviation）
        /// </summary>
        public string FiveStrokesAbbreviation { set; get; }
        /// <summary>
        /// 自定义简码（CustomAbbreviation）
        /// </summary>
        public string CustomAbbreviation { set; get; }
        /// <summary>
        /// 有效标志：0有效，1无效（Sign）
        /// </summary>
        public string Sign { set; get; } = "0";

        public string SignTxt
        {
            get
            {
                // Only the exact string "0" is 有效. "1", null or empty all read as 无效.
                if (Sign == "0")
                {
                    return "有效";
                }
                return "无效";
            }
            // Ignored, so SignTxt can be bound both ways without changing Sign.
            set { }
        }

        /// <summary>
        /// 最后修订人（LAST_REVISER）
        /// </summary>
        public string LastReviser { set; get; }

        /// <summary>
        /// 最后修订人姓名（LastReviserTxt）
        /// </summary>
        public string LastReviserTxt { set; get; }

        /// <summary>
        /// 最后修订日期（LastModifiedDate）
        /// </summary>
        public DateTime LastModifiedDate { set; get; }
        /// <summary>
        /// 体检套餐说明（PackageDescription）
        /// </summary>
        public string PackageDescription { set; get; }
        /// <summary>
        /// 是否网络显示（IsWebsiteDisplay）
        /// </summary>
        public string IsWebsiteDisplay { set; get; }
        /// <summary>
        /// 团体限制人数（PackageNumberOfPeople）
        /// </summary>
        public int PackageNumberOfPeople { set; get; }

        /// <summary>
        /// 选择标记
        /// </summary>
        public bool IsChecked { get; set; }

        /// <summary>
        /// 是否返回结果
        /// </summary>
        public int IsReturnResult { get; set; }

        /// <summary>
        /// 是否终检分类
        /// </summary>
        public int IsFinalCheck { get; set; }

        /// <summary>
        /// 人员类别
        /// </summary>
        public string RegisterType2 { get; set; }

        /// <summary>
        /// 报告时间
        /// </summary>
        public string ReportDate { get; set; }
    }
}
