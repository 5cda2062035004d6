using System;

namespace VELRINIX.PEIS.DTO.BookingSystem.PE.FollowUp
{
   /// <summary>
   /// FollowUpDate and RegisterDate are non-nullable, so an unset value reads as DateTime.MinValue
   /// rather than null.
   /// </summary>
   public class FollowUpRecordDTO
    {
        public long Id { set; get; }

        public string PECode { set; get; }
        /// <summary>
        /// 内容
        /// </summary>
        public string Content { set; get; }
        /// <summary>
        /// 日期
        /// </summary>
        public DateTime FollowUpDate { set; get; }
        /// <summary>
        /// 人员
        /// </summary>
        public string Registrant { set; get; }
        /// <summary>
        /// 登记日期
        /// </summary>
        public DateTime RegisterDate { set; get; }
    }
}
