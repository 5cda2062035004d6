/*
 * Client for item statistics. Two methods post the same RegisterInfoDTO search conditions to
 * different actions on the ItemsStatistics service: one returns per-department figures and the
 * other per-item figures. Both share the FullService address set in the constructor. Both also
 * default to an empty list, replace it with any non-null response and rethrow after logging on
 * failure.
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
    /// 项目统计客户端接口
    /// </summary>
    public class ItemsStatisticsClientServices : VELRINIX.Infrastructure.Common.Http.InterfaceBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ItemsStatisticsClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(
            httpHelper, logUtil)
        {
            // Yields the route name "ItemsStatistics"; FullService on the next line depends on it.
            ApiRouted = string.Format(ApiRouted, "ItemsStatisticsClientServices".Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }
        /// <summary>
        /// 获取检查科室统计数据
        /// </summary>
        /// <param name="registerInfoSearchDto"></param>
        /// <returns></returns>
        public async Task<List<ItemDeptStatisticsDTO>> GetItemDeptStatisticsDtos(RegisterInfoDTO registerInfoSearchDto)
        {
            var returnItemDeptStatisticsDtos = new List<ItemDeptStatisticsDTO>();
            try
            {
                // The action name passed is the method's own name. The same conditions object
                // posted to GetItemsStatisticsDtos below gives item-level rather than
                // department-level rows.
                var result = await BasePostInfoAsync<List<ItemDeptStatisticsDTO>>(FullService, "GetItemDeptStatisticsDtos", ToJsonStr(registerInfoSearchDto));
                if (result != null)
                {
                    returnItemDeptStatisticsDtos = result;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                // Because the exception is rethrown, the empty default is never returned for a
                // failure; only a null response produces it.
                throw;
            }

            return returnItemDeptStatisticsDtos;
        }
        /// <summary>
        /// 获取项目统计数据
        /// </summary>
        /// <param name="registerInfoSearchDto"></param>
        /// <returns></returns>
        public async Task<List<ItemsStatisticsDTO>>
          GetItemsStatisticsDtos(RegisterInfoDTO registerInfoSearchDto)
        {
            var returnItemsStatisticsDtos = new List<ItemsStatisticsDTO>();
            try
            {
                var result = await BasePostInfoAsync<List<ItemsStatisticsDTO>>(FullService, "GetItemsStatisticsDtos", ToJsonStr(registerInfoSearchDto));
                if (result != null)
                {
                    returnItemsStatisticsDtos = result;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }

            return returnItemsStatisticsDtos;
        }
    }
}
