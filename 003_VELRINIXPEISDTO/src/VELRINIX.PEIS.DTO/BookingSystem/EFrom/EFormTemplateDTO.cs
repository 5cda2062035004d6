namespace VELRINIX.PEIS.DTO.BookingSystem.EFrom
{
    public class EFormTemplateDTO
    {
    }
}
