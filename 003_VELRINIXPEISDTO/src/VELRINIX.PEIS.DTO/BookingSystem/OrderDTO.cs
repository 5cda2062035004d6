namespace VELRINIX.PEIS.DTO.BookingSystem
{
    public class OrderDTO
    {
    }
}
