namespace VELRINIX.PEIS.DTO.BookingSystem.PE
{
    /// <summary>
    /// 体检人疾病情况
    /// </summary>
    public class RegisterInfoDiseaseSituationDTO
    {
        public string DiseaseCode { get; set; }
    }
}
