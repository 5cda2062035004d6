/*
 * Manages unit-to-department code records on the route built by GetTJFullServiceName. The lookup
 * fetches one unit's records asynchronously by the "unitNumber" query parameter, and save and
 * delete post a UnitDeptCodeDTO as JSON. All three fall back to a new empty result when the reply
 * is null. Only the lookup rethrows exceptions; save and delete log and print them, then return
 * the default result.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict
{
    /// <summary>
    /// 科室单位关联 信息处理类
    /// </summary>
    public class UnitDeptCodeClientServices : InterfaceBase
    {
        public UnitDeptCodeClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            ApiRouted = string.Format(ApiRouted, nameof(UnitDeptCodeClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        /// <summary>
        /// 获取该单位下的所有科室信息
        /// </summary>
        /// <param name="unitNumber"></param>
        /// <returns></returns>
        public async Task<List<UnitDeptCodeDTO>> GetUnitDeptCode(string unitNumber)
        {
            var returnUnitCodeDto = new List<UnitDeptCodeDTO>();
            try
            {
                var unitDeptCodeDto = await base.BaseGetInfoAsync<List<UnitDeptCodeDTO>>(FullService, "GetUnitDeptCode", "unitNumber", unitNumber);
                if (unitDeptCodeDto != null)
                {
                    returnUnitCodeDto = unitDeptCodeDto;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                // The lookup rethrows after logging, so its failures reach the caller.
                throw;
            }
            return returnUnitCodeDto;
        }

        public async Task<JsonDataResult> SaveUnitDept(UnitDeptCodeDTO unitCodeDto)
        {
            // This object is also what comes back when the request throws, since the catch block
            // below only logs and prints the error.
            var returnjsonDataResult = new JsonDataResult();
            try
            {
                var jsonDataResult = await base.BasePostInfoAsync<JsonDataResult>(FullService, "SaveUnitDept", ToJsonStr(unitCodeDto));
                if (jsonDataResult != null)
                {
                    returnjsonDataResult = jsonDataResult;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
            }
            return returnjsonDataResult;
        }

        public async Task<JsonDataResult> DelUnitDept(UnitDeptCodeDTO unitCodeDto)
        {
            // As in SaveUnitDept, a null reply and an exception both end with this freshly created
            // JsonDataResult being returned.
            var returnjsonDataResult = new JsonDataResult();
            try
            {
                var jsonDataResult = await base.BasePostInfoAsync<JsonDataResult>(FullService, "DelUnitDept", ToJsonStr(unitCodeDto));
                if (jsonDataResult != null)
                {
                    returnjsonDataResult = jsonDataResult;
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
