/*
 * Client wrapper for the remote MedicalSummary API, covering exam summaries and conclusions. The
 * constructor derives the service address from the class name. Three lookups each take one exam
 * code, send it as a query value and return a list, while three writes post a single summary or a
 * list as JSON. The lookups reject a null or empty code up front, return an empty list when the
 * server replies with null, and log then rethrow failures. The writes return the server's result
 * as is and let exceptions propagate unlogged.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE
{
    /// <summary>
    /// 综检小结
    /// </summary>
    public class MedicalSummaryClientServices : InterfaceBase
    {
        public MedicalSummaryClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // The route value becomes "MedicalSummary".
            ApiRouted = string.Format(ApiRouted, "MedicalSummaryClientServices".Replace("ClientServices", ""));

            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }
        /// <summary>
        /// 获取综检小结
        /// </summary>
        /// <param name="pECode"></param>
        /// <returns></returns>
        public async Task<List<MedicalSummaryDTO>> GetMedicalSummaryListByIdPECode(string pECode)
        {
            // A null or empty exam code throws a plain Exception before any request is sent.
            if (string.IsNullOrEmpty(pECode))
            {
                throw new Exception();
            }
            var returnMedicalSummaryList = new List<MedicalSummaryDTO>();
            try
            {
                // The query key is sent exactly as written: "pECode" here and in the next lookup,
                // but "peCode" for GetAllProjectresultsDto.
                var dto = await BaseGetInfoAsync<List<MedicalSummaryDTO>>(FullService, "GetMedicalSummaryListByIdPECode", "pECode", pECode);
                if (dto != null)
                {
                    returnMedicalSummaryList = dto;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }
            return returnMedicalSummaryList;
        }
        /// <summary>
        /// 获取没有走完科室的综合小结
        /// </summary>
        /// <param name="pECode"></param>
        /// <returns></returns>
        public async Task<List<MedicalSummaryDTO>> GetNotFinishedMedicalSummaryDto(string pECode)
        {
            if (string.IsNullOrEmpty(pECode))
            {
                throw new Exception();
            }
            var returnMedicalSummaryList = new List<MedicalSummaryDTO>();
            try
            {
                // Same request shape as the lookup above, with only the action name differing; the
                // server decides which summaries count as not finished.
                var dto = await BaseGetInfoAsync<List<MedicalSummaryDTO>>(FullService, "GetNotFinishedMedicalSummaryDto", "pECode", pECode);
                if (dto != null)
                {
                    returnMedicalSummaryList = dto;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }
            return returnMedicalSummaryList;
        }
        /// <summary>
        /// 获取综合结论
        /// </summary>
        /// <param name="peCode"></param>
        /// <returns></returns>
        public async Task<List<AllProjectresultsDTO>> GetAllProjectresultsDto(string peCode)
        {
            if (string.IsNullOrEmpty(peCode))
            {
                throw new Exception();
            }
            var returnAllProjectresultsDto = new List<AllProjectresultsDTO>();
            try
            {
                // Returns AllProjectresultsDTO items instead of summaries, under the lowercase
                // "peCode" key.
                var dto = await BaseGetInfoAsync<List<AllProjectresultsDTO>>(FullService, "GetAllProjectresultsDto", "peCode", peCode);
                if (dto != null)
                {
                    returnAllProjectresultsDto = dto;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }
            return returnAllProjectresultsDto;
        }

        /// <summary>
        /// 更新综合小结"结论"是否显示状态
        /// </summary>
        /// <returns></returns>
        public async Task<JsonDataResult> UpdateIsReportShow(MedicalSummaryDTO medicalSummaryDto)
        {
            // Posts the whole summary as JSON, so the caller sends the full object even though
            // only the display state is being updated.
            return await BasePostInfoAsync<JsonDataResult>(FullService, "UpdateIsReportShow", ToJsonStr(medicalSummaryDto));
        }

        public async Task<JsonDataResult> SaveMedicalSummaryDto(MedicalSummaryDTO medicalSummaryDto)
        {
            // Saves one summary; SaveMedicalSummaryDtoList below takes a list instead and posts it
            // the same way.
            return await BasePostInfoAsync<JsonDataResult>(FullService, "SaveMedicalSummaryDto", ToJsonStr(medicalSummaryDto));
        }
        /// <summary>
        /// 保存小结列表
        /// </summary>
        /// <param name="medicalSummaryDtoList"></param>
        /// <returns></returns>
        public async Task<JsonDataResult> SaveMedicalSummaryDtoList(List<MedicalSummaryDTO> medicalSummaryDtoList)
        {
            // The whole list goes out in one request body, and it is not checked for null or empty
            // here.
            return await BasePostInfoAsync<JsonDataResult>(FullService, "SaveMedicalSummaryDtoList", ToJsonStr(medicalSummaryDtoList));
        }
    }
}
