/*
 * Client wrapper for the remote PastHistory API, keyed by archive code rather than exam code. The
 * constructor derives the service address from the class name. Save posts one record as JSON, the
 * lookup fetches the records for an archive, and delete sends a record id as a query value on a
 * GET request. Only the lookup guards its input, swaps a null reply for an empty list, and logs
 * before rethrowing.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.MedicalHistory;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.OccupationalDiseases
{
    public class PastHistoryClientServices : InterfaceBase
    {
        public PastHistoryClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // The route value becomes "PastHistory".
            ApiRouted = string.Format(ApiRouted, "PastHistoryClientServices".Replace("ClientServices", ""));

            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        public async Task<JsonDataResult> SavePastHistoryRecord(PastHistoryRecordDTO pastHistoryRecordDto)
        {
            return await BasePostInfoAsync<JsonDataResult>(FullService, "SavePastHistoryRecord", ToJsonStr(pastHistoryRecordDto));
        }
        /// <summary>
        /// 通过档案号查询
        /// </summary>
        /// <returns></returns>
        public async Task<List<PastHistoryRecordDTO>> GetPastHistoryRecordByArchiveCode(string archiveCode)
        {
            // A null or empty archive code throws a plain Exception before any request.
            if (string.IsNullOrEmpty(archiveCode))
            {
                throw new Exception();
            }
            var returnMedicalRegisterDto = new List<PastHistoryRecordDTO>();
            try
            {
                var dto = await BaseGetInfoAsync<List<PastHistoryRecordDTO>>(FullService, "GetPastHistoryRecordByArchiveCode", "archiveCode", archiveCode);
                if (dto != null)
                {
                    returnMedicalRegisterDto = dto;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
            return returnMedicalRegisterDto;
        }



        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<JsonDataResult> Delete(string id)
        {
            // Delete goes through the GET helper with "id" as the query key; the id is passed as
            // given, without the empty check the lookup uses.
            return await BaseGetInfoAsync<JsonDataResult>(FullService, "Delete", "id", id);
        }
    }
}
