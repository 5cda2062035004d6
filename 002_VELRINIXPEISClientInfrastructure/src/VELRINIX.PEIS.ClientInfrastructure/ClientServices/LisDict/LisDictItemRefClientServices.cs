/*
 * Fetches the LisDictItemRef list for one lis code from the remote service built on SystemUrl. The
 * single method rejects an empty code up front and falls back to an empty list when the helper
 * returns null. It logs and then rethrows any failure of the call.
 */
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.LisDict;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.LisDict
{
    /// <summary>
    /// 类名称：LisDictItemRef
    /// 类描述：根据liscode 获取LisDictItemRefList
    /// 创建时间：2021/11/16 14:14:47
    /// </summary>
    public class LisDictItemRefClientServices : InterfaceBase
    {
        #region 构造方程
        /// <summary>
        /// 用于初始化调用webApi
        /// </summary>
        /// <param name="httpHelper">http帮助</param>
        /// <param name="logUtil">日志</param>
        public LisDictItemRefClientServices(IHttpHelper httpHelper, ILogUtil logUtil): base(httpHelper, logUtil)
        {
            ApiRouted = string.Format(ApiRouted, nameof(LisDictItemRefClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }
        #endregion

        #region 调用web 接口LisDictItemRef
        /// <summary>
        /// 获取 LisDictItemRef 列表
        /// </summary>
        public async Task<List<LisDictItemRefDTO>> GetLisDictItemRefDtos(string lisCode)
        {
            // A null or empty lisCode throws a plain Exception with no message before any request
            // is made. Because this is outside the try block, it is neither logged nor written to
            // the console.
            if (String.IsNullOrEmpty(lisCode)) throw new Exception();
            var returnLisDictItemRefDtos = new List<LisDictItemRefDTO>();
            try
            {
                // The code travels as the "lisCode" query parameter, and the action name
                // "GetLisDictItemRefDtos" comes from nameof.
                var lisDictItemRefDtos1 = await base.BaseGetInfoAsync<List<LisDictItemRefDTO>>(FullService, nameof(GetLisDictItemRefDtos), "lisCode", lisCode);
                if (lisDictItemRefDtos1 != null)
                {
                    returnLisDictItemRefDtos = lisDictItemRefDtos1;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                // The exception is rethrown after logging so the caller still sees the failure.
                // The empty-list fallback covers only a null result, not errors.
                throw;
            }

            return returnLisDictItemRefDtos;
        }

        #endregion

    }
}
