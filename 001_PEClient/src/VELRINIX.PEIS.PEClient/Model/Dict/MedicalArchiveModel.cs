/*
 * One archive row in a person merge. The booking-side name (Name) and the archive-side name
 * (SqlName) are kept in separate fields, and no property raises change notification.
 */
using System;

namespace VELRINIX.PEIS.PEClient.Model.Dict
{
    /// <summary>
    /// 人员合并中的一条档案
    /// </summary>
    public class MedicalArchiveModel
    {
        public string ArchiveCode { get; set; }
        /// <summary>
        /// 预约登记中的姓名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 档案中的姓名
        /// </summary>
        public string SqlName { get; set; }
        /// <summary>
        /// 性别（男、女）
        /// </summary>
        public string Sex { get; set; }
        /// <summary>
        /// Non-nullable, so an unset birthday reads DateTime.MinValue.
        /// </summary>
        public DateTime Birthday { get; set; }
        public string IdCardNo { get; set; }
        public string PhoneNumber { get; set; }
        public string ContactNumber { get; set; }
        public string MaritalStatus { get; set; }
    }
}
