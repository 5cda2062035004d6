/*
 * Manages department code records asynchronously on the route built by GetTJFullServiceName:
 * listing all codes, saving one and deleting one. Each method starts from an empty default result
 * and replaces it with the server's reply when that is not null. On any exception it logs the
 * error, writes it to the console and rethrows it unchanged. A caller therefore gets either a
 * non-null object or the original exception.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict
{
    /// <summary>
    /// 科室代码 信息处理类
    /// </summary>
    public class DepartmentCodeClientServices : InterfaceBase
    {
        public DepartmentCodeClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            ApiRouted = string.Format(ApiRouted, nameof(DepartmentCodeClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }
        /// <summary>
        /// 获取所有科室代码配置
        /// </summary>
        /// <returns></returns>
        public async Task<List<DepartmentCodeDTO>> GetAllDepartmentCode()
        {
            // This list is returned when the server answers with null, so callers receive an empty
            // list rather than null.
            var returnDepartmentCode = new List<DepartmentCodeDTO>();
            try
            {
                var departmentCodeDto = await base.BaseGetInfoByNoParamAsync<List<DepartmentCodeDTO>>(FullService, "GetAllDepartmentCode");
                if (departmentCodeDto != null)
                {
                    returnDepartmentCode = departmentCodeDto;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                // A bare throw keeps the original stack trace after the error has been logged.
                throw;
            }
            return returnDepartmentCode;
        }

        public async Task<JsonDataResult> SaveDeptCode(DepartmentCodeDTO departmentCodeDto)
        {
            // This new JsonDataResult is returned only when the reply deserializes to null; its
            // values are that type's defaults.
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                var jsonDataResult = await base.BasePostInfoAsync<JsonDataResult>(FullService, "SaveDeptCode", ToJsonStr(departmentCodeDto));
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

        public async Task<JsonDataResult> DelDeptCode(DepartmentCodeDTO departmentCodeDto)
        {
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                // Delete sends the whole DepartmentCodeDTO as the JSON body, not just an
                // identifier.
                var jsonDataResult = await base.BasePostInfoAsync<JsonDataResult>(FullService, "DelDeptCode", ToJsonStr(departmentCodeDto));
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
    }
}
