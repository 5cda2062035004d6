/*
 * Extends the registration search record with a single disease code for each person.
 */
namespace VELRINIX.PEIS.DTO.BookingSystem.PE
{
    /// <summary>
    /// 体检人疾病情况：体检人的登记查询信息（团体统计报告的命令按 RegisterInfoSearchDTO 取用）及其疾病编码
    /// </summary>
    public class RegisterInfoDiseaseSituationDTO : RegisterInfoSearchDTO
    {
        public string DiseaseCode { get; set; }
    }
}
