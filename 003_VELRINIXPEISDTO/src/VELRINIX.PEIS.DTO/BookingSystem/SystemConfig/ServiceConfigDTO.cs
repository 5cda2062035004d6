namespace VELRINIX.PEIS.DTO.BookingSystem.SystemConfig
{
    /// <summary>
    /// 服务配置
    /// </summary>
    public class ServiceConfigDTO
    {
        /// <summary>
        /// 配置英文名
        /// </summary>
        public string ConfigEnName { get; set; }
        /// <summary>
        /// 配置值
        /// </summary>
        public string ConfigValue { get; set; }
        /// <summary>
        /// 关联的字典代码 Id
        /// </summary>
        public string DictCodeId { get; set; }
    }
}
