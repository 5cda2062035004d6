namespace VELRINIX.PEIS.DTO.BookingSystem.PE.System
{
    /// <summary>
    /// 医生
    /// </summary>
    public class SysUserDTO
    {
        public string UserId { get; set; }
        public string UserCode { get; set; }
        public string UserName { get; set; }
        public string UserPassword { get; set; }
        public string CANCEL { get; set; }
        public string LoginType { get; set; }
        public string PinyinAbbreviation { get; set; }
        public string INPUTTYPE { get; set; }

    }
}
