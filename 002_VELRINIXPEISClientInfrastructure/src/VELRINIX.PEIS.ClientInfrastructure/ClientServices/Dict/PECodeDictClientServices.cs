/*
 * Fetches every PE code dictionary entry in one parameterless GET through the inherited helpers.
 * The constructor derives FullService from the class name ("PECodeDict"). A null response yields
 * an empty list, and failures are logged and rethrown.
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
    public class PECodeDictClientServices : InterfaceBase
    {
        public PECodeDictClientServices(IHttpHelper httpHelper, ILogUtil logUtil)
            : base(httpHelper, logUtil)
        {
            // ApiRouted is formatted before FullService reads it; reversing these two lines would
            // build FullService from the unformatted template.
            ApiRouted = string.Format(ApiRouted,
                nameof(PECodeDictClientServices).Replace("ClientServices", ""));
            FullService = GetTJFullServiceName(SystemUrl, ApiRouted);
        }
        public async Task<List<PECodeDictDTO>> GetAllCodeDicts()
        {
            var returncodeDictDto = new List<PECodeDictDTO>();
            try
            {
                var result = await BaseGetInfoByNoParamAsync<List<PECodeDictDTO>>(FullService, nameof(this.GetAllCodeDicts));
                if (result != null)
                {
                    returncodeDictDto = result;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex);
                Console.WriteLine(ex);
                throw;
            }
            return returncodeDictDto;
        }
    }
}
