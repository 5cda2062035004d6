using System;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// Links a specimen (PECode) and a combination (ComboCode) to one disease code. IsDel is an int
    /// flag here, while MedicalRegisterDTO keeps IsDelete as a string. CreateDate and ModifiedDate
    /// are non-nullable and read as DateTime.MinValue until set.
    /// </summary>
    public class DiseaseSituationDTO
    {
        /// <summary>
        /// 自动编号(ID)
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// 标本号(PECODE)
        /// </summary>
        public string PECode { get; set; }
        /// <summary>
        /// 检查类型(CHECK_TYPE)
        /// </summary>
        public string CheckType { get; set; }
        /// <summary>
        /// 组合编码(COMBO_CODE)
        /// </summary>
        public string ComboCode { get; set; }
        /// <summary>
        /// 病症编码(DISEASE_CODE)
        /// </summary>
        public string DiseaseCode { get; set; }
        /// <summary>
        /// 是否删除(IS_DEL)
        /// </summary>
        public int IsDel { get; set; }
        /// <summary>
        /// 创建人编码(CREATE_BY)
        /// </summary>
        public string CreateBy { get; set; }
        /// <summary>
        /// 创建人(CREATOR_NAME)
        /// </summary>
        public string CreatorName { get; set; }
        /// <summary>
        /// 创建时间(CREATE_DATE)
        /// </summary>
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// 修改人(MODIFIED_BY)
        /// </summary>
        public string ModifiedBy { get; set; }
        /// <summary>
        /// 修改时间(MODIFIED_DATE)
        /// </summary>
        public DateTime ModifiedDate { get; set; }
        /// <summary>
        /// 修改人姓名(MODIFIED_NAME)
        /// </summary>
        public string ModifiedrName { get; set; }

    }
}
