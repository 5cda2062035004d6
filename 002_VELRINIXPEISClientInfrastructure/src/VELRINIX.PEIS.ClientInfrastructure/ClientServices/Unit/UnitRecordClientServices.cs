/*
 * Works with examination units found by work unit name: fetch one match, fetch all matches, and
 * save a unit. A null reply is replaced by a fresh DTO, list or JsonDataResult. Only the single
 * fetch rethrows after logging. The list fetch and the save log the error and return those empty
 * defaults instead, so callers get no exception from them.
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
    /// 体检单位客户端服务实现类
    /// </summary>
    public class UnitRecordClientServices : InterfaceBase
    {
        public UnitRecordClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            ApiRouted = string.Format(ApiRouted, nameof(UnitRecordClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);// 拼接完整地址，包含"接口类"完整命名空间名称
        }

        /// <summary>
        /// 调用webAPI去获取体检单位
        /// </summary>
        public async Task<UnitRecordDTO> GetUnitRecordCode(string workUnit)
        {
            UnitRecordDTO returnUnitRecordDto = new UnitRecordDTO();
            try
            {
                // A null reply yields a new UnitRecordDTO with default fields rather than null, so
                // callers cannot test for null to find a missing unit.
                UnitRecordDTO t = await BaseGetInfoAsync<UnitRecordDTO>(FullService, nameof(GetUnitRecordCode), "workUnit", workUnit);
                if (t != null)
                    returnUnitRecordDto = t;
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
            return returnUnitRecordDto;
        }

        public async Task<List<UnitRecordDTO>> GetUnitRecordCodes(string workUnit)
        {
            List<UnitRecordDTO> returnUnitRecordDto = new List<UnitRecordDTO>();
            try
            {
                // Uses the same workUnit parameter as GetUnitRecordCode but calls the plural
                // action and returns a list.
                List<UnitRecordDTO> t = await BaseGetInfoAsync<List<UnitRecordDTO>>(FullService, nameof(GetUnitRecordCodes), "workUnit", workUnit);
                if (t != null)
                    returnUnitRecordDto = t;
            }
            catch (Exception ex)
            {
                // Not rethrown: on failure the empty list is returned.
                LogUtil.Error(ex);
                Console.WriteLine(ex);
            }
            return returnUnitRecordDto;
        }

        /// <summary>
        /// 调用webAPI去保存体检单位
        /// </summary>
        public async Task<JsonDataResult> SaveUnitRecordCode(UnitRecordDTO unitRecordDto)
        {
            JsonDataResult returnjsonDataResult = new JsonDataResult();
            try
            {
                JsonDataResult t = await BasePostInfoAsync<JsonDataResult>(FullService, nameof(SaveUnitRecordCode), ToJsonStr(unitRecordDto));
                if (t != null)
                    returnjsonDataResult = t;
            }
            catch (Exception ex)
            {
                // Not rethrown: on failure an empty JsonDataResult is returned.
                LogUtil.Error(ex);
                Console.WriteLine(ex);
            }
            return returnjsonDataResult;
        }
    }
}
