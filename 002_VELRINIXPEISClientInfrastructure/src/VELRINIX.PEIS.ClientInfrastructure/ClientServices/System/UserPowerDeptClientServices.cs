/*
 * Manages which departments each employee may administer through the UserPowerDept service. Reads
 * come in three forms: all records with no parameter, the records for one employee job number, and
 * the records for one department code. Writes are a delete keyed by job number and a save that
 * posts a whole list. All methods share the FullService address built once in the constructor.
 * Each starts from an empty default, substitutes any non-null response and rethrows exceptions
 * after logging them.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem;
using VELRINIX.PEIS.DTO.BookingSystem.PE.System;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.System
{
    /// <summary>
    /// 科室管理权限对应数据统计类
    /// </summary>
    public class UserPowerDeptClientServices : VELRINIX.Infrastructure.Common.Http.InterfaceBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public UserPowerDeptClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(
            httpHelper, logUtil)
        {
            // Gives the route name "UserPowerDept"; FullService is derived from ApiRouted, so this
            // line has to come first.
            ApiRouted = string.Format(ApiRouted, "UserPowerDeptClientServices".Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        /// <summary>
        /// 获取科室管理权限对应所有员工统计数据
        /// </summary>
        /// <returns></returns>
        public async Task<List<UserPowerDeptDTO>> GetUserPowerDepts()
        {
            var returnUserPowerDeptDtos = new List<UserPowerDeptDTO>();
            try
            {
                // The no-parameter GET helper is used because this action asks for every record,
                // with no filter.
                var result = await
                    BaseGetInfoByNoParamAsync<List<UserPowerDeptDTO>>(
                        FullService, "GetUserPowerDepts");
                if (result != null)
                {
                    returnUserPowerDeptDtos = result;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }

            return returnUserPowerDeptDtos;
        }

        /// <summary>
        /// 获取科室管理权限对应统计数据
        /// </summary>
        /// <param name="employeeJobNumber"></param>
        /// <returns></returns>
        public async Task<List<UserPowerDeptDTO>> GetUserPowerDept(string employeeJobNumber)
        {
            var returnUserPowerDeptDtos = new List<UserPowerDeptDTO>();
            try
            {
                // The job number is sent as the single named parameter employeeJobNumber, and the
                // response is read as a list of records.
                var result = await BaseGetInfoAsync<List<UserPowerDeptDTO>>(FullService, "GetUserPowerDept",
                    "employeeJobNumber", employeeJobNumber);
                if (result != null)
                {
                    returnUserPowerDeptDtos = result;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }

            return returnUserPowerDeptDtos;
        }

        /// <summary>
        /// 删除对应员工的科室管理权限
        /// </summary>
        /// <param name="employeeJobNumber"></param>
        /// <returns></returns>
        public async Task<JsonDataResult> DelUserPowerDept(string employeeJobNumber)
        {
            // If the delete response is null, the caller receives a fresh JsonDataResult with
            // default values, not null.
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                // Deletion goes through the GET helper with the job number as its parameter, not
                // through a POST with a body, so the request is keyed by employee rather than by
                // individual record.
                var result = await BaseGetInfoAsync<JsonDataResult>(FullService, "DelUserPowerDept",
                    "employeeJobNumber", employeeJobNumber);
                if (result != null)
                {
                    returnJsonDataResult = result;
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

        /// <summary>
        /// 保存用户管理科室信息
        /// </summary>
        /// <param name="userPowerDeptDto"></param>
        /// <returns></returns>
        public async Task<JsonDataResult> SaveUserPowerDept(List<UserPowerDeptDTO> userPowerDeptDto)
        {
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                // The whole list is serialized as one JSON array and posted in a single request,
                // so all entries are sent together.
                var result = await BasePostInfoAsync<JsonDataResult>(FullService, "SaveUserPowerDept", ToJsonStr(userPowerDeptDto));
                if (result != null)
                {
                    returnJsonDataResult = result;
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

        /// <summary>
        /// 根据科室编码获取科室管理权限对应所有员工数据
        /// </summary>
        /// <param name="deptCode"></param>
        /// <returns></returns>
        public async Task<List<UserPowerDeptDTO>> GetUserPowerDeptsByDeptCode(string deptCode)
        {
            var returnUserPowerDeptDtos = new List<UserPowerDeptDTO>();
            try
            {
                // Looks up by department instead of by employee, passing the code as the deptCode
                // parameter.
                var result = await BaseGetInfoAsync<List<UserPowerDeptDTO>>(FullService, "GetUserPowerDeptsByDeptCode", "deptCode", deptCode);
                if (result != null)
                {
                    returnUserPowerDeptDtos = result;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }

            return returnUserPowerDeptDtos;
        }
    }
}
