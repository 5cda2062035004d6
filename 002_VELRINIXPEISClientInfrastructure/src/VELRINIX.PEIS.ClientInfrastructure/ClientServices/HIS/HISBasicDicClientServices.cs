/*
 * Wraps remote calls that look up patient basic information, department data and item
 * combinations, and that push PDF and charge information. Each call passes straight through to the
 * request helpers inherited from InterfaceBase. The constructor builds FullService once from
 * BusinessApi and the formatted route. Every method then sends FullService with its own method
 * name, taken via nameof, as the action, so renaming a method changes which remote action is
 * called. Lookups and SendPdfInfo use the GET helper with one named query parameter, while the
 * charge model is serialized with ToJsonStr and posted as JSON.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.ClientInfrastructure.Model.HIS;
using System;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS
{
    public class HISBasicDicClientServices : InterfaceBase
    {
        #region 构造方程
        /// <summary>
        /// 用于初始化调用webApi
        /// </summary>
        /// <param name="httpHelper">http帮助</param>
        /// <param name="logUtil">日志</param>
        public HISBasicDicClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // The route template in ApiRouted is filled with the class name minus the
            // "ClientServices" suffix, giving "HISBasicDic". This must happen before FullService
            // is built on the next line, which reads ApiRouted.
            ApiRouted = string.Format(ApiRouted, nameof(HISBasicDicClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(BusinessApi, ApiRouted);
        }
        #endregion

        #region 调用web 接口Document
        /// <summary>
        /// 根据卡号取业务中心相关信息
        /// </summary>
        /// <param name="icCardNo"></param>
        /// <returns></returns>
        public async Task<object> GetSickBasicInfoByIcCardNo(string icCardNo)
        {
            // The result is typed as object, so the caller gets whatever the helper deserializes
            // and must interpret its shape itself. The query parameter name "icCardNo" travels as
            // written.
            return await base.BaseGetInfoAsync<object>(FullService, nameof(GetSickBasicInfoByIcCardNo), "icCardNo", icCardNo);
        }
        /// <summary>
        /// 根据身份证号取基础相关信息 
        /// </summary>
        /// <param name="idCardNo"></param>
        /// <returns></returns>
        public async Task<object> GetSickBasicInfoByIDCardNo(string idCardNo)
        {
            return await base.BaseGetInfoAsync<object>(FullService, nameof(GetSickBasicInfoByIDCardNo), "idCardNo", idCardNo);
        }

        /// <summary>
        /// 根据检验/检查项目取科室信息
        /// </summary>
        /// <param name="hisItemCode"></param>
        /// <returns></returns>
        public async Task<string> GetDeptInfo(string hisItemCode)
        {
            return await base.BaseGetInfoAsync<string>(FullService, nameof(GetDeptInfo), "hisItemCode", hisItemCode);
        }

        /// <summary>
        ///获取病源组合 
        /// </summary>
        /// <param name="hisItemName"></param>
        /// <returns></returns>
        public async Task<string> GetHisCombinationList(string hisItemName)
        {
            return await base.BaseGetInfoAsync<string>(FullService, nameof(GetHisCombinationList), "hisItemName", hisItemName);
        }

        /// <summary>
        /// 医疗信息系统导入PdfReport
        /// </summary>
        /// <param name="sendPdfInfo"></param>
        /// <returns></returns>
        public async Task<JsonDataResult> SendPdfInfo(string sendPdfInfo)
        {
            // Although this pushes PDF data, it goes through the GET helper, which passes the
            // whole string as the sendPdfInfo query parameter.
            return await base.BaseGetInfoAsync<JsonDataResult>(FullService, nameof(SendPdfInfo), "sendPdfInfo", sendPdfInfo);
        }

        /// <summary>
        /// /医疗信息系统导入计字信息
        /// </summary>
        /// <param name="sendPiesChargeInfoModel"></param>
        /// <returns></returns>
        public async Task<JsonDataResult> SendPiesChargeInfo(SendPiesChargeInfoModel sendPiesChargeInfoModel)
        {
            // The model is serialized to a JSON string first, and that string is posted as the
            // body.
            return await base.BasePostInfoJsonAsync<JsonDataResult>(FullService, nameof(SendPiesChargeInfo), ToJsonStr(sendPiesChargeInfoModel));
        }


        /// <summary>
        /// 往his的计费表同步数据 (用于金额对不上时同步)
        /// </summary>
        /// <returns></returns>
        public async Task<JsonDataResult> SynchronizationMoney()
        {
            // No parameters are sent; the parameterless GET helper calls the action by name only.
            return await base.BaseGetInfoByNoParamAsync<JsonDataResult>(FullService, nameof(SynchronizationMoney));
        }



        #endregion
    }
}
