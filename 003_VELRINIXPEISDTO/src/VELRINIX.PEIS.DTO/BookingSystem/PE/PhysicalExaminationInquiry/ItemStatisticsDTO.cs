namespace VELRINIX.PEIS.DTO.BookingSystem.PE.PhysicalExaminationInquiry
{
   /// <summary>
   /// Quantity, Price and TotalPrice are strings, so parse them before any sum or product; joining
   /// them as text would not add them.
   /// </summary>
   public class ItemStatisticsDTO
    {
        /// <summary>
        /// 项目名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public string Quantity { get; set; }
        /// <summary>
        /// 单价
        /// </summary>
        public string Price { get; set; }
        /// <summary>
        /// 总和
        /// </summary>
        public string TotalPrice { get; set; }
        /// <summary>
        /// 执行科室
        /// </summary>
        public string ExecutiveDepartment { get; set; }
    }
}
