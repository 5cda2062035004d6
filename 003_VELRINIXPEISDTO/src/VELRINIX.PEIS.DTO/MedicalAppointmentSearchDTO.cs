namespace VELRINIX.PEIS.DTO
{
    public class MedicalAppointmentSearchDTO
    {
    }
}
