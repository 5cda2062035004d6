/*
 * Thin HTTP client for charge-detail records: each public method forwards to an InterfaceBase
 * helper with FullService and a fixed action name. Posts send the DTOs as JSON through ToJsonStr,
 * and the get sends peCode as a named peCode parameter.
 */
using System;
using System.Collections.Generic;
using VELRINIX.Infrastructure.Common;
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using System.Threading.Tasks;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices
{
    public class ChargeDetailedClientServices : InterfaceBase
    {
        public ChargeDetailedClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // Fills the inherited ApiRouted template with the class name minus "ClientServices",
            // which gives "ChargeDetailed". This must run before FullService is built from it on
            // the next line.
            ApiRouted = string.Format(ApiRouted, "ChargeDetailedClientServices".Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }
        public async Task<JsonDataResult> SaveChargeDetaileds(List<ChargeDetailedDTO> chargeDetailedDtos)
        {
            return await BasePostInfoAsync<JsonDataResult>(FullService, "SaveChargeDetaileds", ToJsonStr(chargeDetailedDtos));
        }
        public async Task<List<ChargeDetailedDTO>> GetChargeDetaileds(string peCode)
        {
            return await BaseGetInfoAsync<List<ChargeDetailedDTO>>(FullService, "GetChargeDetaileds", "peCode", peCode);
        }

        public async Task<JsonDataResult> DeleteChargeDetailed(ChargeDetailedDTO chargeDetailedDto)
        {
            return await BasePostInfoAsync<JsonDataResult>(FullService, "DeleteChargeDetailed", ToJsonStr(chargeDetailedDto));
        }

    }
}
