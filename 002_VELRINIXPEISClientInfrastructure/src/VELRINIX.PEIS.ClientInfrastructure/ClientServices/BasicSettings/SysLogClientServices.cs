/*
 * Sets up the HTTP client for the SysLog route. It defines no calls of its own, so only inherited
 * members are available.
 */
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.BasicSettings
{
    public class SysLogClientServices : InterfaceBase
    {
        public SysLogClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            ApiRouted = string.Format(ApiRouted, nameof(SysLogClientServices).Replace("ClientServices", ""));
            FullService = GetFullServiceName(SystemUrl, ApiRouted);
        }


    }
}
