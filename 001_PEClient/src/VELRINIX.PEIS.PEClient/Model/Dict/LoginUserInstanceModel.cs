namespace VELRINIX.PEIS.PEClient.Model.Dict
{
    /// <summary>
    /// 当前登录用户（登录成功后填写，全局读取）
    /// </summary>
    public class LoginUserInstanceModel
    {
        public static string UserId { get; set; }
        public static string UserCode { get; set; }
        public static string UserName { get; set; }
        /// <summary>
        /// 医院标识
        /// </summary>
        public static string Hospital { get; set; }
        /// <summary>
        /// 默认导检单报表
        /// </summary>
        public static string DefaultGuidanceSheet { get; set; }
        /// <summary>
        /// 审核权限（1 有）
        /// </summary>
        public static string AuditPower { get; set; }
        /// <summary>
        /// 总检权限（1 有）
        /// </summary>
        public static string GeneralInspectionAuthority { get; set; }
        /// <summary>
        /// 保存资料是否可见（1 可见）
        /// </summary>
        public static string SaveInformationVisibility { get; set; }
        /// <summary>
        /// 行政科室代码
        /// </summary>
        public static string AdministrativeDeptCode { get; set; }
    }
}
