/*
 * Defines three package types, each under three interchangeable names that share the values 1, 2
 * and 3.
 */
namespace VELRINIX.PEIS.WebFramework.Enums
{
    /// <summary>
    /// 套餐类型（MedicalPlanTypeDTO.PackageType）
    /// </summary>
    public enum PackageTypeEnum
    {
        男用套餐 = 1,
        NanXing = 1,
        MeToWomen = 1,
        女用套餐 = 2,
        NvXing = 2,
        WomenToMe = 2,
        男女通用套餐 = 3,
        Both = 3,
        TeMian = 3
    }
}
