namespace VELRINIX.PEIS.DTO.BookingSystem.PE.System
{
    /// <summary>
    /// 医生
    /// </summary>
    public class SysUserDTO
    {
        /// <summary>
        /// Every field is a string, UserId included, unlike the long ids elsewhere. The permission
        /// flags, given as "1" for granted in their doc comments, must therefore be compared as
        /// text.
        /// </summary>
        public string UserId { get; set; }
        public string UserCode { get; set; }
        public string UserName { get; set; }
        public string UserPassword { get; set; }
        public string CANCEL { get; set; }
        public string LoginType { get; set; }
        public string PinyinAbbreviation { get; set; }
        public string INPUTTYPE { get; set; }
        /// <summary>
        /// 医院标识
        /// </summary>
        public string Hospital { get; set; }
        /// <summary>
        /// 默认导检单报表
        /// </summary>
        public string DefaultGuidanceSheet { get; set; }
        /// <summary>
        /// 审核权限（1 有）
        /// </summary>
        public string AuditPower { get; set; }
        /// <summary>
        /// 总检权限（1 有）
        /// </summary>
        public string GeneralInspectionAuthority { get; set; }
        /// <summary>
        /// 保存资料是否可见（1 可见）
        /// </summary>
        public string SaveInformationVisibility { get; set; }
        /// <summary>
        /// 行政科室代码
        /// </summary>
        public string AdministrativeDeptCode { get; set; }

    }
}
