/*
 * Retrieves all personal history dictionary entries with one parameterless GET through the
 * inherited helpers. The constructor fills the route template with "PersonalHistoryDictionaries"
 * before building FullService from it. A null response becomes an empty list, and failures are
 * logged, written to the console and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO;

namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict
{
    public class PersonalHistoryDictionariesClientServices : InterfaceBase
    {
        public PersonalHistoryDictionariesClientServices(IHttpHelper httpHelper, ILogUtil logUtil)
            : base(httpHelper, logUtil)
        {
            ApiRouted = string.Format(ApiRouted,
                nameof(PersonalHistoryDictionariesClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }

        
        public async Task<List<PersonalHistoryDictionariesDTO>> GetAllPersonalHistoryDictionaries()
        {
            var returnPersonalHistoryDictionariesDTO = new List<PersonalHistoryDictionariesDTO>();
            try
            {
                // nameof supplies "GetAllPersonalHistoryDictionaries", so renaming this method
                // changes the argument passed to the helper.
                var result = await BaseGetInfoByNoParamAsync<List<PersonalHistoryDictionariesDTO>>(FullService, nameof(this.GetAllPersonalHistoryDictionaries));
                if (result != null)
                {
                    returnPersonalHistoryDictionariesDTO = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                // throw; preserves the stack trace, so no empty list is returned on failure.
                throw;
            }
            return returnPersonalHistoryDictionariesDTO;
        }
    }
}
