namespace VELRINIX.PEIS.DTO.BookingSystem.Picture
{
    /// <summary>
    /// 文档文件与体检项目的对应关系
    /// </summary>
    public class DOCFilesRelaDTO
    {
        /// <summary>
        /// 项目（组合）编码
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 文档文件编号
        /// </summary>
        public string DOCFilesId { get; set; }
    }
}
