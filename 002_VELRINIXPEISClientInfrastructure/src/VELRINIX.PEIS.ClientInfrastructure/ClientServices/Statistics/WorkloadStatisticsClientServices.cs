/*
 * Fetches three statistics views from the WorkloadStatistics route using one shared filter set:
 * doctor-and-item workload, item-by-executing-department totals, and per-person detail rows that
 * reuse PhysicalExaminationInquiryDTO. Rather than the base get helpers, each method builds its
 * own query URL with GetSearchUrl, awaits HttpHelper.HttpGetAsync and turns the JSON into objects
 * with ToObj. A null result becomes an empty list, and any failure is logged, printed and
 * rethrown. The three methods differ only in the method name and the target type.
 */
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.PE.PhysicalExaminationInquiry;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Statistics;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Statistics
{
    /// <summary>
    /// 工作量统计客户端接口
    /// </summary>
    public class WorkloadStatisticsClientServices : InterfaceBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="httpHelper">http帮助</param>
        /// <param name="logUtil">日志</param>
        public WorkloadStatisticsClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // The inserted route name is WorkloadStatistics. GetSearchUrl later reads FullService,
            // so it must be set here first.
            ApiRouted = string.Format(ApiRouted, nameof(WorkloadStatisticsClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        /// <summary>
        /// 获取工作量统计数据（按开单医生、项目）
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="registerType">登记类型</param>
        /// <param name="registerType2">登记类型（字典）</param>
        /// <param name="isRecheck">是否复检（1 是，0 否）</param>
        /// <param name="peCode">体检编号</param>
        /// <returns></returns>
        public async Task<List<WorkloadStatisticsDTO>> GetWorkloadStatistics(DateTime startTime, DateTime endTime,
            string registerType, string registerType2, string isRecheck, string peCode)
        {
            var returnWorkloadStatisticsDtos = new List<WorkloadStatisticsDTO>();
            try
            {
                // Both building the URL and making the call sit inside the try, so a failure in
                // either is logged before it propagates.
                var json = await HttpHelper.HttpGetAsync(GetSearchUrl(nameof(GetWorkloadStatistics), startTime, endTime, registerType, registerType2, isRecheck, peCode));
                // A null from ToObj falls through to the empty list created above.
                var result = ToObj<List<WorkloadStatisticsDTO>>(json);
                if (result != null)
                {
                    returnWorkloadStatisticsDtos = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }

            // Callers always get a list, never null, unless an exception was thrown.
            return returnWorkloadStatisticsDtos;
        }

        /// <summary>
        /// 获取项目统计数据（按项目、执行科室）
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="registerType">登记类型</param>
        /// <param name="registerType2">登记类型（字典）</param>
        /// <param name="isRecheck">是否复检（1 是，0 否）</param>
        /// <param name="peCode">体检编号</param>
        /// <returns></returns>
        public async Task<List<ItemStatisticsDTO>> GetItemStatisticsDtos(DateTime startTime, DateTime endTime,
            string registerType, string registerType2, string isRecheck, string peCode)
        {
            var returnItemStatisticsDtos = new List<ItemStatisticsDTO>();
            try
            {
                // This uses the same filters as the workload query; only the method name in the
                // path and the DTO type differ.
                var json = await HttpHelper.HttpGetAsync(GetSearchUrl(nameof(GetItemStatisticsDtos), startTime, endTime, registerType, registerType2, isRecheck, peCode));
                var result = ToObj<List<ItemStatisticsDTO>>(json);
                if (result != null)
                {
                    returnItemStatisticsDtos = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }

            return returnItemStatisticsDtos;
        }

        /// <summary>
        /// 获取工作量统计明细（按体检人员，含项目费用明细）
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="registerType">登记类型</param>
        /// <param name="registerType2">登记类型（字典）</param>
        /// <param name="isRecheck">是否复检（1 是，0 否）</param>
        /// <param name="peCode">体检编号</param>
        /// <returns></returns>
        public async Task<List<PhysicalExaminationInquiryDTO>> GetWorkloadStatisticDetaileds(DateTime startTime, DateTime endTime,
            string registerType, string registerType2, string isRecheck, string peCode)
        {
            var returnPhysicalExaminationInquiryDtos = new List<PhysicalExaminationInquiryDTO>();
            try
            {
                // Detail rows reuse PhysicalExaminationInquiryDTO, the type the batch-charge
                // service also returns, so changes to that DTO affect both calls.
                var json = await HttpHelper.HttpGetAsync(GetSearchUrl(nameof(GetWorkloadStatisticDetaileds), startTime, endTime, registerType, registerType2, isRecheck, peCode));
                var result = ToObj<List<PhysicalExaminationInquiryDTO>>(json);
                if (result != null)
                {
                    returnPhysicalExaminationInquiryDtos = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }

            return returnPhysicalExaminationInquiryDtos;
        }

        /// <summary>
        /// 拼接查询地址：{服务}/{方法名}?startTime=&amp;endTime=&amp;registerType=&amp;registerType2=&amp;isRecheck=&amp;peCode=
        /// </summary>
        private string GetSearchUrl(string methodName, DateTime startTime, DateTime endTime,
            string registerType, string registerType2, string isRecheck, string peCode)
        {
            // methodName is appended right after FullService with no slash added, so FullService
            // must already end with the separator. Both times are formatted as yyyy-MM-dd HH:mm:ss
            // and then escaped, so the space becomes %20 and each colon becomes %3A. A null filter
            // is sent as an empty value, which keeps every key in the query; for example, a null
            // peCode ends the URL with &peCode=.
            return $"{FullService}{methodName}" +
                   $"?startTime={Uri.EscapeDataString(startTime.ToString("yyyy-MM-dd HH:mm:ss"))}" +
                   $"&endTime={Uri.EscapeDataString(endTime.ToString("yyyy-MM-dd HH:mm:ss"))}" +
                   $"&registerType={Uri.EscapeDataString(registerType ?? string.Empty)}" +
                   $"&registerType2={Uri.EscapeDataString(registerType2 ?? string.Empty)}" +
                   $"&isRecheck={Uri.EscapeDataString(isRecheck ?? string.Empty)}" +
                   $"&peCode={Uri.EscapeDataString(peCode ?? string.Empty)}";
        }
    }
}
