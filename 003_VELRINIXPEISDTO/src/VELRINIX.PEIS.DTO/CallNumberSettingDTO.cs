namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// The Id sets and QueueLocation are plain strings. This type never splits or parses them, so
    /// their format is set by whoever reads and writes them.
    /// </summary>
    public class CallNumberSettingDTO
    {
        /// <summary>
        /// 配置的科室
        /// </summary>
        public string Config { get; set; }

        /// <summary>
        /// 配置房间
        /// </summary>
        public string Room { get; set; }

        /// <summary>
        /// 配置科室Id集合
        /// </summary>
        public string ConfigIds { get; set; }

        /// <summary>
        /// 用户Id
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 诊室Id
        /// </summary>
        public string RoomId { get; set; }

        /// <summary>
        /// 配置血型
        /// </summary>
        public string BloodTypes { get; set; }

        /// <summary>
        /// 防拥堵位置,在候检队列编号的后几位开始区分
        /// </summary>
        public string QueueLocation { get; set; }
    }
}
