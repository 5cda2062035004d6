namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// 登录请求
    /// </summary>
    public class LoginInMessage
    {
        /// <summary>
        /// 用户工号
        /// </summary>
        public string UserCode { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string UserPassword { get; set; }
    }
}
