/*
 * Five conclusion codes, running from 12001 to 12005 rather than from zero.
 */
using System;

namespace VELRINIX.PEIS.DTO.Enum
{
    public enum BadrsnsResultType
    {
        目前未见异常 =12001,
        复查 = 12002,
        疑似职业病= 12003,
        职业禁忌证=12004,
        其他疾病或异常 = 12005,
    }
}
