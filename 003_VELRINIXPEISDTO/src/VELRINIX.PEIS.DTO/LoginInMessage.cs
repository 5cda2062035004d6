namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// 登录请求
    /// </summary>
    public class LoginInMessage
    {
        /// <summary>
        /// 登录账户
        /// </summary>
        public string LoginName { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }
    }
}
