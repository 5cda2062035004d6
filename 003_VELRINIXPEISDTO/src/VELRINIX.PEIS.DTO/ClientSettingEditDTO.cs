/*
 * Wraps a client's name, its network interfaces and a full ClientInfoDTO for editing. The nested
 * interface type needs its own [DataContract] so that its members are serialized.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace VELRINIX.PEIS.DTO
{
    [DataContract]
    public class ClientSettingEditDTO
    {
        [DataMember]
        public string ClientName { get; set; }

        /// <summary>
        /// Each entry pairs one physical address with an array of IPv4 address strings, so a single
        /// interface may list several addresses.
        /// </summary>
        [DataContract]
        public class NetworkInterfaceDTO
        {
            [DataMember]
            public string PhysicalAddress { get; set; }

            [DataMember]
            public string[] IP4Addresses { get; set; }
        }
        [DataMember]
        public IEnumerable<NetworkInterfaceDTO> NetworkInterfaceDTOs { get; set; }

        /// <summary>
        /// 客户端配置
        /// </summary>
        [DataMember]
        public ClientInfoDTO ClientSettingsDTO { get; set; }
    }
}
