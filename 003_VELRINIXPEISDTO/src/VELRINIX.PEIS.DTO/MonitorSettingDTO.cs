/*
 * Holds addresses and ports for the two ends as a data contract. Ports are strings, so any numeric
 * parsing happens where they are used.
 */
using System.Runtime.Serialization;

namespace VELRINIX.PEIS.DTO
{
    [DataContract]
    public class MonitorSettingDTO
    {
        [DataMember]
        public string ClientIpAddress { get; set; }
        [DataMember]
        public string ServerIpAddress { get; set; }
        [DataMember]
        public string ClientPort { get; set; }
        [DataMember]
        public string ServerPort { get; set; }
        [DataMember]
        public string MonitorType { get; set; }
    }
}
