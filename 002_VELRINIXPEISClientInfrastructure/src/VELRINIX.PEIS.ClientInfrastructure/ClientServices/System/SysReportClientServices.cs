/*
 * Fetches the report list from a service route built from this class name, using the same
 * constructor pattern as the other InterfaceBase clients.
 */
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.PE.System;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.System
{
    public class SysReportClientServices : InterfaceBase
    {
        public SysReportClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            ApiRouted = string.Format(ApiRouted, "SysReportClientServices".Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted); 
        }


        /// <summary>
        /// 获取所有报表
        /// </summary>
        /// <returns></returns>
        public async Task<List<SysReportDTO>> GetSysReportList()
        {
            // Starts as an empty list so a null response yields an empty list rather than null;
            // whenever the method returns, the list is non-null.
            List<SysReportDTO> returnSysReportDtos = new List<SysReportDTO>();
            try
            {
                var sysReportDtos = await BaseGetInfoByNoParamAsync<List<SysReportDTO>>(FullService, "GetSysReportList");
                if (sysReportDtos != null)
                {
                    returnSysReportDtos = sysReportDtos;
                }
            }
            catch (Exception exception)
            {
                // Failures are logged, echoed to the console and rethrown unchanged, so callers
                // still see the original exception.
                LogUtil.Error(exception);
                Console.WriteLine(exception);
                throw;
            }

            return returnSysReportDtos;
        }

    }
}
