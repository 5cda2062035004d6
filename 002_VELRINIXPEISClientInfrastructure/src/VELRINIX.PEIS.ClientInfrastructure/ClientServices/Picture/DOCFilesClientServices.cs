/*
 * Fetches a single document-file record by id from the DOCFiles route, awaiting BaseGetInfoAsync
 * with the id under the name id. Unlike the list-returning services, the reply is passed back as
 * is, so a caller can receive null.
 */
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.Picture;
using System;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Picture
{
    /// <summary>
    /// 文档文件（检查照片）客户端接口
    /// </summary>
    public class DOCFilesClientServices : InterfaceBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="httpHelper">http帮助</param>
        /// <param name="logUtil">日志</param>
        public DOCFilesClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            ApiRouted = string.Format(ApiRouted, nameof(DOCFilesClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        /// <summary>
        /// 根据编号获取文档文件
        /// </summary>
        /// <param name="id">文档文件编号</param>
        /// <returns></returns>
        public async Task<DOCFilesDTO> GetDOCFilesDto(string id)
        {
            try
            {
                // No default object is substituted here, so callers need a null check before using
                // the DTO.
                return await BaseGetInfoAsync<DOCFilesDTO>(FullService, nameof(GetDOCFilesDto), "id", id);
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
        }
    }
}
