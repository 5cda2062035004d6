/*
 * Reads and saves an examinee's portrait on the HeadPortrait route. GetPictureDto sends the exam
 * number as peCode and returns the reply unchanged, null included. SaveHeadPortrait posts the DTO
 * as the string from ToJsonStr and returns a new JsonDataResult when the reply is null. Both
 * methods log, print and rethrow any exception.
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
    /// 体检人员头像客户端接口
    /// </summary>
    public class HeadPortraitClientServices : InterfaceBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="httpHelper">http帮助</param>
        /// <param name="logUtil">日志</param>
        public HeadPortraitClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            ApiRouted = string.Format(ApiRouted, nameof(HeadPortraitClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        /// <summary>
        /// 根据体检编号获取头像
        /// </summary>
        /// <param name="peCode">体检编号</param>
        /// <returns></returns>
        public async Task<HeadPortraitDTO> GetPictureDto(string peCode)
        {
            try
            {
                // A missing portrait reaches the caller as whatever the base call returns, which
                // can be null.
                return await BaseGetInfoAsync<HeadPortraitDTO>(FullService, nameof(GetPictureDto), "peCode", peCode);
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
        }

        /// <summary>
        /// 保存头像
        /// </summary>
        /// <param name="headPortraitDto">头像</param>
        /// <returns></returns>
        public async Task<JsonDataResult> SaveHeadPortrait(HeadPortraitDTO headPortraitDto)
        {
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                // Serialization happens inside the try, so an exception thrown by ToJsonStr is
                // also caught, logged and rethrown here.
                var result = await BasePostInfoAsync<JsonDataResult>(FullService, nameof(SaveHeadPortrait), ToJsonStr(headPortraitDto));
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
