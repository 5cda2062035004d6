/*
 * Client wrapper for the remote Badrsns API. The constructor builds the service address once, and
 * each method sends an action name with either a query value or a JSON body, then returns the
 * decoded reply. The lookup returns an empty list instead of null, and it logs then rethrows
 * failures. The save passes its result and any exception straight through.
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
    public class BadrsnsClientServices : InterfaceBase
    {
        public BadrsnsClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // Fills the route with the class name minus its suffix, so "BadrsnsClientServices"
            // gives "Badrsns"; renaming the class changes the request address.
            ApiRouted = string.Format(ApiRouted, "BadrsnsClientServices".Replace("ClientServices", ""));

            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }
        public async Task<List<BadrsnsDTO>> GetBadrsns(string peCode)
        {
            // A null or empty exam code throws a plain Exception before any request is made.
            if (string.IsNullOrEmpty(peCode))
            {
                throw new Exception();
            }
            var returnGetBadrsns = new List<BadrsnsDTO>();
            try
            {
                var dto = await BaseGetInfoAsync<List<BadrsnsDTO>>(FullService, "GetBadrsns", "peCode", peCode);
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
        /// <param name="badrsnsDto"></param>
        /// <returns></returns>
        public async Task<JsonDataResult> Save(List<BadrsnsDTO> badrsnsDto)
        {
            return await BasePostInfoAsync<JsonDataResult>(FullService, "Save", ToJsonStr(badrsnsDto));
        }
    }
}
