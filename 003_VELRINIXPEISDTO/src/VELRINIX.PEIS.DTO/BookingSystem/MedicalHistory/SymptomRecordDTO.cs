/*
 * Records that one symptom, referenced only by the string SymptomDictionaryId, was noted for an
 * examination (PECode) and archive (ArchiveCode), with soft-delete and audit fields.
 */
using System;

namespace VELRINIX.PEIS.DTO.BookingSystem.MedicalHistory
{
    public class SymptomRecordDTO
    {
        public long Id { get; set; }
        public string SymptomDictionaryId { get; set; }
        public string PECode { get; set; }
        public string ArchiveCode { get; set; }
        public int IsDelete { get; set; }
        public DateTime CreateTime { get; set; }
        public string CreatorId { get; set; }
        public string CreatorName { get; set; }
        public DateTime UpdateTime { get; set; }
        public string UpdatorId { get; set; }
    }
}
