/*
 * Gives one registration type's name with its head count, which is held as text.
 */
namespace VELRINIX.PEIS.DTO.BookingSystem.PE.Statistics
{
    public class RegistrationTypeStatisticsDTO
    {
        /// <summary>
        /// 登记科室名称
        /// </summary>
        public string RegistrationTypeName { get; set; }

        /// <summary>
        /// 人数
        /// </summary>
        public string PeopleNumber { get; set; }
  
    }
}
