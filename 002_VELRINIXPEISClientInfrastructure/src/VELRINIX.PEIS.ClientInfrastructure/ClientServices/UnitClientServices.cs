/*
 * Asynchronously fetches every unit code from the Unit route. The constructor fills the class
 * name, minus ClientServices, into the route template and then builds FullService from it.
 * GetAllUnitCodes awaits the parameterless call, swaps a null reply for an empty list, and logs,
 * prints and rethrows errors.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.PE;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices
{
   public class UnitClientServices : InterfaceBase
    {
        public UnitClientServices(IHttpHelper httpHelper, ILogUtil logUtil):base(httpHelper, logUtil)
        {
            ApiRouted = string.Format(ApiRouted, typeof(UnitClientServices).Name.Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }


        public async Task<List<UnitCodeDTO>  > GetAllUnitCodes()
        {
            List<UnitCodeDTO> returnUnitCodeDto = new List<UnitCodeDTO>();
            try
            {
                // Awaiting inside the try lets the catch block handle exceptions raised by the
                // asynchronous call.
                var result = await BaseGetInfoByNoParamAsync<List<UnitCodeDTO>>(FullService, "GetAllUnitCodes");
                if (result != null)
                {
                    returnUnitCodeDto = result;
                }
               
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
            return returnUnitCodeDto;
        }
    }
}
