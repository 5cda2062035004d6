/*
 * Two exam categories, ordinary as 1 and special as 2, with no zero.
 */
namespace VELRINIX.PEIS.DTO.Enum
{
    public enum PECategoryType
    {
       普通体检 = 1,
       特殊体检 = 2,
    }
}
