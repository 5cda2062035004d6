/*
 * Calls an HTTP service for AutomaticDiagnosisRetrieval records through helpers inherited from
 * InterfaceBase. The constructor builds FullService once. Every method passes FullService and its
 * own name to a GET or POST helper. Reads return an empty list when the helper yields null, and
 * they rethrow failures after logging them. Saves and deletes serialize the DTO with ToJsonStr.
 * When they fail, they log the exception and return a new JsonDataResult instead of throwing, so
 * callers must inspect the result rather than catch an exception.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict
{
    /// <summary>
    /// 智能诊断习惯用语客户端服务类
    /// </summary>
    public class AutomaticDiagnosisRetrievalClientServices : InterfaceBase
    {
        public AutomaticDiagnosisRetrievalClientServices(IHttpHelper httpHelper, ILogUtil logUtil)
            : base(httpHelper, logUtil)
        {
            // ApiRouted must be formatted before FullService is built from it on the next line.
            // Example: nameof gives "AutomaticDiagnosisRetrievalClientServices", Replace strips
            // "ClientServices", and "AutomaticDiagnosisRetrieval" is filled into the inherited
            // template.
            ApiRouted = string.Format(ApiRouted,
                nameof(AutomaticDiagnosisRetrievalClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }
        /// <summary>
        /// 获取智能诊断习惯用语列表
        /// </summary>
        public async Task<List<AutomaticDiagnosisRetrievalDTO>> GetAll()
        {
            // This is the value returned when the helper gives null, so a call that completes
            // returns an empty list, never null.
            var returnRetrievalDto = new List<AutomaticDiagnosisRetrievalDTO>();
            try
            {
                // nameof(this.GetAll) passes the literal "GetAll", so renaming the method changes
                // the argument the helper receives.
                var result =
                    await BaseGetInfoByNoParamAsync<List<AutomaticDiagnosisRetrievalDTO>>(FullService,
                        nameof(this.GetAll));
                if (result != null)
                {
                    returnRetrievalDto = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                // throw; rethrows with the original stack trace after logging, so read failures
                // reach the caller.
                throw;
            }
            return returnRetrievalDto;
        }
        
        /// <summary>
        /// 获取智能诊断习惯用语列表
        /// </summary>
        /// <param name="deptCode">科室代码</param>
        public async Task<List<AutomaticDiagnosisRetrievalDTO>> GetAutomaticDiagnosisRetrievalList(string deptCode)
        {
            var returnRetrievalDto = new List<AutomaticDiagnosisRetrievalDTO>();
            try
            {
                // deptCode is passed under the literal key "deptCode" as given, including null or
                // empty values; no check is made here.
                var result =
                    await BaseGetInfoAsync<List<AutomaticDiagnosisRetrievalDTO>>(FullService,
                        nameof(this.GetAutomaticDiagnosisRetrievalList),"deptCode",deptCode);
                if (result != null)
                {
                    returnRetrievalDto = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
            return returnRetrievalDto;
        }
        /// <summary>
        /// 保存智能诊断习惯用语检索
        /// </summary>
        /// <param name="automaticDiagnosisRetrievalDto">智能诊断习惯用语检索DTO</param>
        public async Task<JsonDataResult> SaveAutomaticDiagnosisRetrieval(AutomaticDiagnosisRetrievalDTO automaticDiagnosisRetrievalDto)
        {
            var returnjsonDataResult = new JsonDataResult();
            try
            {
                var result =
                    await BasePostInfoAsync<JsonDataResult>(FullService,
                        nameof(this.SaveAutomaticDiagnosisRetrieval), ToJsonStr(automaticDiagnosisRetrievalDto));
                if (result != null)
                {
                    returnjsonDataResult = result;
                }
               
            }
            catch (Exception ex)
            {
                // There is no rethrow here: a failed save is logged and the freshly created
                // JsonDataResult is returned, unlike the read methods above.
                LogUtil.Error(ex);
                Console.WriteLine(ex);
            }
            return returnjsonDataResult;
        }
        /// <summary>
        /// 删除智能诊断习惯用语检索
        /// </summary>
        /// <param name="automaticDiagnosisRetrievalDto">智能诊断习惯用语检索DTO</param>
        public async Task<JsonDataResult> DelAutomaticDiagnosisRetrieval(AutomaticDiagnosisRetrievalDTO automaticDiagnosisRetrievalDto)
        {
            var returnjsonDataResult = new JsonDataResult();
            try
            {
                // Deletion posts the whole serialized DTO to the same FullService under the name
                // DelAutomaticDiagnosisRetrieval; it differs from the save only in that name.
                var result =
                    await BasePostInfoAsync<JsonDataResult>(FullService,
                        nameof(this.DelAutomaticDiagnosisRetrieval), ToJsonStr(automaticDiagnosisRetrievalDto));
                if (result != null)
                {
                    returnjsonDataResult = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
            }
            return returnjsonDataResult;
        }
    }
}
