namespace VELRINIX.PEIS.DTO.BookingSystem.Picture
{
    /// <summary>
    /// 文档文件（检查照片等）
    /// </summary>
    public class DOCFilesDTO
    {
        /// <summary>
        /// 文件内容
        /// </summary>
        public byte[] FileStream { get; set; }
    }
}
