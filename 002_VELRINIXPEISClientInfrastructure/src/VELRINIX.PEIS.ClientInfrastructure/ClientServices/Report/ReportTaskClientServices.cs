/*
 * Saves a report-sending task by posting the DTO, turned into a string by ToJsonStr, to the
 * ReportTask route under the method name SaveReportTask. A null reply becomes a new
 * JsonDataResult, so the awaited result is not null on normal completion. Exceptions are logged,
 * printed to the console and rethrown.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.Report;
using System;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Report
{
    /// <summary>
    /// 报告发送任务客户端接口
    /// </summary>
    public class ReportTaskClientServices : InterfaceBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="httpHelper">http帮助</param>
        /// <param name="logUtil">日志</param>
        public ReportTaskClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // The route segment inserted here is ReportTask, and FullService below is built from
            // it, so the order matters.
            ApiRouted = string.Format(ApiRouted, nameof(ReportTaskClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        /// <summary>
        /// 保存报告发送任务
        /// </summary>
        /// <param name="reportTaskDto">报告发送任务</param>
        /// <returns></returns>
        public async Task<JsonDataResult> SaveReportTask(ReportTaskDTO reportTaskDto)
        {
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                var result = await BasePostInfoAsync<JsonDataResult>(FullService, nameof(SaveReportTask), ToJsonStr(reportTaskDto));
                if (result != null)
                {
                    returnJsonDataResult = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                // Rethrowing means the logged failure still reaches the caller's await.
                throw;
            }

            return returnJsonDataResult;
        }
    }
}
