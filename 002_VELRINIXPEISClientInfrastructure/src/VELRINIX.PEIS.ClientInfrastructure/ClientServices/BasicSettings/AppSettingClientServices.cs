/*
 * Reads and writes the application-wide settings through the AppSetting route. GetAllSettings does
 * a parameterless GET. UpdateAllSettings serializes the DTO to JSON, posts it and returns the
 * server's JsonDataResult.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.BasicSettings
{
    public class AppSettingClientServices : InterfaceBase
    {
        public AppSettingClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // The placeholder in ApiRouted receives "AppSetting" ("AppSettingClientServices" minus
            // "ClientServices"). FullService is built from the formatted value, so this line must
            // run first.
            ApiRouted = string.Format(ApiRouted, nameof(AppSettingClientServices).Replace("ClientServices", ""));
            FullService = GetFullServiceName(SystemUrl, ApiRouted);
        }

        public AppSettingDTO GetAllSettings()
        {
           return BaseGetInfoByNoParam<AppSettingDTO>(FullService, "GetAllSettings");
        }

        public JsonDataResult UpdateAllSettings(AppSettingDTO triageConfigDto)
        {
            return BasePostInfo<JsonDataResult>(FullService, "UpdateAllSettings", ToJsonStr(triageConfigDto));
        }
    }
}
