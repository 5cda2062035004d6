/*
 * Handles login and account actions against a route built with GetTJFullServiceName rather than
 * GetFullServiceName. Single sign-on passes the token in the query string and parses the reply
 * with ToObj. Login posts a JSON message. Password reset and key saving post "name=value" strings
 * asynchronously.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.BasicSettings
{
    public class SysUserClientServices : InterfaceBase
    {
        public SysUserClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            ApiRouted = string.Format(ApiRouted, nameof(SysUserClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        public JsonDataResult SingleLogin(string token)
        {
            var result = HttpHelper.HttpGet(FullService + "SingleLogin?token=" + token);
            return this.ToObj<JsonDataResult>(result);
        }
        /// <summary>
        /// The body calls the synchronous BasePostInfo without await, so the request completes
        /// before the already-finished task is returned.
        /// </summary>
        public async Task<JsonDataResult> UserLogin(LoginInMessage inMessage)
        {
            return base.BasePostInfo<JsonDataResult>(FullService, "UserLogin", ToJsonStr(inMessage));
        }

        public async Task<bool> ResetAllUserPassword(string userId)
        {
            // For userId "42" the posted parameter string is "userId=42".
            return await base.BasePostInfoByParamAsync<bool>(FullService, "ResetAllUserPassword", string.Format("{0}={1}","userId",userId));
        }
        public async Task<string> SaveSingleLoginKey(string key)
        {
            return await base.BasePostInfoByParamAsync<string>(FullService, "SaveSingleLoginKey", string.Format("{0}={1}", "key", key));
        }
    }
}
