/*
 * Associates one answer item with one combination code. The link is keyed by Id and records who
 * created and last modified it and when.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace VELRINIX.PEIS.DTO.BookingSystem.EFrom
{
    /// <summary>
    /// 电子表单答案项关联的组合项目
    /// </summary>
    public class EFromAnswerItemComboDTO
    {
        [Key]
        public string Id { get; set; }
        public string AnswerItemId { get; set; }
        public string ComboCode { get; set; }
        public string CreateBy { get; set; }
        public DateTime CreateDate { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; }
    }
}
