namespace VELRINIX.PEIS.DTO.BookingSystem.PE.Statistics
{
   /// <summary>
   /// All counts are strings, so parse them before any arithmetic or numeric comparison.
   /// </summary>
   public class ItemsStatisticsDTO
    {
        /// <summary>
        /// 项目名称
        /// </summary>
        public string ItemsName { get; set; }
        /// <summary>
        /// 项目原编码
        /// </summary>
        public string ItemsCode { get; set; }

        /// <summary>
        /// 人数
        /// </summary>
        public string PeopleNumber { get; set; }
        /// <summary>
        /// 检查完成人数
        /// </summary>
        public string CompletePeopleNumber { get; set; }
        /// <summary>
        /// 检查未完成人数
        /// </summary>
        public string NotFinishedPeopleNumber { get; set; }

        /// <summary>
        /// 弃检人数
        /// </summary>
        public string AbandonPeopleNumber { get; set; }

    }
}
