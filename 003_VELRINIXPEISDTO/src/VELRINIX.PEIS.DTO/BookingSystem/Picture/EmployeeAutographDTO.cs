namespace VELRINIX.PEIS.DTO.BookingSystem.Picture
{
    /// <summary>
    /// 员工电子签名
    /// </summary>
    public class EmployeeAutographDTO
    {
        /// <summary>
        /// 员工工号
        /// </summary>
        public string EmployeeJobNumber { get; set; }
        /// <summary>
        /// 签名图片
        /// </summary>
        public byte[] Picture { get; set; }
    }
}
