/*
 * Retrieves statistics grouped by registration type. The constructor resolves the
 * RegistrationTypeStatistics service address. GetRegistrationTypeStatistics posts the search
 * conditions as JSON and returns the server's list, or an empty one if the response is null.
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
    /// 按登记类型统计
    /// </summary>
    public class RegistrationTypeStatisticsClientServices : VELRINIX.Infrastructure.Common.Http.InterfaceBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public RegistrationTypeStatisticsClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(
            httpHelper, logUtil)
        {
            // Trimming "ClientServices" from the literal gives "RegistrationTypeStatistics" for
            // the route.
            ApiRouted = string.Format(ApiRouted, "RegistrationTypeStatisticsClientServices".Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }
        /// <summary>
        /// 根据条件获取登记类型统计数据
        /// </summary>
        /// <returns></returns>
        public async Task<List<RegistrationTypeStatisticsDTO>> GetRegistrationTypeStatistics(RegisterInfoDTO registerInfoSearchDto)
        {
            var returnRegistrationTypeStatistics = new List<RegistrationTypeStatisticsDTO>();
            try
            {
                // The conditions object is serialized whole, so every field set on it is sent to
                // the server.
                var result = await BasePostInfoAsync<List<RegistrationTypeStatisticsDTO>>(FullService, "GetRegistrationTypeStatistics", ToJsonStr(registerInfoSearchDto));
                if (result != null)
                {
                    returnRegistrationTypeStatistics = result;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                // Failures are not swallowed: after logging, the caller receives the same
                // exception.
                throw;
            }

            return returnRegistrationTypeStatistics;
        }
    }
}
