using System.Runtime.Serialization;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// 用户设置DTO
    /// </summary>
    [DataContract]
    public class UserSettingDTO
    {
        /// <summary>
        /// 项目信息面板显示状态
        /// </summary>
        [DataMember]
        public bool? IsContentPanelVisibility { get; set; }

        /// <summary>
        /// 体检计费面板显示状态
        /// </summary>
        [DataMember]
        public bool? IsPainTestPanelVisibility { get; set; }
    }
}
