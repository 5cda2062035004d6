using System;

namespace VELRINIX.PEIS.DTO.BookingSystem.PE.OccupationalDiseases
{
   /// <summary>
   /// CodeType is a string, so the values 1, 2 and 3 listed in its doc comment are compared as
   /// text, not numbers.
   /// </summary>
   public class BadrsnsResultDTO
    {
        /// <summary>
        /// ID
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// 体检编号
        /// </summary>
        public string TJBH { get; set; }
        /// <summary>
        /// 危害因素主项id
        /// </summary>
        public long ZYB_BADRSNS_ID { get; set; }
        /// <summary>
        /// 体检表中填写的危害因素名，
        /// </summary>
        public string RiskFactorsName { get; set; }
        /// <summary>
        /// 危害因素编码
        /// </summary>
        public string RiskFactorsCode { get; set; }
        /// <summary>
        /// 目的是否合并到小结,备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 结论判断1疑似职业病2职业禁忌3其他疾病
        /// 
        ///职业禁忌证明细，
        /// 对应DIC_SPECIALGROUP字典表中的TYPE='581’
        /// 类别：581-职业禁忌证  582-指标定义  583-附表二体检所见  584-疑似职业病
        /// </summary>
        public string CodeType { get; set; }
    }

    /// <summary>
    /// 岗位危害因素分组标签
    /// </summary>
    public class RiskFactorsGroupRelaDTO
    {

        /// <summary>
        /// Each row pairs a RiskFactorsId with a GroupNumber, and GroupNumber is a long despite its
        /// name. The audit ids are strings here, unlike FollowUpTemplateDTO.
        /// </summary>
        public long Id { set; get; }
        /// <summary>
        /// 危害因素ID
        /// </summary>
        public long RiskFactorsId { set; get; }
        /// <summary>
        /// 分组ID
        /// </summary>
        public long GroupNumber { set; get; }
        public int IsDelete { set; get; }
        public DateTime CreateTime { set; get; }
        public string CreatorId { set; get; }
        public string CreatorName { set; get; }
        public DateTime UpdateTime { set; get; }
        public string UpdatorId { set; get; }
    }
}
