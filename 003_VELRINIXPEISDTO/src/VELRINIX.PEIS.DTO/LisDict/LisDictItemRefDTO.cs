/*
 * Declares an empty public class with no properties or behaviour.
 */
namespace VELRINIX.PEIS.DTO.LisDict
{
    public class LisDictItemRefDTO
    {
    }
}
