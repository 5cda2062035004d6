/*
 * Wraps service calls for AutomaticDiagnosisStatistics: two reads that return lists and one save
 * that posts a whole list in one request. The constructor derives the route from the class name
 * and builds FullService. All three methods pass FullService and their own names to the inherited
 * helpers. Reads default to an empty list on a null response and rethrow failures after logging
 * them. The save logs failures and returns an empty JsonDataResult without throwing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict
{
    public class AutomaticDiagnosisStatisticsClientServices : InterfaceBase
    {
        public AutomaticDiagnosisStatisticsClientServices(IHttpHelper httpHelper, ILogUtil logUtil)
            : base(httpHelper, logUtil)
        {
            // ApiRouted must be formatted first because FullService is computed from it; here the
            // placeholder receives "AutomaticDiagnosisStatistics".
            ApiRouted = string.Format(ApiRouted,
                nameof(AutomaticDiagnosisStatisticsClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        
        public async Task<List<AutomaticDiagnosisStatisticsDTO>> GetAutomaticDiagnosisStatistics()
        {
            var returnAutomaticDiagnosisStatistics = new List<AutomaticDiagnosisStatisticsDTO>();
            try
            {
                var result =
                    await BaseGetInfoByNoParamAsync<List<AutomaticDiagnosisStatisticsDTO>>(FullService,
                        nameof(this.GetAutomaticDiagnosisStatistics));
                if (result != null)
                {
                    returnAutomaticDiagnosisStatistics = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
            return returnAutomaticDiagnosisStatistics;
        }

        /// <summary>
        /// Follows the same flow as the unfiltered read but sends autoNumbering under that literal
        /// key; a null or empty value is passed through unchecked.
        /// </summary>
        public async Task<List<AutomaticDiagnosisStatisticsDTO>> GetAutomaticDiagnosisStatisticsByAutoNumbering(string autoNumbering)
        {
            var returnAutomaticDiagnosisStatistics = new List<AutomaticDiagnosisStatisticsDTO>();
            try
            {
                var result =
                    await BaseGetInfoAsync<List<AutomaticDiagnosisStatisticsDTO>>(FullService,
                        nameof(this.GetAutomaticDiagnosisStatisticsByAutoNumbering), "autoNumbering",autoNumbering);
                if (result != null)
                {
                    returnAutomaticDiagnosisStatistics = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
            return returnAutomaticDiagnosisStatistics;
        }

        public async Task<JsonDataResult> SaveAutomaticDiagnosisStatistics(List<AutomaticDiagnosisStatisticsDTO> automaticDiagnosisStatisticsList)
        {
            var returnjsonDataResult = new JsonDataResult();
            try
            {
                // The whole list is serialized into a single JSON body, so one call covers every
                // entry, including when the list is empty.
                var result =
                    await BasePostInfoAsync<JsonDataResult>(FullService,
                        nameof(this.SaveAutomaticDiagnosisStatistics), ToJsonStr(automaticDiagnosisStatisticsList));
                if (result != null)
                {
                    returnjsonDataResult = result;
                }

            }
            catch (Exception ex)
            {
                // The failure is only logged; the caller receives the default JsonDataResult
                // created above.
                LogUtil.Error(ex);
                Console.WriteLine(ex);
            }
            return returnjsonDataResult;
        }
    }
}
