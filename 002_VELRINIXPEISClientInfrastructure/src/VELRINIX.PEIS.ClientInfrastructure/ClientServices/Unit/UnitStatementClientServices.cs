/*
 * Handles examination report content keyed by a unit record code: save the content, fetch it, and
 * trigger its upload. Save posts the DTO as JSON, while fetch and upload send the code as a named
 * get parameter. Each method logs any exception and then rethrows it.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using System;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit
{
    /// <summary>
    /// 体检报告内容实现类
    /// </summary>
    public class UnitStatementClientServices : InterfaceBase
    {
        public UnitStatementClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // The route placeholder gets "UnitStatement"; FullService on the next line depends on
            // it.
            ApiRouted = string.Format(ApiRouted, nameof(UnitStatementClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        /// <summary>
        /// 调用webAPI去保存体检报告内容
        /// </summary>
        public async Task<JsonDataResult> SaveUnitStatement(UnitStatementDTO unitStatementDto)
        {
            try
            {
                // The reply is returned as is, without a null replacement.
                return await BasePostInfoAsync<JsonDataResult>(FullService, nameof(SaveUnitStatement), ToJsonStr(unitStatementDto));
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
        }

        /// <summary>
        /// 调用webAPI去获取体检报告内容
        /// </summary>
        public async Task<UnitStatementDTO> GetUnitStatement(string unitRecordCode)
        {
            UnitStatementDTO returnUnitStatementDto = new UnitStatementDTO();
            try
            {
                // A null reply leaves a new UnitStatementDTO with default fields, so callers never
                // receive null.
                UnitStatementDTO t = await BaseGetInfoAsync<UnitStatementDTO>(FullService, nameof(GetUnitStatement), "unitRecordCode", unitRecordCode);
                if (t != null)
                    returnUnitStatementDto = t;
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
            return returnUnitStatementDto;
        }


        /// <summary>
        /// 调用webAPI去上传体检报告内容
        /// </summary>
        public async Task<int> UnitStatementUpload(string unitRecordCode)
        {
            // An int cannot be null, so no null check follows; 0 is only the starting value and is
            // overwritten by whatever the service returns.
            int returnint = 0;
            try
            {
                int t = await BaseGetInfoAsync<int>(FullService, nameof(UnitStatementUpload), "unitRecordCode", unitRecordCode);
                returnint = t;
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown, so a failed upload never returns the
                // starting 0.
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
            return returnint;
        }
    }
}
