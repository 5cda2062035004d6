/*
 * Carries one electronic form template: its Id, marked as the key, its name, title and
 * description, and who created and last modified it and when.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace VELRINIX.PEIS.DTO.BookingSystem.EFrom
{
    /// <summary>
    /// 电子表单模板
    /// </summary>
    public class EFormTemplateDTO
    {
        [Key]
        public string Id { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string CreateBy { get; set; }
        public DateTime CreateDate { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; }
    }
}
