/*
 * Reads, saves and deletes the result entries of a project through the inherited HTTP helpers, all
 * sharing the FullService built once in the constructor. The read filters by projectNumber and
 * returns an empty list when the helper yields null. Save and delete post the serialized DTO. Like
 * the read, they log and rethrow failures, so no method here returns a default result in place of
 * an error.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict
{
    public class ProjectResultsClientServices : InterfaceBase
    {
        public ProjectResultsClientServices(IHttpHelper httpHelper, ILogUtil logUtil)
            : base(httpHelper, logUtil)
        {
            // Example: the class name minus "ClientServices" gives "ProjectResults". FullService
            // on the next line must see the formatted ApiRouted.
            ApiRouted = string.Format(ApiRouted,
                nameof(ProjectResultsClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        /// <summary>
        /// 获取指标的检验结果
        /// </summary>
        public async Task<List<ProjectResultsDTO>> GetProjectResults(string projectNumber)
        {
            var returnProjectResultsDTO = new List<ProjectResultsDTO>();
            try
            {
                var result =
                    await BaseGetInfoAsync<List<ProjectResultsDTO>>(FullService,
                        nameof(this.GetProjectResults),"projectNumber",projectNumber);
                if (result != null)
                {
                    returnProjectResultsDTO = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
            return returnProjectResultsDTO;
        }
        /// <summary>
        /// 保存指标的检验结果
        /// </summary>
        /// <param name="projectResultsDto">指标检验结果</param>
        public async Task<JsonDataResult> SaveProjectResult(ProjectResultsDTO projectResultsDto)
        {
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                var result =
                    await BasePostInfoAsync<JsonDataResult>(FullService,
                        nameof(this.SaveProjectResult), ToJsonStr(projectResultsDto));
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
        /// 删除检验结果
        /// </summary>
        /// <param name="projectResultsDto">指标检验结果</param>
        public async Task<JsonDataResult> DelProjectResult(ProjectResultsDTO projectResultsDto)
        {
            var returnJsonDataResult = new JsonDataResult();
            try
            {
                var result =
                    await BasePostInfoAsync<JsonDataResult>(FullService,
                        nameof(this.DelProjectResult), ToJsonStr(projectResultsDto));
                if (result != null)
                {
                    returnJsonDataResult = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                // The exception is rethrown after logging, so callers see it rather than a default
                // result.
                throw;
            }
            return returnJsonDataResult;
        }
    }
}
