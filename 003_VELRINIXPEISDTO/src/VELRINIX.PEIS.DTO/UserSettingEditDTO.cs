/*
 * Pairs a user name with a UserSettingDTO as one data contract for editing.
 */
using System.Runtime.Serialization;

namespace VELRINIX.PEIS.DTO
{
    [DataContract]
    public class UserSettingEditDTO
    {
        [DataMember]
        public string UserName { get; set; }
        [DataMember]
        public UserSettingDTO UserSettingDTO { get; set; }
    }
}
