/*
 * Reads, saves and deletes reference values for an item through the inherited HTTP helpers. All
 * three use a FullService built once in the constructor from the class name. The read requires a
 * non-empty itemNumber and turns a null response into an empty list. Both the save and the delete
 * rethrow after logging, so a failed write surfaces as an exception rather than as a default
 * JsonDataResult.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict
{
    /// <summary>
    /// 指标参考值客户端服务类
    /// </summary>
    public class ItemReferenceValueClientServices : InterfaceBase
    {
        public ItemReferenceValueClientServices(IHttpHelper httpHelper, ILogUtil logUtil)
            : base(httpHelper, logUtil)
        {
            // Example: "ItemReferenceValueClientServices" minus "ClientServices" gives
            // "ItemReferenceValue" for the template. This step must come before the FullService
            // line that reads ApiRouted.
            ApiRouted = string.Format(ApiRouted,
                nameof(ItemReferenceValueClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        /// <summary>
        /// 获取指标参考值列表
        /// </summary>
        /// <param name="itemNumber">指标编号</param>
        public async Task<List<PEItemReferenceValueDTO>> GetItemReferenceValueList(string itemNumber)
        {
            // The guard runs before the try block, so a null or empty itemNumber throws a bare
            // Exception that is not logged here.
            if (string.IsNullOrEmpty(itemNumber))
            {
                throw new Exception();
            }
            var returnItemReferenceValueList = new List<PEItemReferenceValueDTO>();
            try
            {
                var result =
                    await BaseGetInfoAsync<List<PEItemReferenceValueDTO>>(FullService,
                        nameof(this.GetItemReferenceValueList), nameof(itemNumber), itemNumber);
                if (result != null)
                {
                    returnItemReferenceValueList = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                // The rethrow keeps the original stack trace, and no empty list is returned on
                // failure.
                throw;
            }
            return returnItemReferenceValueList;
        }

        /// <summary>
        /// 保存单个指标参考值
        /// </summary>
        /// <param name="peItemReferenceValueDto">指标参考值DTO</param>
        public async Task<JsonDataResult> SavePEItemReferenceValue(PEItemReferenceValueDTO peItemReferenceValueDto)
        {
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                var result =
                    await BasePostInfoAsync<JsonDataResult>(FullService,
                        nameof(this.SavePEItemReferenceValue),ToJsonStr(peItemReferenceValueDto));
                if (result != null)
                {
                    returnJsonDataResult = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                // Save failures propagate after logging, so the default JsonDataResult is returned
                // only when the helper yields null.
                throw;
            }
            return returnJsonDataResult;
        }

        /// <summary>
        ///删除单个指标参考值
        /// </summary>
        /// <param name="peItemReferenceValueDto">指标参考值DTO</param>
        public async Task<JsonDataResult> DelpeItemReferenceValue(PEItemReferenceValueDTO peItemReferenceValueDto)
        {
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                var result =
                    await BasePostInfoAsync<JsonDataResult>(FullService,
                        nameof(this.DelpeItemReferenceValue), ToJsonStr(peItemReferenceValueDto));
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
    }
}
