/*
 * Client for system configuration entries on the ServiceConfig service. One GET lists every entry,
 * and two POSTs send a single ServiceConfigDTO as JSON to save or delete it. The constructor
 * computes FullService once, and every method reuses it with its own action name. Each call
 * returns the server's response when it is non-null, otherwise an empty list or a default
 * JsonDataResult. Any exception is logged, printed to the console and rethrown.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.SystemConfig;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.SystemConfig
{
    /// <summary>
    /// 系统配置相关接口
    /// </summary>
    public class ServiceConfigClientServices : VELRINIX.Infrastructure.Common.Http.InterfaceBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ServiceConfigClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(
            httpHelper, logUtil)
        {
            // Removing "ClientServices" leaves "ServiceConfig" as the route name placed into the
            // inherited template.
            ApiRouted = string.Format(ApiRouted, "ServiceConfigClientServices".Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        /// <summary>
        /// 获取所有配置
        /// </summary>
        /// <returns></returns>
        public async Task<List<ServiceConfigDTO>> GetAllServiceConfigs()
        {
            var returnServiceConfigDtos = new List<ServiceConfigDTO>();
            try
            {
                // No parameters are needed to list all entries, so the no-parameter GET helper is
                // used.
                var result = await
                    BaseGetInfoByNoParamAsync<List<ServiceConfigDTO>>(
                        FullService, "GetAllServiceConfigs");
                if (result != null)
                {
                    returnServiceConfigDtos = result;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }
            // Reached only when no exception occurred; the list is either the server's or the
            // empty default.
            return returnServiceConfigDtos;
        }

        /// <summary>
        /// 保存配置
        /// </summary>
        /// <returns></returns>
        public async Task<JsonDataResult> SaveServiceConfig(ServiceConfigDTO serviceConfigDto)
        {
            // A default JsonDataResult stands in when the save returns null, so callers never get
            // null back.
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                var result = await
                    BasePostInfoAsync<JsonDataResult>(
                        FullService, "SaveServiceConfig", ToJsonStr(serviceConfigDto));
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
        /// 删除配置
        /// </summary>
        /// <returns></returns>
        public async Task<JsonDataResult> DelServiceConfig(ServiceConfigDTO serviceConfigDto)
        {
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                // Delete sends the full configuration DTO, the same shape as save, rather than
                // just a key.
                var result = await
                    BasePostInfoAsync<JsonDataResult>(
                        FullService, "DelServiceConfig", ToJsonStr(serviceConfigDto));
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
