/*
 * Fetches room lists from the Room route. It returns either every room, through a parameterless
 * GET, or one department's rooms, passing the id as the "deptId" query parameter. Both deserialize
 * into List<RoomDTO>.
 */
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO;
using System.Collections.Generic;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.BasicSettings
{
    public class RoomClientServices : InterfaceBase
    {
        public RoomClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // "Room" replaces the route placeholder, and FullService must be built afterwards from
            // the formatted value.
            ApiRouted = string.Format(ApiRouted, nameof(RoomClientServices).Replace("ClientServices", ""));
            FullService = GetFullServiceName(SystemUrl, ApiRouted);
        }

        /// <summary>
        /// 获取所有房间
        /// </summary>
        /// <returns></returns>
        public List<RoomDTO> GetAllRooms()
        {
            return BaseGetInfoByNoParam<List<RoomDTO>>(FullService, "GetAllRooms");
        }

        /// <summary>
        /// 根据科室编号获取房间
        /// </summary>
        /// <param name="deptId"></param>
        /// <returns></returns>
        public List<RoomDTO> GetRoomsByDeptId(string deptId)
        {
            return BaseGetInfo<List<RoomDTO>>(FullService, "GetRoomsByDeptId", "deptId", deptId);
        }
    }
}
