/*
 * Item kinds use the codes 1, 2 and 5, so casting 3 or 4 gives an unnamed value.
 */
namespace VELRINIX.PEIS.DTO.Enum
{
    /// <summary>
    /// 项目类型
    /// </summary>
    public enum ProjectTypeEnum
    {
        套餐 = 1,
        细项 = 2,
        分组 = 5
    }
}
