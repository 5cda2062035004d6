/*
 * Holds one past-illness entry of a person's medical history, tied to an examination by PECode and
 * an archive by ArchiveCode, with soft-delete and audit fields and no logic of its own.
 */
using System;

namespace VELRINIX.PEIS.DTO.BookingSystem.MedicalHistory
{
    /// <summary>
    /// 既往史DTO
    /// </summary>
    public class PastHistoryRecordDTO
    {
        public long Id { get; set; }
        public string PECode { get; set; }
        public string ArchiveCode { get; set; }
        public string DiseaseName { get; set; }
        public string DiseaseNameValue { get; set; }
        /// <summary>
        /// This is a non-nullable DateTime, so an unset diagnosis date reads as DateTime.MinValue,
        /// not null.
        /// </summary>
        public DateTime DiagnosisDate { get; set; }
        public string DiagnosticUnit { get; set; }
        public string TreatmentProcess { get; set; }
        public string Outcome { get; set; }
        public int IsDelete { get; set; }
        public DateTime CreateTime { get; set; }
        public string CreatorId { get; set; }
        public string CreatorName { get; set; }
        public DateTime UpdateTime { get; set; }
        public string UpdatorId { get; set; }
    }
}
