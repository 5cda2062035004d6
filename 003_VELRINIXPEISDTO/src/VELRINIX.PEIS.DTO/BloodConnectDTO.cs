/*
 * Holds connection settings as a data contract; property initializers give a new instance default
 * values before anything is assigned.
 */
using System.Runtime.Serialization;

namespace VELRINIX.PEIS.DTO
{
    [DataContract]
    public class BloodConnectDTO
    {
        [DataMember]
        public string BloodPatientUrl { get; set; } = "203.0.113.10,14331";

        /// <summary>
        /// Only BloodPatientUrl carries [DataMember], so a DataContractSerializer skips this and
        /// the next two properties.
        /// </summary>
        public string UserName { get; set; } = "labuser";

        public string PassWord { get; set; } = "<password>";

        public object Database { get; set; } = "lims";
    }
}
