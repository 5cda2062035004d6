/*
 * Client for crowd-level records. Get and GetAll forward to the base class's generic helpers with
 * CrowdLevelDTO. GetByTypeId calls the "GetByTypeId" action with the type id as the "TypeId"
 * parameter.
 */
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO;
using System.Collections.Generic;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.BasicSettings
{
    public class CrowdLevelClientServices : InterfaceBase
    {
        public CrowdLevelClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // The placeholder is filled with "CrowdLevel" before FullService is built from it.
            ApiRouted = string.Format(ApiRouted, nameof(CrowdLevelClientServices).Replace("ClientServices", ""));
            FullService = GetFullServiceName(SystemUrl, ApiRouted);
        }

        public CrowdLevelDTO Get(string id)
        {
            return Get<CrowdLevelDTO>(id);
        }
        public List<CrowdLevelDTO> GetAll()
        {
            return GetAll<CrowdLevelDTO>();
        }
        public List<CrowdLevelDTO> GetByTypeId(string TypeId)
        {
            return BaseGetInfo<List<CrowdLevelDTO>>(FullService, "GetByTypeId", "TypeId", TypeId);
        }
    }
}
