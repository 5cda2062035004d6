/*
 * Requests health certificate statistics for a time range. Unlike the other clients here, it
 * builds the GET URL by hand, calls HttpHelper.HttpGet directly and deserializes the returned JSON
 * text with ToObj. It falls back to an empty list when that yields null.
 */
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Statistics;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Statistics
{
    /// <summary>
    /// 健康证统计客户端接口
    /// </summary>
    public class HealthCertificateStatisticsClientServices : VELRINIX.Infrastructure.Common.Http.InterfaceBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public HealthCertificateStatisticsClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(
            httpHelper, logUtil)
        {
            ApiRouted = string.Format(ApiRouted, "HealthCertificateStatisticsClientServices".Replace("ClientServices", ""));
            // FullService is used below as a plain string prefix, so the action name is appended
            // to it directly.
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        /// <summary>
        /// 获取统计结果
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public async Task<List<HealthCertificateStatisticsDTO>> GetHealthCertificateStatistics(DateTime startTime,
            DateTime endTime)
        {
            var returnHealthCertificateStatisticsDtos = new List<HealthCertificateStatisticsDTO>();
            try
            {
                // The method has no await, so this request completes on the caller's thread before
                // the task is returned. The URL is FullService followed directly by
                // "GetHealthCertificateStatistics?startTime=…&endTime=…", with each DateTime
                // written in its default current-culture text form.
                var json = HttpHelper.HttpGet($"{FullService}{"GetHealthCertificateStatistics"}?{"startTime"}={startTime}&{"endTime"}={endTime}");
                
                // ToObj turns the raw JSON string into the typed list.
                var finalData = ToObj<List<HealthCertificateStatisticsDTO>>(json);
                if (finalData != null)
                {
                    returnHealthCertificateStatisticsDtos = finalData;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }

            return returnHealthCertificateStatisticsDtos;
        }
    }
}
