/*
 * Queries project code information for a list of medical summaries by posting the list as JSON to
 * the "GetProjectCodes" action.
 */
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict
{
    /// <summary>
    /// 项目代码 获取基础项目信息 
    /// </summary>
    public class PEItemCodeClientServices : InterfaceBase
    {
        public PEItemCodeClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            ApiRouted = string.Format(ApiRouted, nameof(PEItemCodeClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        /// <summary>
        /// 查询所有项目代码信息
        /// </summary>
        /// <param name="medicalSummaryDtos"></param>
        /// <returns></returns>
        public async Task<List<PEItemCodeDTO>> GetProjectCodes(List<MedicalSummaryDTO> medicalSummaryDtos)
        {
            // Unlike the other Dict clients, this returns the base result directly. A null reply
            // reaches the caller as null, and exceptions are not caught here.
            return await base.BasePostInfoAsync<List<PEItemCodeDTO>>(FullService, "GetProjectCodes", ToJsonStr(medicalSummaryDtos));
        }
    }
}
