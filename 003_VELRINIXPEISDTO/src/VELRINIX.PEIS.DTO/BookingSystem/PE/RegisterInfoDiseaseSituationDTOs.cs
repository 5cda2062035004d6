namespace VELRINIX.PEIS.DTO.BookingSystem.PE
{
    public class RegisterInfoDiseaseSituationDTOs
    {
    }
}
