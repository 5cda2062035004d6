/*
 * Reads, saves and deletes an employee's electronic signature through the EmployeeAutograph route,
 * keyed by job number. The read and the delete both go through BaseGetInfoAsync with
 * employeeJobNumber. Only the save posts, sending the DTO as the string produced by ToJsonStr. The
 * read returns the reply unchanged and may yield null, while save and delete fall back to a new
 * JsonDataResult. Every method logs, prints and rethrows on exception.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.Picture;
using System;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Picture
{
    /// <summary>
    /// 员工电子签名客户端接口
    /// </summary>
    public class EmployeeAutographClientServices : InterfaceBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="httpHelper">http帮助</param>
        /// <param name="logUtil">日志</param>
        public EmployeeAutographClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            ApiRouted = string.Format(ApiRouted, nameof(EmployeeAutographClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        /// <summary>
        /// 根据工号获取员工签名
        /// </summary>
        /// <param name="employeeJobNumber">员工工号</param>
        /// <returns></returns>
        public async Task<EmployeeAutographDTO> GetEmployeeAutographDto(string employeeJobNumber)
        {
            try
            {
                // A null reply is returned unchanged, so callers need to handle it.
                return await BaseGetInfoAsync<EmployeeAutographDTO>(FullService, nameof(GetEmployeeAutographDto), "employeeJobNumber", employeeJobNumber);
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
        }

        /// <summary>
        /// 保存员工签名
        /// </summary>
        /// <param name="employeeAutographDto">员工签名</param>
        /// <returns></returns>
        public async Task<JsonDataResult> SaveEmployeeAutographDto(EmployeeAutographDTO employeeAutographDto)
        {
            // This object is returned only when the post yields null, so the method never hands
            // back null on a normal finish.
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                // ToJsonStr turns the DTO into a string before posting, and the name passed is
                // this method's own, via nameof.
                var result = await BasePostInfoAsync<JsonDataResult>(FullService, nameof(SaveEmployeeAutographDto), ToJsonStr(employeeAutographDto));
                if (result != null)
                {
                    returnJsonDataResult = result;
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
        /// 根据工号删除员工签名
        /// </summary>
        /// <param name="employeeJobNumber">员工工号</param>
        /// <returns></returns>
        public async Task<JsonDataResult> DelEmployeeAutographDto(string employeeJobNumber)
        {
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                // Deletion uses the same BaseGetInfoAsync helper as the read and differs only in
                // the method name sent. A null result is again replaced by a new JsonDataResult.
                var result = await BaseGetInfoAsync<JsonDataResult>(FullService, nameof(DelEmployeeAutographDto), "employeeJobNumber", employeeJobNumber);
                if (result != null)
                {
                    returnJsonDataResult = result;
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
