/*
 * Wraps the follow-up record endpoints of a remote service as async methods: one reads the records
 * for a given code, and two post a single record as JSON to save or delete it. The constructor
 * builds the FullService address once from the inherited route template. Every call then passes
 * that address and an action name to the inherited GET or POST helper. Each method starts from an
 * empty default result and replaces it only with a non-null response; on any exception it logs the
 * error, writes it to the console and rethrows it unchanged.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.PE.FollowUp;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Statistics
{
    /// <summary>
    /// 随访登记表客户端接口
    /// </summary>
    public class FollowUpRecordClientServices : VELRINIX.Infrastructure.Common.Http.InterfaceBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public FollowUpRecordClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(
            httpHelper, logUtil)
        {
            // The class name minus "ClientServices" gives "FollowUpRecord", which fills any {0}
            // placeholder in the inherited ApiRouted template; this must run before the next line,
            // which reads ApiRouted.
            ApiRouted = string.Format(ApiRouted, "FollowUpRecordClientServices".Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        /// <summary>
        /// 获取对应体检编码的回访记录
        /// </summary>
        /// <param name="peCode"></param>
        /// <returns></returns>
        public async Task<List<FollowUpRecordDTO>> GetFollowUpRecord(string peCode)
        {
            // Pre-filled empty list, so a null response reaches the caller as an empty list rather
            // than null; callers cannot tell the two cases apart.
            var returnFollowUpRecordDtos = new List<FollowUpRecordDTO>();
            try
            {
                var result = await BaseGetInfoAsync<List<FollowUpRecordDTO>>(FullService, "GetFollowUpRecord",
                    "peCode", peCode);
                if (result != null)
                {
                    returnFollowUpRecordDtos = result;
                }
            }
            catch (Exception e)
            {
                // The exception is logged and echoed to the console, then rethrown with a bare
                // throw so the caller still sees the original exception and stack trace.
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }

            return returnFollowUpRecordDtos;
        }

        /// <summary>
        /// 保存回访记录
        /// </summary>
        /// <param name="followUpRecordDto"></param>
        /// <returns></returns>
        public async Task<JsonDataResult> SaveFollowUpRecord(FollowUpRecordDTO followUpRecordDto)
        {
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                // The whole DTO is serialized by ToJsonStr and sent as the POST body under the
                // SaveFollowUpRecord action.
                var result = await BasePostInfoAsync<JsonDataResult>(FullService, "SaveFollowUpRecord", ToJsonStr(followUpRecordDto));
                if (result != null)
                {
                    returnJsonDataResult = result;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }

            return returnJsonDataResult;
        }
        /// <summary>
        /// 删除回访记录
        /// </summary>
        /// <param name="followUpRecordDto"></param>
        /// <returns></returns>
        public async Task<JsonDataResult> DelFollowUpRecord(FollowUpRecordDTO followUpRecordDto)
        {
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                // Deletion also goes through POST with the full DTO as the body, not just a key.
                var result = await BasePostInfoAsync<JsonDataResult>(FullService, "DelFollowUpRecord", ToJsonStr(followUpRecordDto));
                if (result != null)
                {
                    returnJsonDataResult = result;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }

            return returnJsonDataResult;
        }
    }
}
