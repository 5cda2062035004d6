/*
 * Holds electronic health card settings as a data contract; all five are strings. AppSettingDTO
 * holds it as a required section.
 */
using System;
using System.Runtime.Serialization;

namespace VELRINIX.PEIS.DTO
{
    [DataContract]
    public class EhcSettingDTO
    {
        [DataMember]
        public string Uri { get; set; }
        [DataMember]
        public string AppId { get; set; }
        [DataMember]
        public string AppKey { get; set; }
        [DataMember]
        public string Term_id { get; set; }
        [DataMember]
        public string ZYToken { get; set; }
    }
}
