namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// ConfigIDs and WhereaboutsNames are separate strings, and nothing here keeps them aligned.
    /// </summary>
    public class WhereaboutsDTO
    {
        /// <summary>
        /// 配置的科室Id集合
        /// </summary>
        public string ConfigIDs { get; set; }

        /// <summary>
        /// 配置的科室名称集合
        /// </summary>
        public string WhereaboutsNames { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }
}
