/*
 * Client wrapper for the remote BasicRoom dictionary API, mirroring the department client. The
 * constructor derives the service address from the class name, the list call uses the
 * parameterless GET helper, and save and delete post the whole room DTO as JSON. Each method
 * replaces a null reply with a fresh empty list or a default JsonDataResult, and logs then
 * rethrows any exception. Callers therefore see either a non-null value or the original failure.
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
    public class BasicRoomClientServices : InterfaceBase
    {
        public BasicRoomClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // The route value becomes "BasicRoom".
            ApiRouted = string.Format(ApiRouted, "BasicRoomClientServices".Replace("ClientServices", ""));

            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        public async Task<List<BasicRoomDTO>> GetBasicRoomDtos()
        {
            var returnBasicRoomDtos = new List<BasicRoomDTO>();
            try
            {
                // Without a filter parameter, which rooms are returned is decided by the server.
                var dto = await BaseGetInfoByNoParamAsync<List<BasicRoomDTO>>(FullService, "GetBasicRoomDtos");
                if (dto != null)
                {
                    returnBasicRoomDtos = dto;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }
            return returnBasicRoomDtos;
        }

        /// <summary>
        /// 新增和修改
        /// </summary>
        /// <param name="basicRoomDto"></param>
        /// <returns></returns>
        public async Task<JsonDataResult> SaveBasicRoom(BasicRoomDTO basicRoomDto)
        {
            // Starts as a default result so a null server reply still yields an object.
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                var dto = await BasePostInfoAsync<JsonDataResult>(FullService, "SaveBasicRoom", ToJsonStr(basicRoomDto));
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

        public async Task<JsonDataResult> DelBasicRoom(BasicRoomDTO basicRoomDto)
        {
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                // Delete posts the whole room DTO under the "DelBasicRoom" action rather than
                // sending only an id.
                var dto = await BasePostInfoAsync<JsonDataResult>(FullService, "DelBasicRoom", ToJsonStr(basicRoomDto));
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
