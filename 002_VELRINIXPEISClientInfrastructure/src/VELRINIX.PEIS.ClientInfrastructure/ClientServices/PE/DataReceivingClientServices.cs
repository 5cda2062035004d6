/*
 * Fetches result data for one examination code from four remote actions, one each for LIS, PACS,
 * ECG and PF results. The constructor fixes the route and full service address once. Each method
 * then sends a get request carrying the code as a single "peCode" parameter to the action named
 * after the method itself. A null reply is swapped for an empty JsonDataResult, and any exception
 * is logged and then rethrown.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using System;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE
{
    /// <summary>
    /// 数据接收客户端服务实现类
    /// </summary>
    public class DataReceivingClientServices : InterfaceBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DataReceivingClientServices(IHttpHelper httpHelper, ILogUtil logUtil)
            : base(httpHelper, logUtil)
        {
            // The class name without its "ClientServices" suffix fills the placeholder in
            // ApiRouted, so "DataReceivingClientServices" becomes "DataReceiving". This must run
            // before the next line, which builds FullService from the formatted route.
            ApiRouted = string.Format(ApiRouted, nameof(DataReceivingClientServices).Replace("ClientServices", ""));
            // Unlike the other clients in these files, the address is built from PEInterface
            // rather than SystemUrl.
            FullService = GetPEInterfaceFullServiceName(PEInterface, ApiRouted);
        }

        /// <summary>
        /// 调用webAPI去获取LIS结果
        /// </summary>
        public async Task<JsonDataResult> GetLisResult(string peCode)
        {
            // Starts as an empty result so that a null reply still gives callers an object, not
            // null.
            JsonDataResult returnJsonDataResult = new JsonDataResult();
            try
            {
                // nameof ties the remote action name to this method's name, so renaming the method
                // changes which action is called.
                JsonDataResult t = await BaseGetInfoAsync<JsonDataResult>(FullService, nameof(GetLisResult), "peCode", peCode);
                if (t != null)
                    returnJsonDataResult = t;
            }
            catch (Exception ex)
            {
                // The exception is logged and echoed to the console, then rethrown with its
                // original stack trace, so callers must still handle it.
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
            return returnJsonDataResult;
        }

        /// <summary>
        /// 调用webAPI去获取PACS结果
        /// </summary>
        public async Task<JsonDataResult> GetPacsResult(string peCode)
        {
            JsonDataResult returnJsonDataResult = new JsonDataResult();
            try
            {
                // Same request shape as GetLisResult, aimed at the GetPacsResult action.
                JsonDataResult t = await BaseGetInfoAsync<JsonDataResult>(FullService, nameof(GetPacsResult), "peCode", peCode);
                if (t != null)
                    returnJsonDataResult = t;
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
            return returnJsonDataResult;
        }

        /// <summary>
        /// 调用webAPI去获取心电图结果
        /// </summary>
        public async Task<JsonDataResult> GetECGResult(string peCode)
        {
            JsonDataResult returnJsonDataResult = new JsonDataResult();
            try
            {
                // Same request shape, aimed at the GetECGResult action.
                JsonDataResult t = await BaseGetInfoAsync<JsonDataResult>(FullService, nameof(GetECGResult), "peCode", peCode);
                if (t != null)
                    returnJsonDataResult = t;
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
            return returnJsonDataResult;
        }

        /// <summary>
        /// 调用webAPI去获取PF结果
        /// </summary>
        public async Task<JsonDataResult> GetPFResult(string peCode)
        {
            JsonDataResult returnJsonDataResult = new JsonDataResult();
            try
            {
                // Same request shape, aimed at the GetPFResult action.
                JsonDataResult t = await BaseGetInfoAsync<JsonDataResult>(FullService, nameof(GetPFResult), "peCode", peCode);
                if (t != null)
                    returnJsonDataResult = t;
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
            return returnJsonDataResult;
        }
    }
}
