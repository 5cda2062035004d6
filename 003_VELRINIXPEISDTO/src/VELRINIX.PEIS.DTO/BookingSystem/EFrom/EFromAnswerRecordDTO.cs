/*
 * Holds one answer record tying a form number, question Id, answer Id, certificate number and
 * template Id to a result value and a decimal score. IsDel and audit fields follow, and no logic
 * runs on any of these values.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace VELRINIX.PEIS.DTO.BookingSystem.EFrom
{
    public class EFromAnswerRecordDTO
    {
        [Key]
        public string Id { get; set; }

        public string FormNo { get; set; }

        public string QuestionId { get; set; }

        public string ResultValue { get; set; }

        public string AnswerId { get; set; }
        public string CertificatesNo { get; set; }

        public string TemplateId { get; set; }

        public decimal Score { get; set; }

        public int IsDel { get; set; }

        public string Remark { get; set; }

        public string CreateBy { get; set; }

        public System.DateTime CreateDate { get; set; }

        public string ModifiedBy { get; set; }

        public System.DateTime ModifiedDate { get; set; }
    }
}
