/*
 * Client wrapper for the remote BasicDept dictionary API, covering listing, saving and deleting
 * department entries. The constructor derives the service address from the class name. The list
 * call uses the parameterless GET helper, while save and delete both post the whole DTO as JSON.
 * Each method falls back to a fresh empty object when the server replies with null, and logs then
 * rethrows on failure, so null is never returned on the success path.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE.Dict
{
    public class BasicDeptClientServices : InterfaceBase
    {
        public BasicDeptClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // The route value becomes "BasicDept".
            ApiRouted = string.Format(ApiRouted, "BasicDeptClientServices".Replace("ClientServices", ""));

            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        public async Task<List<BasicDeptDTO>> GetBasicDeptDtos()
        {
            var returnBasicDeptDtos = new List<BasicDeptDTO>();
            try
            {
                // No query value is sent, so the server decides which entries come back.
                var dto = await BaseGetInfoByNoParamAsync<List<BasicDeptDTO>>(FullService, "GetBasicDeptDtos");
                if (dto != null)
                {
                    returnBasicDeptDtos = dto;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }
            return returnBasicDeptDtos;
        }
        /// <summary>
        /// 新增和修改
        /// </summary>
        /// <param name="basicDeptDto"></param>
        /// <returns></returns>
        public async Task<JsonDataResult> SaveBasicDeptDto(BasicDeptDTO basicDeptDto)
        {
            // A default JsonDataResult stands in when the server replies with null, so callers can
            // read it without a null check.
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                var dto = await BasePostInfoAsync<JsonDataResult>(FullService, "SaveBasicDeptDto", ToJsonStr(basicDeptDto));
                if (dto != null)
                {
                    returnJsonDataResult = dto;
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

        public async Task<JsonDataResult> DelBasicDeptDto(BasicDeptDTO basicDeptDto)
        {
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                // Delete sends the full DTO rather than an id, so the caller passes the same
                // object shape as for save.
                var dto = await BasePostInfoAsync<JsonDataResult>(FullService, "DelBasicDeptDto", ToJsonStr(basicDeptDto));
                if (dto != null)
                {
                    returnJsonDataResult = dto;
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
