/*
 * Pairs an examination item code (PEItemCode) with LisItemCode, alongside the columns YQID, YQMC,
 * XMXH, XMMC, XMDW, FYBH and FLAG, all kept as strings.
 */
namespace VELRINIX.PEIS.DTO.BookingSystem.PE.Dict
{
    public class LisContrastDTO
    {
        public decimal ID { get; set; }

        public string PEItemCode { get; set; }

        public string YQID { get; set; }

        public string YQMC { get; set; }

        public string XMXH { get; set; }

        public string LisItemCode { get; set; }

        public string XMMC { get; set; }

        public string XMDW { get; set; }

        public string FYBH { get; set; }

        public string FLAG { get; set; }
    }
}
