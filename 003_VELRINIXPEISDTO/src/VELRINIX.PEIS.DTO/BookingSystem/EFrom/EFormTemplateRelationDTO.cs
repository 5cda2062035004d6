/*
 * Links one question to one template by their ids. The link has its own key Id and its own
 * creation and modification audit fields.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace VELRINIX.PEIS.DTO.BookingSystem.EFrom
{
    /// <summary>
    /// 电子表单模板与问题的关系
    /// </summary>
    public class EFormTemplateRelationDTO
    {
        [Key]
        public string Id { get; set; }
        public string TemplateId { get; set; }
        public string QuestionId { get; set; }
        public string CreateBy { get; set; }
        public DateTime CreateDate { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; }
    }
}
