namespace VELRINIX.PEIS.DTO.BookingSystem.PE.Statistics
{
    /// <summary>
    /// 检查科室统计DTO
    /// </summary>
   public class ItemDeptStatisticsDTO
    {/// <summary>
     /// 项目科室名称
     /// </summary>
        public string ItemDeptName { get; set; }
        /// <summary>
        /// 项目科室编码
        /// </summary>
        public string ItemDeptCode { get; set; }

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
