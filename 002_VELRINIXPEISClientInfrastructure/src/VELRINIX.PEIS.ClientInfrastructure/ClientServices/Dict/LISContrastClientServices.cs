/*
 * Looks up, saves and deletes a LIS contrast record through the inherited HTTP helpers, all
 * sharing the FullService built in the constructor. The lookup returns a single LisContrastDTO,
 * not a list, and substitutes a new empty DTO when the helper yields null. Every method logs and
 * rethrows failures, so callers handle exceptions rather than inspect a default result.
 */
using System;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict
{
    /// <summary>
    /// LIS对照客户端服务类
    /// </summary>
    public class LISContrastClientServices : InterfaceBase
    {
        public LISContrastClientServices(IHttpHelper httpHelper, ILogUtil logUtil)
            : base(httpHelper, logUtil)
        {
            // FullService depends on ApiRouted, so this formatting must come first; the template
            // receives "LISContrast".
            ApiRouted = string.Format(ApiRouted,
                nameof(LISContrastClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        /// <summary>
        /// 获取LIS数据
        /// </summary>
        public async Task<LisContrastDTO> GetLisContrast(string itemCode)
        {
            // A new, unpopulated DTO stands in for a null response, so callers receive an empty
            // record rather than null.
            var returnLisContrastDto = new LisContrastDTO();
            try
            {
                var result =
                    await BaseGetInfoAsync<LisContrastDTO>(FullService,
                        nameof(this.GetLisContrast),"itemCode",itemCode);
                if (result != null)
                {
                    returnLisContrastDto = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
            return returnLisContrastDto;
        }
        /// <summary>
        /// 保存LIS对照
        /// </summary>
        /// <param name="lisContrastDto">LIS对照DTO</param>
        public async Task<JsonDataResult> SaveLisContrast(LisContrastDTO lisContrastDto)
        {
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                var result =
                    await BasePostInfoAsync<JsonDataResult>(FullService,
                        nameof(this.SaveLisContrast), ToJsonStr(lisContrastDto));
                if (result != null)
                {
                    returnJsonDataResult = result;
                }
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
        /// 删除LIS对照
        /// </summary>
        /// <param name="lisContrastDto">LIS对照DTO</param>
        public async Task<JsonDataResult> DelLisContrast(LisContrastDTO lisContrastDto)
        {
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                var result =
                    await BasePostInfoAsync<JsonDataResult>(FullService,
                        nameof(this.DelLisContrast), ToJsonStr(lisContrastDto));
                if (result != null)
                {
                    returnJsonDataResult = result;
                }
            }
            catch (Exception ex)
            {
                // This logs and then rethrows, so a failed delete surfaces as an exception rather
                // than as the default result.
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
            return returnJsonDataResult;
        }
    }
}
