/*
 * Wraps the remote endpoints for group-check units: it lists all units and saves or deletes one
 * unit. The constructor builds FullService, and each method calls the base async helpers with its
 * own name as the action. All three methods catch errors, log them and return an empty default
 * instead of rethrowing, so callers see an empty list or a blank JsonDataResult on failure.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.PE;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit
{
    /// <summary>
    /// 团检单位客户端层
    /// </summary>
    public class UnitClientServices : InterfaceBase
    {
        #region 构造

        /// <summary>
        /// 构造函数
        /// </summary>
        public UnitClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // "UnitClientServices" with "ClientServices" removed leaves "Unit", which fills the
            // ApiRouted pattern before FullService is derived from it.
            ApiRouted = string.Format(ApiRouted, "UnitClientServices".Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        #endregion

        #region 查。单位信息

        /// <summary>
        /// 获取所有单位信息
        /// </summary>
        public async Task<List<UnitCodeDTO>> GetAllUnitCodes()
        {
            List<UnitCodeDTO> returnUnitCodeDto = new List<UnitCodeDTO>();
            try
            {
                // This call takes no query parameters, so only the action name "GetAllUnitCodes"
                // is appended to FullService.
                var result =
                    await BaseGetInfoByNoParamAsync<List<UnitCodeDTO>>(FullService, nameof(GetAllUnitCodes));
                if (result != null)
                {
                    returnUnitCodeDto = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                // No rethrow follows, so a failed call returns the empty list created at the
                // start.
                Console.WriteLine(ex);
            }

            return returnUnitCodeDto;
        }
        

        #endregion

        /// <summary>
        /// 保存单位信息
        /// </summary>
        public async Task<JsonDataResult> SaveUnit(UnitCodeDTO unitCodeDto)
        {
            // This blank result is what the caller receives both when the service answers null and
            // when the call throws.
            JsonDataResult returnjsonDataResult = new JsonDataResult();

            try
            {
                var result =
                    await BasePostInfoAsync<JsonDataResult>(FullService, nameof(SaveUnit),
                        ToJsonStr(unitCodeDto));
                if (result != null)
                {
                    returnjsonDataResult = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
            }

            return returnjsonDataResult;
        }

        /// <summary>
        /// 删除单位信息
        /// </summary>
        public async Task<JsonDataResult> DelUnit(UnitCodeDTO unitCodeDto)
        {
            JsonDataResult returnjsonDataResult = new JsonDataResult();
            try
            {
                // The unit DTO is posted as JSON to the DelUnit action, and the fallback and
                // logging are the same as for SaveUnit.
                var result =
                    await BasePostInfoAsync<JsonDataResult>(FullService, nameof(DelUnit),
                        ToJsonStr(unitCodeDto));
                if (result != null)
                {
                    returnjsonDataResult = result;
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
