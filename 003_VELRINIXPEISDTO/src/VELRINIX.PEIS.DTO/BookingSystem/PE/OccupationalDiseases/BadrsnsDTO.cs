using VELRINIX.PEIS.DTO.BookingSystem.PE.System;

namespace VELRINIX.PEIS.DTO.BookingSystem.PE.OccupationalDiseases
{
   /// <summary>
   /// Id is long, the same type as BadrsnsResultDTO.ZYB_BADRSNS_ID, which its doc comment describes
   /// as the main risk factor item id.
   /// </summary>
   public class BadrsnsDTO
    {
        /// <summary>
        /// ID
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// TJBH keeps this name as it stands; BadrsnsResultDTO uses the same name.
        /// </summary>
        public string TJBH { get; set; }
        /// <summary>
        /// 体检表中填写的危害因素名，
        /// </summary>
        public string RiskFactorsName { get; set; }
        /// <summary>
        /// 危害因素编码
        /// </summary>
        public string RiskFactorsCode { get; set; }
        /// <summary>
        /// 目的是否合并到小结
        /// </summary>
        public string PEConclusionCode { get; set; }
        /// <summary>
        /// 疑似职业病编码
        /// </summary>
        public string SuspectedOccupationDiseaseCode { get; set; }
        /// <summary>
        /// 职业禁忌证编码
        /// </summary>
        public string OccupationalContraindicationCode { get; set; }
        /// <summary>
        /// 有关职业病相关的其他疾病名，该字段暂时废弃，已由ZYB_ADDDXJGJC替代
        /// </summary>
        public string OtherDiseases { get; set; }




    }
}
