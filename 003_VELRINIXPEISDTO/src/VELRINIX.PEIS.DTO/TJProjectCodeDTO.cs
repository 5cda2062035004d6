/*
 * Holds one examination item's definition as it passes between layers. It covers price, reference
 * limits and warning tips, guide order, lookup abbreviations, and links to department, category,
 * LIS and HIS numbers. The classes are plain properties with no logic, and most yes/no flags are
 * strings that start as null. TJDiseaseSituationDTO is visible only inside this assembly and
 * records one department diagnosis for an exam number, tied to a disease code, a combination code
 * and a project number.
 */
using System;

namespace VELRINIX.PEIS.DTO
{
    public class TJProjectCodeDTO
    {
        public string ProjectNumber { get; set; }
        public string EntryName { get; set; }
        public string ProjectUnit { get; set; }
        public int DisplayOrder { get; set; }
        public string Sex { get; set; }
        public decimal UnitPrice { get; set; }
        public string SettingType { get; set; }
        /// <summary>
        /// Kept as a string, and set to "0" rather than left null when no value is assigned.
        /// </summary>
        public string Sign { get; set; } = "0";
        /// <summary>
        /// Like Sign it defaults to "0", while every other string flag in this class starts as
        /// null.
        /// </summary>
        public string Isstringge { get; set; } = "0";
        public string DefaultResults { get; set; }
        public string ReferenceCategory { get; set; }
        /// <summary>
        /// These limits are non-nullable decimals, so a limit that was never set reads as 0 rather
        /// than as missing.
        /// </summary>
        public decimal ReferenceUpperLimit { get; set; }
        public decimal ReferenceLowerLimit { get; set; }
        public string Referencestringacter { get; set; }
        public string HighTip { get; set; }
        public string LowTip { get; set; }
        /// <summary>
        /// Minvalue and Maxvalue are strings, unlike the decimal reference limits above, so they
        /// are not parsed or compared here.
        /// </summary>
        public string Minvalue { get; set; }
        public string Maxvalue { get; set; }
        public string IsRemind { get; set; }
        public string ReminderName { get; set; }
        public string CategoryCode { get; set; }
        public string DepartmentCode { get; set; }
        public string PinyinAbbreviation { get; set; }
        public string FiveStrokesAbbreviation { get; set; }
        public string CustomAbbreviation { get; set; }
        public string Combination { get; set; }
        public string Remarks { get; set; }
        public string LastReviser { get; set; }
        /// <summary>
        /// Non-nullable, so a date that was never set reads as DateTime.MinValue.
        /// </summary>
        public DateTime LastModifiedDate { get; set; }
        public string LISNumber { get; set; }
        public string GuideNumber { get; set; }
        public string GuidanceTips { get; set; }
        public decimal OrderOfGuidance { get; set; }
        public int ShowRows { get; set; }
        public decimal MarkSerialNumber { get; set; }
        public string AutomaticSummary { get; set; }
        public string HISNumber { get; set; }
        public string ProjectType { get; set; }
        public string DiseaseCode { get; set; }
        public string DiseaseMarkers { get; set; }
        public string LastInspectionResult { get; set; }
        public string IsRepeat { get; set; }
        public string IsLookAtTheDepartment { get; set; }
        public string IsMerge { get; set; }
        public string IsSummary { get; set; }
        public string ProjectDescription { get; set; }
        public string ClassifiedDepartments { get; set; }
        public string Discount { get; set; }
        public string IsEnterTheSummary { get; set; }
        public string SourceOfProjectProposal { get; set; }
        //-----------未知字段-----------
        public bool IsChecked { get; set; }
        public string CombinationNumber { get; set; } 
    }

    //科室诊断
    internal class TJDiseaseSituationDTO
    {
        public decimal RecordNumber { get; set; }
        public string PhysicalExaminationNumber { get; set; }
        public string DiseaseCoding { get; set; }
        public string NameOfDisease { get; set; }
        public string DepartmentCode { get; set; }
        public string CombinatorialCoding { get; set; }
        /// <summary>
        /// A single char, so its default is '\0' rather than any flag value.
        /// </summary>
        public char IsDisease { get; set; }
        public string SuggestedContent { get; set; }
        public string ProjectNumber { get; set; }
    }
}
