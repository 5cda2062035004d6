namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// 用户基本信息
    /// </summary>
    public class UserInfoDTO
    {
        /// <summary>
        /// 用户Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 登录账户
        /// </summary>
        public string LoginName { get; set; }

        /// <summary>
        /// 账户名称
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 个人直线
        /// </summary>
        public string Tel { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public string Sex { get; set; }

        /// <summary>
        /// 职位
        /// </summary>
        public string JobPost { get; set; }

        /// <summary>
        /// 账户名称拼音
        /// </summary>
        public string PinYin { get; set; }

        /// <summary>
        /// 头像byte数组
        /// </summary>
        public byte[] HeadImgByte { get; set; }

        /// <summary>
        /// 头像Base64字符串
        /// </summary>
        public string HeadImg { get; set; }

        /// <summary>
        /// 简介
        /// </summary>
        public string Resume { get; set; }

        /// <summary>
        /// 是否为超级管理员
        /// </summary>
        public int IsSuper { get; set; }
    }
}
