namespace VELRINIX.PEIS.DTO.BookingSystem.SystemConfig
{
    public class ServiceConfigDTO
    {
    }
}
