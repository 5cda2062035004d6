/*
 * Gives many names to just two values, 1 and 2. Aliases of the same value compare equal, so
 * turning a value back into a name may yield any of its aliases.
 */
namespace VELRINIX.PEIS.WebFramework.Enums
{
    /// <summary>
    /// 检查类型（MedicalRegisterDTO.CheckType）：登记保存"1"或"2"，各画面以不同的名称读写同一个值
    /// </summary>
    public enum CheckTypeEnum
    {
        /// <summary>
        /// 健康体检：个人、体检登记的保存与保存信息，团检预约登记，多开登记（"1"）
        /// </summary>
        Normal = 1,
        PE = 1,
        FirstExamination = 1,
        团检 = 1,
        Group = 1,
        /// <summary>
        /// 职业病体检：职业病登记的保存与保存信息（(CheckTypeEnum)2），医生问诊、结果录入、总检、弃检登记读取
        /// </summary>
        职业病 = 2,
        职业病体检 = 2,
        职业健康检查 = 2,
        Occupational = 2,
        OccupationalDisease = 2,
        OD = 2,
        Table = 2
    }
}
