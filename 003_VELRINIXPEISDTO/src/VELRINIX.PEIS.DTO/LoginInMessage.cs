namespace VELRINIX.PEIS.DTO
{
    public class LoginInMessage
    {
    }
}
