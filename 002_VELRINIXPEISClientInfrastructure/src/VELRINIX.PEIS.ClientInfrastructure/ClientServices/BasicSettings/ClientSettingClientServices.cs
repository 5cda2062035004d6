/*
 * Fetches and updates per-client settings over HTTP. Lookups by ClientDTO or by a collection of
 * MAC addresses are sent as JSON POST bodies. The IP lookup goes as a single GET query parameter
 * named "ip". Each call deserializes the reply into the requested DTO type.
 */
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.DTO;
using System.Collections.Generic;
namespace VELRINIX.PEIS.ClientInfrastructure.ClientServices.BasicSettings
{
    public class ClientSettingClientServices : InterfaceBase
    {
        public ClientSettingClientServices(IHttpHelper httpHelper, ILogUtil logUtil) : base(httpHelper, logUtil)
        {
            // The route placeholder gets "ClientSetting", and FullService is derived from it on
            // the next line, so the two lines must stay in this order.
            ApiRouted = string.Format(ApiRouted, nameof(ClientSettingClientServices).Replace("ClientServices", ""));
            FullService = GetFullServiceName(SystemUrl, ApiRouted);
        }

        public List<ClientSettingDTO> GetClientSettings(ClientDTO clientDto)
        {
           return BasePostInfo<List<ClientSettingDTO>>(FullService, "GetClientSettings", ToJsonStr(clientDto));
        }

        public List<ClientSettingDTO> GetClientSettingsByIP(string ip)
        {
            return BaseGetInfo<List<ClientSettingDTO>>(FullService, "GetClientSettingsByIP", "ip", ip);
        }

        public ClientInfoDTO GetClientInfo(ClientDTO clientDto)
        {
            return BasePostInfo<ClientInfoDTO>(FullService, "GetClientInfo", ToJsonStr(clientDto));
        }
        /// <summary>
        /// The whole address collection is serialized as one JSON body.
        /// </summary>
        public ClientInfoDTO GetAllSettings(IEnumerable<string> macAddresses)
        {
            return BasePostInfo<ClientInfoDTO>(FullService, "GetAllSettings", ToJsonStr(macAddresses));
        }


        public JsonDataResult UpdateClientSettings(ClientSettingEditDTO dto)
        {
            return BasePostInfo<JsonDataResult>(FullService, "UpdateClientSettings", ToJsonStr(dto));
        }

    }
}
