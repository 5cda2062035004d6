namespace VELRINIX.PEIS.Core.Entities.LisDict
{
    /// <summary>
    /// 检验项目参考值
    /// </summary>
    public class LisDictItemRef
    {
        /// <summary>
        /// 项目 Id
        /// </summary>
        public string itm_id { get; set; }
        /// <summary>
        /// 性别：0 通用，1 男，2 女
        /// </summary>
        public int itm_sex { get; set; }
        /// <summary>
        /// 年龄上限（如 "18Y"）
        /// </summary>
        public string itm_age_u { get; set; }
        /// <summary>
        /// 年龄下限
        /// </summary>
        public string itm_age_l { get; set; }
        /// <summary>
        /// 参考值类型（1 不参与计算）
        /// </summary>
        public int itm_ref_type { get; set; }
        /// <summary>
        /// 参考值上限
        /// </summary>
        public string itm_ref_u { get; set; }
        /// <summary>
        /// 参考值下限
        /// </summary>
        public string itm_ref_l { get; set; }
        /// <summary>
        /// 危急值上限
        /// </summary>
        public string itm_pan_u { get; set; }
        /// <summary>
        /// 危急值下限
        /// </summary>
        public string itm_pan_l { get; set; }
        /// <summary>
        /// 可报告最大值
        /// </summary>
        public string itm_max { get; set; }
        /// <summary>
        /// 可报告最小值
        /// </summary>
        public string itm_min { get; set; }
        /// <summary>
        /// 阳性关键字（逗号分隔）
        /// </summary>
        public string itm_pos_key { get; set; }
        /// <summary>
        /// 危急关键字（逗号分隔）
        /// </summary>
        public string itm_cri_key { get; set; }
    }
}
