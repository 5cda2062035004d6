/*
 * Carries general business options as a data contract whose members are all marked [DataMember].
 * AppSettingDTO holds it as a required section.
 */
using System.Runtime.Serialization;

namespace VELRINIX.PEIS.DTO
{
    [DataContract]
    public class BusinessSettingDTO
    {
        [DataMember]
        public string AppName { get; set; }
        [DataMember]
        public string HospitalName { get; set; }
        [DataMember]
        public bool IsWaitCallTimeOutRemindEnabled { get; set; }
        /// <summary>
        /// Both limits are plain ints with no range check here, so any value the sender sends is
        /// kept.
        /// </summary>
        [DataMember]
        public int MinTriageNumberLength { get; set; }
        [DataMember]
        public int HourLimit { get; set; }
        [DataMember]
        public bool IsEhcEnabled { get; set; }
        [DataMember]
        public string CallSystemUrl { get; set; }
    }
}
