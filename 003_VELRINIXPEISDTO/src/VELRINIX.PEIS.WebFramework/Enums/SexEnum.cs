namespace VELRINIX.PEIS.WebFramework.Enums
{
    /// <summary>
    /// 性别
    /// </summary>
    public enum SexEnum
    {
        /// <summary>
        /// 男
        /// </summary>
        男 = 1,
        Male = 1,
        Man = 1,
        Men = 1,
        /// <summary>
        /// 女
        /// </summary>
        女 = 2,
        Female = 2,
        Woman = 2,
        Women = 2
    }
}
