/*
 * Reads function configuration entries and per-machine user settings from the FunctionConfigs
 * route. A single entry is looked up by the "Name" query parameter and the full list by a
 * parameterless GET. User settings are looked up by "macAddresses". The update posts JSON and
 * returns the raw response text.
 */
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO;
using System.Collections.Generic;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.BasicSettings
{
    public class FunctionConfigsClientServices : InterfaceBase
    {
        public FunctionConfigsClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            ApiRouted = string.Format(ApiRouted, nameof(FunctionConfigsClientServices).Replace("ClientServices", ""));
            FullService = GetFullServiceName(SystemUrl, ApiRouted);
        }

        /// <summary>
        /// 获取功能配置信息
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        public FunctionConfigsDTO GetFunctionConfigsByNameEn(string Name)
        {
            return BaseGetInfo<FunctionConfigsDTO>(FullService,"GetFunctionConfigsByNameEn","Name",Name);
        }

        /// <summary>
        /// 获取功能配置列表
        /// </summary>
        public List<FunctionConfigsDTO> GetFunctionConfigsList()
        {
            return BaseGetInfoByNoParam<List<FunctionConfigsDTO>>(FullService, "GetFunctionConfigsList");
        }


        public UserSettingDTO GetAllSettings(string macAddresses)
        {
            return BaseGetInfo<UserSettingDTO>(FullService, "GetAllSettings", "macAddresses", macAddresses);
        }

        public string UpdateAllSettings(UserSettingEditDTO dto)
        {
            // The URL comes from NoParamStringFormat with FullService and the action name.
            // HttpPost's string result is returned unparsed for the caller to interpret.
            return HttpHelper.HttpPost(string.Format(NoParamStringFormat, FullService, "UpdateAllSettings"), ToJsonStr(dto));
        }
    }
}
