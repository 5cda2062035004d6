/*
 * Holds printer choice and print switches as a data contract. ClientInfoDTO uses this type for two
 * separate settings: general printing and wristband printing.
 */
using System.Runtime.Serialization;

namespace VELRINIX.PEIS.DTO
{
    [DataContract]
    public class PrintSettingDTO
    {
        [DataMember]
        public string PrinterName { get; set; }

        [DataMember]
        public string RedPrinterName { get; set; }

        [DataMember]
        public bool IsUseRedPrinter { get; set; }

        [DataMember]
        public bool IsPrint { get; set; }

    }
}
