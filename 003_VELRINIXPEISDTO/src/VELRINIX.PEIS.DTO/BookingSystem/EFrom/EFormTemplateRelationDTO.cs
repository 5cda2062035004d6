namespace VELRINIX.PEIS.DTO.BookingSystem.EFrom
{
    public class EFormTemplateRelationDTO
    {
    }
}
