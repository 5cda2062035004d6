/*
 * Fetches follow-up statistics from the remote service by posting search conditions held in a
 * RegisterInfoDTO. The constructor fixes the service address once. GetFollowUpStatistics then
 * posts the serialized conditions and returns the result list, or an empty list when the response
 * is null, and rethrows any exception after logging it.
 */
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.FollowUp;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Statistics
{
    /// <summary>
    /// 随访统计客户端接口
    /// </summary>
    public class FollowUpStatisticsClientServices : VELRINIX.Infrastructure.Common.Http.InterfaceBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public FollowUpStatisticsClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(
            httpHelper, logUtil)
        {
            // The route name here becomes "FollowUpStatistics".
            ApiRouted = string.Format(ApiRouted, "FollowUpStatisticsClientServices".Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        /// <summary>
        /// 根据条件获取随访统计数据
        /// </summary>
        /// <returns></returns>
        public async Task<List<FollowUpStatisticsDTO>> GetFollowUpStatistics(RegisterInfoDTO registerInfoSearchDto)
        {
            var returnFollowUpStatisticsDtos = new List<FollowUpStatisticsDTO>();
            try
            {
                // The search criteria go in the POST body as JSON, so this read-style query still
                // uses the POST helper.
                var result = await BasePostInfoAsync<List<FollowUpStatisticsDTO>>(FullService, "GetFollowUpStatistics", ToJsonStr(registerInfoSearchDto));
                if (result != null)
                {
                    returnFollowUpStatisticsDtos = result;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }

            return returnFollowUpStatisticsDtos;
        }
    }
}
