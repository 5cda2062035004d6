/*
 * Uploads visit records and electronic medical records by serializing an ImportEMRModel and
 * posting it as JSON, with each method's name as the remote action. Both methods take the same
 * model type, so the action name alone separates a visit upload from a record upload.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.ClientInfrastructure.Model.Models;
using System;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS
{
    public class ReportClientServices : InterfaceBase
    {
        #region 构造方程
        /// <summary>
        /// 用于初始化调用webApi
        /// </summary>
        /// <param name="httpHelper">http帮助</param>
        /// <param name="logUtil">日志</param>
        public ReportClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            ApiRouted = string.Format(ApiRouted, nameof(ReportClientServices).Replace("ClientServices", ""));
            // Here the full address comes from GetPEInterfaceFullServiceName with the PEInterface
            // base rather than the TJ variant, using the route formatted as "Report" on the line
            // above.
            FullService = GetPEInterfaceFullServiceName(PEInterface, ApiRouted);
        }
        #endregion

        #region 调用web 接口Document
        /// <summary>
        /// 上传就诊流水接口
        /// </summary>
        /// <param name="importEMRModel"></param>
        /// <returns></returns>

        public async Task<JsonDataResult> ImportVisit(ImportEMRModel importEMRModel)
        {
            // Exceptions from the helper propagate unchanged, because this method has no catch of
            // its own.
            return await base.BasePostInfoJsonAsync<JsonDataResult>(FullService, nameof(ImportVisit), ToJsonStr(importEMRModel));
        }
        /// <summary>
        /// 上传电子病历
        /// </summary>
        /// <param name="importEMRModel"></param>
        /// <returns></returns>
        public async Task<JsonDataResult> ImportEMR(ImportEMRModel importEMRModel)
        {
            return await base.BasePostInfoJsonAsync<JsonDataResult>(FullService, nameof(ImportEMR), ToJsonStr(importEMRModel));
        }
        #endregion

    }
}
