/*
 * Fetches the disease situation list for one examination code from the remote service. It returns
 * an empty list instead of null, and it logs and then rethrows any request failure.
 */
using VELRINIX.PEIS.DTO;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict
{
    public class DiseaseSituationClientServices : Infrastructure.Common.Http.InterfaceBase
    {
        public DiseaseSituationClientServices(Infrastructure.Common.Http.IHttpHelper httpHelper, Infrastructure.Common.NLog.ILogUtil logUtil) :
            base(httpHelper, logUtil)
        {
            //添加业务接口 唯一标识 不可以重名和空值()
            ApiRouted = string.Format(ApiRouted, nameof(DiseaseSituationClientServices).Replace("ClientServices", ""));
            // Unlike the EFrom client services, the base address here comes from SystemUrl rather
            // than BusinessApi.
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }
        public async Task<List<DiseaseSituationDTO>> GetDiseaseSituationList(string peCode)
        {
            // A null or empty peCode throws before any request is sent.
            if (string.IsNullOrEmpty(peCode))
            {
                throw new Exception();
            }
            var returnDiseaseSituationDto = new List<DiseaseSituationDTO>();

            try
            {
                var diseaseSituationDto = await BaseGetInfoAsync<List<DiseaseSituationDTO>>(FullService, "GetDiseaseSituationList", "peCode", peCode);
                if (diseaseSituationDto != null)
                {
                    returnDiseaseSituationDto = diseaseSituationDto;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e);
                Console.WriteLine(e);
                // The bare throw rethrows the same exception, so callers still see the original
                // failure after it is logged.
                throw;
            }

            return returnDiseaseSituationDto;
        }
    }
}
