/*
 * Handles fee group composition rows: fetch every row of a group number, save a batch and delete
 * one row. The fetch logs and rethrows errors. Save and delete log errors and then return an empty
 * JsonDataResult instead of throwing, so to callers a failed request looks the same as a null
 * reply.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit
{
    /// <summary>
    /// 检查费用组合关系客户端服务实现类
    /// </summary>
    public class UnitGroupDetailsClientServices : InterfaceBase
    {
        public UnitGroupDetailsClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // The route placeholder gets "UnitGroupDetails" before FullService is built from it.
            ApiRouted = string.Format(ApiRouted, nameof(UnitGroupDetailsClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);// 拼接完整地址，包含"接口类"完整命名空间名称
        }

        /// <summary>
        /// 调用webAPI去获取检查费用组合关系列表
        /// </summary>
        public async Task<List<UnitGroupDetailsDTO>> GetAllUnitGroupDetails(string groupNumber)
        {
            List<UnitGroupDetailsDTO> returnUnitCodeDto = new List<UnitGroupDetailsDTO>();
            try
            {
                // groupNumber is sent as a named parameter, and a null reply gives the empty list.
                List<UnitGroupDetailsDTO> t = await BaseGetInfoAsync<List<UnitGroupDetailsDTO>>(FullService, nameof(GetAllUnitGroupDetails), "groupNumber", groupNumber);
                if (t != null)
                    returnUnitCodeDto = t;
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
            return returnUnitCodeDto;
        }

        /// <summary>
        /// 批量保存检查费用组合关系
        /// </summary>
        public async Task<JsonDataResult> SaveUnitGroupDetails(List<UnitGroupDetailsDTO> unitGroupDetails)
        {
            JsonDataResult returnjsonDataResult = new JsonDataResult();
            try
            {
                // The whole list is serialized into a single post body.
                JsonDataResult t = await BasePostInfoAsync<JsonDataResult>(FullService, nameof(SaveUnitGroupDetails), ToJsonStr(unitGroupDetails));
                if (t != null)
                    returnjsonDataResult = t;
            }
            catch (Exception ex)
            {
                // There is no rethrow here: the exception ends at this point and the empty result
                // created above is returned.
                LogUtil.Error(ex);
                Console.WriteLine(ex);
            }
            return returnjsonDataResult;
        }

       public async Task<JsonDataResult> DelUnitGroupDetail(UnitGroupDetailsDTO unitGroupDetails)
        {
            JsonDataResult returnjsonDataResult = new JsonDataResult();
            try
            {
                // Posts only the one row to delete, as JSON.
                JsonDataResult t = await BasePostInfoAsync<JsonDataResult>(FullService, nameof(DelUnitGroupDetail), ToJsonStr(unitGroupDetails));
                if (t != null)
                    returnjsonDataResult = t;
            }
            catch (Exception ex)
            {
                // As in the save, the error is swallowed after logging and the fresh empty result
                // is returned.
                LogUtil.Error(ex);
                Console.WriteLine(ex);
            }
            return returnjsonDataResult;
        }
    }
}
