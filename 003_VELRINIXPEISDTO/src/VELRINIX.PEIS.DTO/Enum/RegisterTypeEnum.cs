/*
 * Two registration kinds, and zero, an enum's default, names neither of them.
 */
using System;

namespace VELRINIX.PEIS.DTO.Enum
{
    /// <summary>
    /// 登记类型，1为健康体检，2为职业病体检
    /// </summary>
    public enum RegisterTypeEnum
    {
        健康体检 = 1,
        职业病体检 = 2
    }
}
