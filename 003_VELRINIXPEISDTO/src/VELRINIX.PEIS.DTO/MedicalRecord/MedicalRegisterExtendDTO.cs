using System;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// Extension row for a specimen, joined on PECode. OriginalPECode can hold several specimen
    /// codes in one string, so readers have to split it. id is the row's own int key and is
    /// separate from PECode.
    /// </summary>
    public class MedicalRegisterExtendDTO
    {
        /// <summary>
        /// 标本号(PECODE)
        /// </summary>
        public string PECode { set; get; }

        /// <summary>
        /// 原始标本号、作废标本号、复查标本号，可以多个(ORIGINAL_PECODE)
        /// </summary>
        public string OriginalPECode { set; get; }

        /// <summary>
        /// 复查确认字段(IS_REEXAMINATION)
        /// </summary>
        public string IsReexamination { set; get; }

        /// <summary>
        /// 是否复查（（是）（否）视力复查需按人员类型显示）(ReInspectionMark)
        /// </summary>
        public string ReInspectionMark { set; get; }

        /// <summary>
        /// 复检次数(ReInspectionNumber)
        /// </summary>
        public int ReInspectionNumber { set; get; }

        /// <summary>
        /// 原体检日期(ORIGINAL_PE_DATE)
        /// </summary>
        public DateTime? OriginalPEDate { set; get; }

        /// <summary>
        /// 历次体检记录记数(PE_RECORD)
        /// </summary>
        public int PERecord { set; get; }

        /// <summary>
        /// 角色（权限）(ROLE)
        /// </summary>
        public string Role { set; get; }

        /// <summary>
        /// 是否已完成复检登记（完成则无法修改标本）(Complete_Reexamination_REGISTER)
        /// </summary>
        public string CompleteReexaminationRegister { set; get; }

        /// <summary>
        /// id(id)
        /// </summary>
        public int id { set; get; }
    }
}
