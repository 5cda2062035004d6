/*
 * Retrieves department configuration lists through three parameterless GET actions: all
 * configurations, the triage list and the non-triage list. Each call is independent and
 * deserializes a List<DeptDTO>.
 */
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO;
using System.Collections.Generic;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.BasicSettings
{
    public class DeptClientServices : InterfaceBase
    {
        public DeptClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // "Dept" fills the route placeholder. FullService is computed from the formatted
            // route, so the order of these two lines matters.
            ApiRouted = string.Format(ApiRouted, nameof(DeptClientServices).Replace("ClientServices", ""));
            FullService = GetFullServiceName(SystemUrl, ApiRouted);
        }

        public List<DeptDTO> GetAllConfigs()
        {
            return BaseGetInfoByNoParam<List<DeptDTO>>(FullService, "GetAllConfigs");
        }

        /// <summary>
        /// 查询取初检的科室列表
        /// </summary>
        /// <returns></returns>
        public List<DeptDTO> GetConfigListByTriage()
        {
            return BaseGetInfoByNoParam<List<DeptDTO>>(FullService, "GetConfigListByTriage");
        }
        /// <summary>
        /// 查询不取初检的科室列表
        /// </summary>
        /// <returns></returns>
        public List<DeptDTO> GetNotTriageConfigs()
        {
            return BaseGetInfoByNoParam<List<DeptDTO>>(FullService, "GetNotTriageConfigs");
        }

    }
}
