/*
 * Holds four display switches as a data contract. A flag missing from incoming data keeps the bool
 * default of false.
 */
using System.Runtime.Serialization;

namespace VELRINIX.PEIS.DTO
{
    [DataContract]
    public class ViewSettingDTO
    {
        [DataMember]
        public bool IsShowChild { get; set; }
        [DataMember]
        public bool IsShowAdult { get; set; }
        [DataMember]
        public bool IsNonPreflightTriageCard { get; set; }
        [DataMember]
        public bool IsPromptUnsettled { get; set; }
    }
}
