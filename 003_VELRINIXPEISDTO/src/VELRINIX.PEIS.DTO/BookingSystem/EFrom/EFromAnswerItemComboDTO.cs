namespace VELRINIX.PEIS.DTO.BookingSystem.EFrom
{
    public class EFromAnswerItemComboDTO
    {
    }
}
