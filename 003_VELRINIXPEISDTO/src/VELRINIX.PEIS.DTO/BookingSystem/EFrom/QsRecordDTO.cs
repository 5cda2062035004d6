using System;
using System.ComponentModel.DataAnnotations;

namespace VELRINIX.PEIS.DTO.BookingSystem.EFrom
{
    /// <summary>
    /// Summary row for one filled-in form. RegisterDate is non-nullable, so a missing date arrives
    /// as DateTime.MinValue.
    /// </summary>
    public  class EFromRecordDTO
    {
        /// <summary>
        /// 问卷编号
        /// </summary>
        public string FormNo { get; set; }

        /// <summary>
        /// 填写人
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 证件号码
        /// </summary>
        public string CertificatesNo { get; set; }

        /// <summary>
        /// 登记人
        /// </summary>
        public string RegisterName { get; set; }

        /// <summary>
        /// 登记日期
        /// </summary>
        public DateTime RegisterDate { get; set; }
        public string TemplateName { get; set; }
    }
}
