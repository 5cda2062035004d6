/*
 * Looks up the links between document files and exam items for one exam number by calling the
 * DOCFilesRela route with peCode. A null reply becomes an empty list, so callers can iterate
 * without a null check. Any exception is logged, printed and rethrown.
 */
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.Picture;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Picture
{
    /// <summary>
    /// 文档文件与体检项目对应关系客户端接口
    /// </summary>
    public class DOCFilesRelaClientServices : InterfaceBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="httpHelper">http帮助</param>
        /// <param name="logUtil">日志</param>
        public DOCFilesRelaClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            ApiRouted = string.Format(ApiRouted, nameof(DOCFilesRelaClientServices).Replace("ClientServices", ""));
            // FullService depends on the formatted ApiRouted, so these two assignments must stay
            // in this order.
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        /// <summary>
        /// 根据体检编号获取文档文件对应关系
        /// </summary>
        /// <param name="peCode">体检编号</param>
        /// <returns></returns>
        public async Task<List<DOCFilesRelaDTO>> GetDOCFilesRelaDtos(string peCode)
        {
            // This empty list is the fallback kept when the call returns null. It is never
            // returned after an exception, because the catch rethrows.
            var returnDOCFilesRelaDtos = new List<DOCFilesRelaDTO>();
            try
            {
                var result = await BaseGetInfoAsync<List<DOCFilesRelaDTO>>(FullService, nameof(GetDOCFilesRelaDtos), "peCode", peCode);
                if (result != null)
                {
                    returnDOCFilesRelaDtos = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }

            return returnDOCFilesRelaDtos;
        }
    }
}
