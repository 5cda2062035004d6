/*
 * Client wrapper for the remote BadrsnsResult API, built like its Badrsns counterpart. The
 * constructor derives the service address from the class name, the lookup asks for one exam code's
 * results, and the save posts a list as JSON. On success the lookup always returns a non-null
 * list, and on failure it logs before rethrowing.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.PE.OccupationalDiseases;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.OccupationalDiseases
{
    public class BadrsnsResultClientServices : InterfaceBase
    {
        public BadrsnsResultClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // Here the route value becomes "BadrsnsResult".
            ApiRouted = string.Format(ApiRouted, "BadrsnsResultClientServices".Replace("ClientServices", ""));

            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }
        public async Task<List<BadrsnsResultDTO>> GetBadrsnsResult(string peCode)
        {
            if (string.IsNullOrEmpty(peCode))
            {
                throw new Exception();
            }
            var returnGetBadrsns = new List<BadrsnsResultDTO>();
            try
            {
                var dto = await BaseGetInfoAsync<List<BadrsnsResultDTO>>(FullService, "GetBadrsnsResult", "peCode", peCode);
                // A null reply from the server is swapped for the empty list made above, so
                // callers can iterate without a null check.
                if (dto != null)
                {
                    returnGetBadrsns = dto;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                throw;
            }
            return returnGetBadrsns;
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="badrsnsResultDto"></param>
        /// <returns></returns>
        public async Task<JsonDataResult> Save(List<BadrsnsResultDTO> badrsnsResultDto)
        {
            // Unlike the lookup, nothing here is caught or logged.
            return await BasePostInfoAsync<JsonDataResult>(FullService, "Save", ToJsonStr(badrsnsResultDto));
        }
    }
}
