namespace VELRINIX.PEIS.WebFramework.Enums
{
    /// <summary>
    /// 检查类型（MedicalRegisterDTO.CheckType）
    /// </summary>
    public enum CheckTypeEnum
    {
        /// <summary>
        /// 普通体检
        /// </summary>
        Normal = 1,
        PE = 1,
        /// <summary>
        /// 职业病体检
        /// </summary>
        职业病 = 2,
        职业病体检 = 2,
        职业健康检查 = 2,
        Occupational = 2,
        OccupationalDisease = 2,
        OD = 2,
        /// <summary>
        /// 团体体检
        /// </summary>
        团检 = 3,
        Group = 3,
        /// <summary>
        /// 初检
        /// </summary>
        FirstExamination = 4,
        /// <summary>
        /// 表格登记
        /// </summary>
        Table = 5
    }
}
