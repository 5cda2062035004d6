/*
 * Carries one answer option: a flag, its text, a decimal score and a sort order. It also holds an
 * IsDel int and the same create and modify audit fields as the question DTO, and holds no logic.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace VELRINIX.PEIS.DTO.BookingSystem.EFrom
{
    public class EFromAnswerItemDTO
    {
        [Key]
        public string Id { get; set; }

        public string QuestionId { get; set; }

        public string AnswerFlag { get; set; }

        public string AnswerItem { get; set; }

        public decimal Score { get; set; }

        public int Sort { get; set; }

        public int IsDel { get; set; }

        public string Remark { get; set; }

        public string CreateBy { get; set; }

        public System.DateTime CreateDate { get; set; }

        public string ModifiedBy { get; set; }

        public System.DateTime ModifiedDate { get; set; }
        public string Value{ get; set; }
    }
}
