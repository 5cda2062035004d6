/*
 * Reads and maintains PEItemGroupRelaDTO relation records on the route built by
 * GetTJFullServiceName. The two lookups, one by project number and one for every record, are
 * synchronous GETs. Saving a list and deleting by project code are asynchronous POSTs with JSON
 * bodies. Every method substitutes an empty default when the reply is null, and logs, prints and
 * rethrows any exception. Callers therefore see either a non-null result or the original error.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict
{
    /// <summary>
    /// 收费组合关联 项目
    /// </summary>
    public class PEItemGroupRelaClientServices : InterfaceBase
    {
        public PEItemGroupRelaClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            ApiRouted = string.Format(ApiRouted, nameof(PEItemGroupRelaClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }
        /// <summary>
        /// 获取该项目下的收费组合关联信息
        /// </summary>
        /// <returns></returns>
        public List<PEItemGroupRelaDTO> GetCombinationDetails(string projectNumber)
        {
            // If the server returns null for this project number, the caller gets this empty list
            // rather than null.
            var combinationDetailedDto = new List<PEItemGroupRelaDTO>();
            try
            {
                // The project number is sent as the "projectNumber" query parameter.
                var result = BaseGetInfo<List<PEItemGroupRelaDTO>>(FullService, "GetCombinationDetails", "projectNumber", projectNumber);
                if (result != null)
                {
                    combinationDetailedDto = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
            return combinationDetailedDto;
        }

        /// <summary>
        /// Same fallback and error handling as GetCombinationDetails, but with a parameterless GET
        /// that returns every relation record.
        /// </summary>
        public List<PEItemGroupRelaDTO> GetAllCombinationDetails()
        {
            var combinationDetailedDto = new List<PEItemGroupRelaDTO>();
            try
            {
                var result = BaseGetInfoByNoParam<List<PEItemGroupRelaDTO>>(FullService, "GetAllCombinationDetails");
                if (result != null)
                {
                    combinationDetailedDto = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
            return combinationDetailedDto;
        }

        public async Task<JsonDataResult> SaveCombinationDetails(List<PEItemGroupRelaDTO> combinationDetailedDto)
        {
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                // The whole list is serialized into one JSON body and sent in a single request.
                var jsonDataResult = await base.BasePostInfoAsync<JsonDataResult>(FullService, "SaveCombinationDetails", ToJsonStr(combinationDetailedDto));
                if (jsonDataResult != null)
                {
                    returnJsonDataResult = jsonDataResult;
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
        /// Deletion is keyed by a PEItemCodeDTO rather than by relation records.
        /// </summary>
        public async Task<JsonDataResult> DelCombinationDetails(PEItemCodeDTO projectCodeDto)
        {
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                var jsonDataResult = await base.BasePostInfoAsync<JsonDataResult>(FullService, "DelCombinationDetails", ToJsonStr(projectCodeDto));
                if (jsonDataResult != null)
                {
                    returnJsonDataResult = jsonDataResult;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                // Because the error is rethrown after logging, a failed delete never yields the
                // default JsonDataResult; that default is returned only when the reply is null.
                throw;
            }
            return returnJsonDataResult;
        }
    }
}
