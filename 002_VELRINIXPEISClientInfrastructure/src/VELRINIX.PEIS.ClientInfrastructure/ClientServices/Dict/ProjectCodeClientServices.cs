/*
 * Posts a list of medical summaries, serialized to JSON, to the ProjectCode route and returns the
 * project codes from the reply. The constructor sets ApiRouted before building FullService from
 * it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict
{
   public class ProjectCodeClientServices:InterfaceBase
    {
        public ProjectCodeClientServices(IHttpHelper httpHelper, ILogUtil logUtil):base(httpHelper, logUtil)
        {
            ApiRouted = string.Format(ApiRouted, typeof(ProjectCodeClientServices).Name.Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }


        public async Task<List<TJProjectCodeDTO>> GetProjectCodes(List<MedicalSummaryDTO> medicalSummaryDtos)
        {
            // Unlike the other methods here, this has no null check or logging, so a null reply or
            // an error reaches the caller unchanged.
            return await BasePostInfoAsync<List<TJProjectCodeDTO>>(FullService, "GetProjectCodes", ToJsonStr(medicalSummaryDtos));
        }
    }
}
