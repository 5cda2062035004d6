/*
 * Client for remote employee records, covering listing all, fetching one, saving and deleting. The
 * list and save methods fall back to an empty list or a new JsonDataResult when the helper returns
 * null. Both log to LogUtil and the console before rethrowing any exception. The single-record
 * fetch and the delete pass straight through to the base helpers with no handling of their own.
 * FullService is built from SystemUrl.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.HR
{
    /// <summary>
    /// 类名称：Employee
    /// 类描述：员工表
    /// 创建时间：2021/11/17 10:43:16
    /// </summary>
    public class EmployeeClientServices : InterfaceBase
    {
        #region 构造方程
        /// <summary>
        /// 用于初始化调用webApi
        /// </summary>
        /// <param name="httpHelper">http帮助</param>
        /// <param name="logUtil">日志</param>
        public EmployeeClientServices(IHttpHelper httpHelper, ILogUtil logUtil): base(httpHelper, logUtil)
        {
            ApiRouted = string.Format(ApiRouted, nameof(EmployeeClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }
        #endregion

        #region 调用web 接口Employee
        /// <summary>
        // 获取 Employee 列表
        /// </summary>
        public async Task<List<HREmployeeDTO>> GetEmployee()
        {
            // Returned as-is if the remote call yields null, so callers get an empty list rather
            // than null.
            var returnEmployees = new List<HREmployeeDTO>();
            try
            {
                var employeeDtos1 = await base.BaseGetInfoByNoParamAsync<List<HREmployeeDTO>>(FullService, nameof(GetEmployee));
                if (employeeDtos1 != null)
                {
                    returnEmployees = employeeDtos1;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }

            return returnEmployees;
        }

        /// <summary>
        // 保存 Employee 数据
        /// </summary>
        public async Task<JsonDataResult> SaveEmployeeDto(HREmployeeDTO employeeDto)
        {
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                // The DTO is serialized with ToJsonStr and posted through BasePostInfoAsync under
                // the action "SaveEmployeeDto".
                var employeeDtos1 = await base.BasePostInfoAsync<JsonDataResult>(FullService, nameof(SaveEmployeeDto), ToJsonStr(employeeDto));
                if (employeeDtos1 != null)
                {
                    returnJsonDataResult = employeeDtos1;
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
        /// 根据工号，获取单条数据
        /// </summary>
        public async Task<HREmployeeDTO> GetEmployeeDto(string userId)
        {
            // The value travels as the "userId" query parameter. A null response is passed back as
            // null here, unlike GetEmployee.
            return await base.BaseGetInfoAsync<HREmployeeDTO>(FullService, nameof(GetEmployeeDto), "userId", userId);
        }

        /// <summary>
        /// 根据工号删除
        /// </summary>
        public async Task<JsonDataResult> DelEmployeeDto(string employeeJobNumber)
        {
            // Deletion goes through the GET helper, sending the job number as the
            // employeeJobNumber query parameter. Any exception propagates without being logged
            // here.
            return await base.BaseGetInfoAsync<JsonDataResult>(FullService, nameof(DelEmployeeDto), "employeeJobNumber", employeeJobNumber);
        }
        #endregion

    }
}
