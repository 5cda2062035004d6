namespace VELRINIX.PEIS.WebFramework.Enums
{
    /// <summary>
    /// 危害因素结论类型（BadrsnsResultDTO.CodeType）
    /// </summary>
    public enum BadrsnsResultType
    {
        /// <summary>
        /// 目前未见异常
        /// </summary>
        正常 = 12001,
        NoAbnormalityWasFound = 12001,
        /// <summary>
        /// 复查
        /// </summary>
        复查 = 12002,
        Review = 12002,
        /// <summary>
        /// 疑似职业病
        /// </summary>
        疑似 = 12003,
        Suspected = 12003,
        /// <summary>
        /// 职业禁忌证
        /// </summary>
        禁忌 = 12004,
        Contraindications = 12004,
        /// <summary>
        /// 其他疾病或异常
        /// </summary>
        其他 = 12005,
        OtherDiseases = 12005
    }
}
