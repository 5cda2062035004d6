/*
 * Client for the remote HISContrast records: it lists them, fetches one by item code, and saves or
 * deletes one by posting the serialized DTO. Each method starts from a default value, which is an
 * empty list, a new DTO or a new JsonDataResult. It replaces that default only when the helper
 * returns non-null, so these methods never hand back null. Any exception is written to LogUtil and
 * to the console and then rethrown unchanged, so failures still reach the caller. FullService is
 * built from SystemUrl.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS
{
    /// <summary>
    /// 类名称：HISContrast
    /// 类描述：His和PIES项目对照表
    /// 创建时间：2021/11/16 14:14:51
    /// </summary>
    public class HISContrastClientServices : InterfaceBase
    {
        #region 构造方程
        /// <summary>
        /// 用于初始化调用webApi
        /// </summary>
        /// <param name="httpHelper">http帮助</param>
        /// <param name="logUtil">日志</param>
        public HISContrastClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            ApiRouted = string.Format(ApiRouted, nameof(HISContrastClientServices).Replace("ClientServices", ""));
            // SystemUrl is the base here, so these calls go to a different root than the clients
            // built on BusinessApi or PEInterface.
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }
        #endregion

        #region 调用web 接口HISContrast
        /// <summary>
        // 获取 HISContrast 列表
        /// </summary>
        public async Task<List<HISContrastDTO>> GetHISContrasts()
        {
            // Fallback result: if the helper returns null, the caller gets this empty list
            // instead.
            var returnHISContrasts = new List<HISContrastDTO>();
            try
            {
                var hisContrastDtos1 = await base.BaseGetInfoByNoParamAsync<List<HISContrastDTO>>(FullService, nameof(GetHISContrasts));
                if (hisContrastDtos1 != null)
                {
                    returnHISContrasts = hisContrastDtos1;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                // A bare throw keeps the original stack trace after logging, so the default list
                // above is returned only when no exception occurs.
                throw;
            }

            return returnHISContrasts;
        }


        /// <summary>
        // 获取 HISContrast 单条记录
        /// </summary>
        public async Task<HISContrastDTO> GetHISContrast(string itemCode)
        {
            // An empty DTO stands in for a missing record. A caller therefore cannot tell "not
            // found" from a record with default fields by checking for null.
            var returnHISContrasts = new HISContrastDTO();
            try
            {
                var hisContrastDtos1 = await base.BaseGetInfoAsync<HISContrastDTO>(FullService, nameof(GetHISContrast), "itemCode", itemCode);
                if (hisContrastDtos1 != null)
                {
                    returnHISContrasts = hisContrastDtos1;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }

            return returnHISContrasts;
        }

        /// <summary>
        // 保存 HISContrast 数据
        /// </summary>
        public async Task<JsonDataResult> SaveHISContrast(HISContrastDTO hISContrastDto)
        {
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                // Save and delete both post the whole DTO through BasePostInfoAsync rather than
                // the Json variant, and only the action name tells the two operations apart.
                var hisContrastDtos1 = await base.BasePostInfoAsync<JsonDataResult>(FullService, nameof(SaveHISContrast), ToJsonStr(hISContrastDto));
                if (hisContrastDtos1 != null)
                {
                    returnJsonDataResult = hisContrastDtos1;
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
        // 删除 HISContrast 数据
        /// </summary>
        public async Task<JsonDataResult> DelHISContrast(HISContrastDTO hISContrastDto)
        {
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                var hisContrastDtos1 = await base.BasePostInfoAsync<JsonDataResult>(FullService, nameof(DelHISContrast), ToJsonStr(hISContrastDto));
                if (hisContrastDtos1 != null)
                {
                    returnJsonDataResult = hisContrastDtos1;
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

        #endregion
    }
}
