/*
 * Holds a single device serial number as a data contract.
 */
using System.Runtime.Serialization;

namespace VELRINIX.PEIS.DTO
{
    [DataContract]
    public class SphygmomanometerDTO
    {
        [DataMember]
        public string SerialNumber { get; set; }

    }
}
