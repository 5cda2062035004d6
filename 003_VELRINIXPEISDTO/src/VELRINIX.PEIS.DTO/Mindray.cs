namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// Values start at 1, so the default 0 matches no defined monitor type.
    /// </summary>
    public enum MonitorType
    {
        /// <summary>
        /// 迈瑞
        /// </summary>
        Mindray = 1,
        /// <summary>
        /// 飞利浦
        /// </summary>
        Philips = 2
    }
}
