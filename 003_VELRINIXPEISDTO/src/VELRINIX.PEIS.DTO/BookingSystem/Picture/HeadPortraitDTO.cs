namespace VELRINIX.PEIS.DTO.BookingSystem.Picture
{
    /// <summary>
    /// 体检人员头像
    /// </summary>
    public class HeadPortraitDTO
    {
        /// <summary>
        /// 档案编号
        /// </summary>
        public string ArchiveCode { get; set; }
        /// <summary>
        /// 体检编号
        /// </summary>
        public string PECode { get; set; }
        /// <summary>
        /// 头像图片
        /// </summary>
        public byte[] Picture { get; set; }
    }
}
