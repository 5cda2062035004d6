/*
 * Holds two text lines, a title and a print switch as a data contract. AppSettingDTO holds it as a
 * required section.
 */
using System.Runtime.Serialization;

namespace VELRINIX.PEIS.DTO
{
    [DataContract]
    public class SelfServiceDesktopClientSettingDTO
    {
        [DataMember]
        public string Text1 { get; set; }
        [DataMember]
        public string Text2 { get; set; }
        [DataMember]
        public string Title { get; set; }
        [DataMember]
        public bool IsPrint { get; set; }
    }
}
