/*
 * Bundles one UserInfoDTO with a list of SystemSettingDTO entries so both travel as one object.
 */
using System.Collections.Generic;

namespace VELRINIX.PEIS.DTO
{
    public class LoginInfoDTO
    {
        /// <summary>
        /// 基本登录信息
        /// </summary>
        public UserInfoDTO UserBasicInfo { get; set; }

        public List<SystemSettingDTO> SystemConfigs { get; set; }
    }
}
