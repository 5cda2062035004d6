namespace VELRINIX.PEIS.WebFramework.Enums
{
    /// <summary>
    /// 是否
    /// </summary>
    public enum YesNoEnum
    {
        /// <summary>
        /// 否
        /// </summary>
        NO = 0,
        /// <summary>
        /// 是
        /// </summary>
        YES = 1
    }
}
