/*
 * Client for crowd types. It reads one or all records through the base class's generic Get and
 * GetAll. SaveOrUpdate posts the whole DTO as JSON and returns the server's JsonDataResult.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO;
using System.Collections.Generic;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.BasicSettings
{
    public class CrowdTypeClientServices : InterfaceBase
    {
        public CrowdTypeClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // The route placeholder receives "CrowdType"; FullService depends on it, so this
            // assignment comes first.
            ApiRouted = string.Format(ApiRouted, nameof(CrowdTypeClientServices).Replace("ClientServices", ""));
            FullService = GetFullServiceName(SystemUrl, ApiRouted);
        }

        public CrowdTypeDTO Get(string id)
        {
            return Get<CrowdTypeDTO>(id);
        }
        public List<CrowdTypeDTO> GetAll()
        {
            return GetAll<CrowdTypeDTO>();
        }
        public JsonDataResult SaveOrUpdate(CrowdTypeDTO entity)
        {
            return BasePostInfo<JsonDataResult>(FullService, "SaveOrUpdate", ToJsonStr(entity));
        }

    }
}
