/*
 * Fetches combination detail records from the remote service, either for one project number or all
 * at once. The constructor builds the service address once, and both methods reuse it. Each method
 * turns a null reply into an empty list, and logs, prints and then rethrows any error.
 */
using System;
using System.Collections.Generic;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict
{
   public class CombinationDetailedClientServices:InterfaceBase
    {
        public CombinationDetailedClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // Strips the suffix from the class name, so CombinationDetailedClientServices gives
            // CombinationDetailed, and formats it into the route template. This must run before
            // FullService is built, because that step reads ApiRouted.
            ApiRouted = string.Format(ApiRouted, typeof(CombinationDetailedClientServices).Name.Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }




        public List<CombinationDetailedDTO> GetCombinationDetails(string projectNumber)
        {
            List<CombinationDetailedDTO> returnCombinationDetails = new List<CombinationDetailedDTO>();
            try
            {
                // Passes projectNumber as the one named parameter of the GetCombinationDetails
                // action.
                var result = BaseGetInfo<List<CombinationDetailedDTO>>(FullService, "GetCombinationDetails", "projectNumber", projectNumber);
                if (result != null)
                {
                    returnCombinationDetails = result;
                }
            }
            catch (Exception ex)
            {

                LogUtil.Error(ex);
                Console.WriteLine(ex);
                // Rethrowing still reports the failure to callers after it is logged, so the
                // empty-list default only stands in for a null reply.
                throw;
            }
            return returnCombinationDetails;
        }

        public List<CombinationDetailedDTO> GetAllCombinationDetails()
        {
            List<CombinationDetailedDTO> returnCombinationDetails = new List<CombinationDetailedDTO>();
            try
            {
                var result = BaseGetInfoByNoParam<List<CombinationDetailedDTO>>(FullService, "GetAllCombinationDetails");
                if (result != null)
                {
                    returnCombinationDetails = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
            return returnCombinationDetails;
        }


    }
}
