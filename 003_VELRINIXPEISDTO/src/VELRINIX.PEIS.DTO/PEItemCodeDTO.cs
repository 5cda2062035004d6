namespace VELRINIX.PEIS.DTO
{
    public class PEItemCodeDTO
    {
    }
}
