/*
 * Loads the system menu list with one parameterless GET to the "GetMenus" action, deserialized
 * into List<SysMenuDTO>.
 */
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO;
using System.Collections.Generic;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.BasicSettings
{
    public class SysMenuClientServices : InterfaceBase
    {
        public SysMenuClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // The route placeholder gets "SysMenu" before FullService is derived from it.
            ApiRouted = string.Format(ApiRouted, nameof(SysMenuClientServices).Replace("ClientServices", ""));
            FullService = GetFullServiceName(SystemUrl, ApiRouted);
        }

        public List<SysMenuDTO> GetMenus()
        {
           return BaseGetInfoByNoParam<List<SysMenuDTO>>(FullService, "GetMenus");
        }

    }
}
