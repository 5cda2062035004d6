using System;

namespace VELRINIX.PEIS.DTO.BookingSystem.PE.Statistics
{
    /// <summary>
    /// 腰臀比统计DTO
    /// </summary>
   public class WaistHipStatisticsDTO
    {
        /// <summary>
        /// 体检编号
        /// </summary>
        public string PECode { get; set; }
        /// <summary>
        /// 体检人姓名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 性别
        /// </summary>
        public string Sex { get; set; }
        /// <summary>
        /// 年龄
        /// </summary>
        public string Age { get; set; }
        /// <summary>
        /// 联系方式
        /// </summary>
        public string ContactNumber { get; set; }
        /// <summary>
        /// 等级日期
        /// </summary>
       public DateTime RegisterDate { get; set; }
        /// <summary>
        /// 状况
        /// </summary>
       public string Status { get; set; }
    }
}
