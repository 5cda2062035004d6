/*
 * Client wrapper for the remote PersonalHistoryRecord API. The save is asynchronous and posts a
 * list of records as JSON. The lookup is synchronous: it builds the request URL itself, calls the
 * HTTP helper directly, and turns the reply text into a string-to-string dictionary.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.MedicalHistory;
using System;
using System.Collections.Generic;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.OccupationalDiseases
{
    public class PersonalHistoryRecordClientServices : InterfaceBase
    {
        public PersonalHistoryRecordClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            ApiRouted = string.Format(ApiRouted, "PersonalHistoryRecordClientServices".Replace("ClientServices", ""));

            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        public async global::System.Threading.Tasks.Task<JsonDataResult> SavePersonalHistoryRecord(List<PersonalHistoryRecordDTO> personalHistoryRecordDto)
        {
            return await BasePostInfoAsync<JsonDataResult>(FullService, "SavePersonalHistoryRecord", ToJsonStr(personalHistoryRecordDto));
        }
        /// <summary>
        /// 通过档案号查询
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetPersonalHistoryRecordDto(string pECode)
        {
            // A null or empty exam code throws a plain Exception before the URL is built.
            if (string.IsNullOrEmpty(pECode))
            {
                throw new Exception();
            }
            var returnPersonalFactorResultDto = new Dictionary<string, string>();
            try
            {
                // For pECode "A1" the URL is FullService followed by
                // "GetPersonalHistoryRecordDto?pECode=A1"; the value is inserted as given.
                var result = HttpHelper.HttpGet($"{FullService}{"GetPersonalHistoryRecordDto"}?{"pECode"}={pECode}");
                if (result != null)
                {
                    // If the reply is null, the empty dictionary made above is returned; otherwise
                    // whatever ToObj produces is returned.
                    returnPersonalFactorResultDto = ToObj<Dictionary<string, string>>(result); ;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }
            return returnPersonalFactorResultDto;
        }
    }
}
