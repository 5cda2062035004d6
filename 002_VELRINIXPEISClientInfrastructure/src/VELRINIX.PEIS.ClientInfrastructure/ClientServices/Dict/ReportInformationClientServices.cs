/*
 * Posts a RegisterInfoDTO as JSON and receives a list of ReportInformationDTO through the
 * inherited helpers. The constructor builds FullService from "ReportInformation". The single
 * method sends its argument in a POST body and turns a null response into an empty list. Failures
 * are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict
{
    public class ReportInformationClientServices : InterfaceBase
    {
        public ReportInformationClientServices(IHttpHelper httpHelper, ILogUtil logUtil)
            : base(httpHelper, logUtil)
        {
            ApiRouted = string.Format(ApiRouted,
                nameof(ReportInformationClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        /// <summary>
        /// The method shares its name with the DTO type, so nameof passes "ReportInformationDTO" as
        /// the name argument.
        /// </summary>
        public async Task<List<ReportInformationDTO>> ReportInformationDTO(RegisterInfoDTO registerInfoDTO)
        {
            var returnReportInformationDTO = new List<ReportInformationDTO>();
            try
            {
                var result =
                    await BasePostInfoAsync<List<ReportInformationDTO>>(FullService,
                        nameof(this.ReportInformationDTO), ToJsonStr(registerInfoDTO));
                if (result != null)
                {
                    returnReportInformationDTO = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                // The exception is rethrown after logging; the empty-list default covers only a
                // null response.
                throw;
            }
            return returnReportInformationDTO;
        }
    }
}
