/*
 * Client wrapper for one server controller, whose route segment is this class name with the
 * ClientServices suffix removed. The constructor fixes FullService once. Both methods then send a
 * batch number to it under the parameter name unitRecordNo: the synchronous one returns per-person
 * charge rows, and the async one returns project totals as WorkloadStatisticsDTO. Each replaces a
 * null reply with an empty list and logs, prints and rethrows any exception.
 */
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.PE.PhysicalExaminationInquiry;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Statistics;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.PhysicalExaminationInquiry
{
    /// <summary>
    /// 体检查询（团体批次收费）客户端接口
    /// </summary>
    public class PhysicalExaminationInquiryClientServices : InterfaceBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="httpHelper">http帮助</param>
        /// <param name="logUtil">日志</param>
        public PhysicalExaminationInquiryClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // The inserted name here is PhysicalExaminationInquiry, and ApiRouted must be
            // formatted before FullService is built from it on the next line.
            ApiRouted = string.Format(ApiRouted, nameof(PhysicalExaminationInquiryClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        /// <summary>
        /// 获取批次下人员的收费信息
        /// </summary>
        /// <param name="unitRecordNo">批次号</param>
        /// <returns></returns>
        public List<PhysicalExaminationInquiryDTO> GetPhysicalExaminationInquiry(string unitRecordNo)
        {
            var returnPhysicalExaminationInquiryDtos = new List<PhysicalExaminationInquiryDTO>();
            try
            {
                // The method-name argument comes from nameof, so renaming this method changes the
                // value handed to BaseGetInfo along with FullService.
                var result = BaseGetInfo<List<PhysicalExaminationInquiryDTO>>(FullService, nameof(GetPhysicalExaminationInquiry), "unitRecordNo", unitRecordNo);
                if (result != null)
                {
                    returnPhysicalExaminationInquiryDtos = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                // A bare throw keeps the original stack trace, so the caller still sees the
                // failure after it has been logged.
                throw;
            }

            return returnPhysicalExaminationInquiryDtos;
        }

        /// <summary>
        /// 获取批次下的项目汇总信息
        /// </summary>
        /// <param name="unitRecordNo">批次号</param>
        /// <returns></returns>
        public async Task<List<WorkloadStatisticsDTO>> GetPhysicalExaminationInquiryGather(string unitRecordNo)
        {
            var returnWorkloadStatisticsDtos = new List<WorkloadStatisticsDTO>();
            try
            {
                var result = await BaseGetInfoAsync<List<WorkloadStatisticsDTO>>(FullService, nameof(GetPhysicalExaminationInquiryGather), "unitRecordNo", unitRecordNo);
                if (result != null)
                {
                    returnWorkloadStatisticsDtos = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }

            return returnWorkloadStatisticsDtos;
        }
    }
}
