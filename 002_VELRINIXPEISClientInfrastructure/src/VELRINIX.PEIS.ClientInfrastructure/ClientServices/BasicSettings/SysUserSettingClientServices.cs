/*
 * Reads and updates per-machine user settings. GetAllSettings passes the MAC addresses as one
 * "macAddresses" query value. UpdateAllSettings posts the edit DTO as JSON and returns the raw
 * response string without deserializing it.
 */
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.BasicSettings
{
    public class SysUserSettingClientServices : InterfaceBase
    {
        public SysUserSettingClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // "SysUserSetting" fills the route placeholder before FullService is derived from it.
            ApiRouted = string.Format(ApiRouted, nameof(SysUserSettingClientServices).Replace("ClientServices", ""));
            FullService = GetFullServiceName(SystemUrl, ApiRouted);
        }

        public UserSettingDTO GetAllSettings(string macAddresses)
        {
            return BaseGetInfo<UserSettingDTO>(FullService, "GetAllSettings", "macAddresses", macAddresses);
        }

        public string UpdateAllSettings(UserSettingEditDTO dto)
        {
            return HttpHelper.HttpPost(string.Format(NoParamStringFormat,FullService, "UpdateAllSettings"), ToJsonStr(dto));
        }


    }
}
