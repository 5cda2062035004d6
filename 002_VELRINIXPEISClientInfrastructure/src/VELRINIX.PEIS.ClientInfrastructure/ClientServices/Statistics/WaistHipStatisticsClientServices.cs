/*
 * Obtains waist-to-hip ratio statistics that match a RegisterInfoDTO filter. The constructor
 * points FullService at the WaistHipStatistics route. The single query method posts the filter as
 * JSON and returns the response list, or an empty list when none comes back, and rethrows errors
 * after logging.
 */
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Statistics;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Statistics
{
    /// <summary>
    /// 腰臀比统计客户端接口
    /// </summary>
    public class WaistHipStatisticsClientServices : VELRINIX.Infrastructure.Common.Http.InterfaceBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public WaistHipStatisticsClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(
            httpHelper, logUtil)
        {
            // The route name here is "WaistHipStatistics".
            ApiRouted = string.Format(ApiRouted, "WaistHipStatisticsClientServices".Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        /// <summary>
        /// 获取统计结果
        /// </summary>
        /// <param name="registerInfoSearchDto"></param>
        /// <returns></returns>
        public async Task<List<WaistHipStatisticsDTO>> GetWaistHipStatistics(RegisterInfoDTO registerInfoSearchDto)
        {
            // The caller receives this empty list whenever the POST helper returns null.
            var returnWaistHipStatistics = new List<WaistHipStatisticsDTO>();
            try
            {
                // The filter travels in the POST body rather than in the query string.
                var result = await BasePostInfoAsync<List<WaistHipStatisticsDTO>>(FullService, "GetWaistHipStatistics", ToJsonStr(registerInfoSearchDto));
                if (result != null)
                {
                    returnWaistHipStatistics = result;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }

            return returnWaistHipStatistics;
        }
    }
}
