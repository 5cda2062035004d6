/*
 * Sends patient registration, billing, examination and imaging requests, cancellations, refunds
 * and bookings to a remote service. It also retrieves check and lab report lists and report XML.
 * Most methods either serialize their model with ToJsonStr and post it through
 * BasePostInfoJsonAsync, or pass one query value to BaseGetInfoAsync, using the method's own name
 * as the action. The two report list methods build the URL by hand and call HttpHelper.HttpGet
 * synchronously. They also turn any exception into a JsonDataResult carrying the message instead
 * of throwing. FullService is built from BusinessApi once, in the constructor.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.ClientInfrastructure.Model.HIS;
using System;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS
{
    public class HisApplyClientServices : InterfaceBase
    {
        #region 构造方程
        /// <summary>
        /// 用于初始化调用webApi
        /// </summary>
        /// <param name="httpHelper">http帮助</param>
        /// <param name="logUtil">日志</param>
        public HisApplyClientServices(IHttpHelper httpHelper, ILogUtil logUtil): base(httpHelper, logUtil)
        {
            // Formats the route with "HisApply". The next line reads ApiRouted, so this formatting
            // must come first.
            ApiRouted = string.Format(ApiRouted, nameof(HisApplyClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(BusinessApi, ApiRouted);
        }
        #endregion

        #region 调用web 接口Document
        /// <summary>
        /// 诊断+就诊登记合并入参（问诊，录入完了调用）
        /// </summary>
        /// <param name="medicalSickModel"></param>
        /// <returns></returns>

        public async Task<JsonDataResult> MedicalSickRegister(Model.Models.MedicalSickModel medicalSickModel)
        {
            // The action name sent is "MedicalSickRegister" via nameof, so renaming this method
            // changes the remote call.
            return await base.BasePostInfoJsonAsync<JsonDataResult>(FullService, nameof(MedicalSickRegister), ToJsonStr(medicalSickModel));
        }
        /// <summary>
        /// 收费至体验（体验交费完，调用）
        /// </summary>
        /// <param name="medicalAddBillModel"></param>
        /// <returns></returns>
        public async Task<JsonDataResult> MedicalAddBill(Model.Models.MedicalAddBillModel medicalAddBillModel)
        {
            return await base.BasePostInfoJsonAsync<JsonDataResult>(FullService, nameof(MedicalAddBill), ToJsonStr(medicalAddBillModel));
        }

        /// <summary>
        /// 集成平台检查申请
        /// </summary>
        /// <param name="applyFormInfo"></param>
        /// <returns></returns>
        public async Task<JsonDataResult> HisApplyNew(global::PE.WebAPI.Models.ApplyFormInfo applyFormInfo)
        {
            // The global:: qualifier makes PE resolve from the root namespace instead of from any
            // enclosing namespace.
            return await base.BasePostInfoJsonAsync<JsonDataResult>(FullService, nameof(HisApplyNew), ToJsonStr(applyFormInfo));
        }


        /// <summary>
        /// 影像检查申请回写
        /// </summary>
        /// <param name="checkAppInfoAddModel"></param>
        /// <returns></returns>
        public async Task<JsonDataResult> CheckAppInfoAdd(CheckAppInfoAddModel checkAppInfoAddModel)
        {
            return await base.BasePostInfoJsonAsync<JsonDataResult>(FullService, nameof(CheckAppInfoAdd), ToJsonStr(checkAppInfoAddModel));
        }

        /// <summary>
        /// 影像检查申请修改回写
        /// </summary>
        /// <param name="checkAppInfoAddModel"></param>
        /// <returns></returns>
        public async Task<JsonDataResult> CheckAppInfoUpdate(CheckAppInfoAddModel checkAppInfoAddModel)
        {
            return await base.BasePostInfoJsonAsync<JsonDataResult>(FullService, nameof(CheckAppInfoUpdate), ToJsonStr(checkAppInfoAddModel));
        }

        /// <summary>
        /// 体检检查申请回写
        /// </summary>
        /// <param name="checkAppInfoAddModel"></param>
        /// <returns></returns>
        public async Task<JsonDataResult> ExamAppInfoAdd(CheckAppInfoAddModel checkAppInfoAddModel)
        {
            // Posts the same model type as the two imaging methods above; only the action name
            // differs.
            return await base.BasePostInfoJsonAsync<JsonDataResult>(FullService, nameof(ExamAppInfoAdd), ToJsonStr(checkAppInfoAddModel));
        }


        /// <summary>
        /// 医疗集成平台退项
        /// </summary>
        /// <param name="hisApplyCancelModel"></param>
        /// <returns></returns>
        public async Task<JsonDataResult> hisApplyCancel(HisApplyCancelModel hisApplyCancelModel)
        {
            // The action string is taken from the method name with its lower-case first letter, so
            // that exact casing is what gets sent.
            return await base.BasePostInfoJsonAsync<JsonDataResult>(FullService, nameof(hisApplyCancel), ToJsonStr(hisApplyCancelModel));
        }


        /// <summary>
        /// 医疗集成平台退款
        /// </summary>
        /// <param name="hisApplyCancelModel"></param>
        /// <returns></returns>
        public async Task<JsonDataResult> hisApplyRefund(HisApplyCancelModel hisApplyCancelModel)
        {
            // Takes the same model type as the cancellation above and posts it to the
            // "hisApplyRefund" action.
            return await base.BasePostInfoJsonAsync<JsonDataResult>(FullService, nameof(hisApplyRefund), ToJsonStr(hisApplyCancelModel));
        }


        /// <summary>
        /// 获取影像检查报告单
        /// </summary>
        /// <param name="peCode"></param>
        /// <param name="applyNo"></param>
        /// <returns></returns>
        public JsonDataResult GetCheckReportList(string peCode, string applyNo)
        {
            // Unlike the async methods, this blocks on HttpHelper.HttpGet and never throws. A
            // failed request or deserialization yields a new JsonDataResult whose Data holds the
            // exception message, and nothing is logged here.
            try
            {
                // The action and query are concatenated directly. For peCode "P1" and applyNo
                // "A2", the request goes to FullService +
                // "GetCheckReportList?peCode=P1&applyNo=A2".
                var c = ToObj<JsonDataResult>(HttpHelper.HttpGet(FullService + "GetCheckReportList?peCode=" + peCode + "&applyNo=" + applyNo));
                return c;
            }
            catch (Exception ex)
            {
                return new JsonDataResult()
                {
                    Data = ex.Message
                };
            }
        }
        /// <summary>
        /// 根据检查单取报告单XML
        /// </summary>
        /// <param name="checkBillNo"></param>
        /// <returns></returns>
        public async Task<JsonDataResult> GetCheckReportByXml(string checkBillNo)
        {
            // Passes the bill number as the checkBillNo query parameter through the async GET
            // helper. Unlike the list method above, this method adds no catch of its own.
            return await base.BaseGetInfoAsync<JsonDataResult>(FullService, nameof(GetCheckReportByXml), "checkBillNo", checkBillNo);
        }

        /// <summary>
        /// 获取检验报告单
        /// </summary>
        /// <param name="peCode"></param>
        /// <param name="applyNo"></param>
        /// <returns></returns>
        public JsonDataResult GetLabReportList(string peCode, string applyNo)
        {
            try
            {
                var c = ToObj<JsonDataResult>(HttpHelper.HttpGet(FullService + "GetLabReportList?peCode=" + peCode + "&applyNo=" + applyNo));
                return c;
            }
            catch (Exception ex)
            {
                // Only the exception message is logged before it is returned in Data, so the stack
                // trace is not recorded.
                LogUtil.Error(ex.Message);
                return new JsonDataResult()
                {
                    Data = ex.Message
                };
            }
        }
        /// <summary>
        /// 根据检验单取报告单XML
        /// </summary>
        /// <param name="checkBillNo"></param>
        /// <returns></returns>
        public async Task<JsonDataResult> GetLabReportByXml(string checkBillNo)
        {
            return await base.BaseGetInfoAsync<JsonDataResult>(FullService, nameof(GetLabReportByXml), "checkBillNo", checkBillNo);
        }

        /// <summary>
        /// 预约
        /// </summary>
        /// <param name="orderDto"></param>
        /// <returns></returns>
        public async Task<JsonDataResult> Order(DTO.BookingSystem.OrderDTO orderDto)
        {
            // Order, Cancel and Recovery all post the same OrderDTO, and only the action name from
            // each method tells the remote side which operation to perform.
            return await base.BasePostInfoJsonAsync<JsonDataResult>(FullService, nameof(Order), ToJsonStr(orderDto));
        }


        /// <summary>
        /// 取消预约
        /// </summary>
        /// <param name="orderDto"></param>
        /// <returns></returns>
        public async Task<JsonDataResult> Cancel(DTO.BookingSystem.OrderDTO orderDto)
        {
            return await base.BasePostInfoJsonAsync<JsonDataResult>(FullService, nameof(Cancel), ToJsonStr(orderDto));
        }

        /// <summary>
        /// 恢复预约
        /// </summary>
        /// <param name="orderDto"></param>
        /// <returns></returns>
        public async Task<JsonDataResult> Recovery(DTO.BookingSystem.OrderDTO orderDto)
        {
            return await base.BasePostInfoJsonAsync<JsonDataResult>(FullService, nameof(Recovery), ToJsonStr(orderDto));
        }
        #endregion
    }
}
