/*
 * Holds card reader device settings as a data contract with all values as strings. Both
 * AppSettingDTO and ClientInfoDTO embed it, so a change here alters both contracts.
 */
using System.Runtime.Serialization;

namespace VELRINIX.PEIS.DTO
{
    [DataContract]
    public class ReadCardSettingDTO
    {
        [DataMember]
        public string Region { get; set; }
        [DataMember]
        public string Deptid { get; set; }
        [DataMember]
        public string DeviceType { get; set; }
        [DataMember]
        public string SerialNumber { get; set; }
        [DataMember]
        public string Baud { get; set; }
        [DataMember]
        public string Deptpass { get; set; }

    }
}
