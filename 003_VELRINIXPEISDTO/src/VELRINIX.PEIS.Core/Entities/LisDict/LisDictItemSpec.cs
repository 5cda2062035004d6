namespace VELRINIX.PEIS.Core.Entities.LisDict
{
    /// <summary>
    /// 检验项目规格（按标本类型、仪器）
    /// </summary>
    public class LisDictItemSpec
    {
        public string itm_id { get; set; }
        /// <summary>
        /// 标本类型 Id（-1 或空为通用）
        /// </summary>
        public string itm_spec_id { get; set; }
        /// <summary>
        /// 仪器 Id（-1 或空为通用）
        /// </summary>
        public string itm_dev_id { get; set; }
    }
}
