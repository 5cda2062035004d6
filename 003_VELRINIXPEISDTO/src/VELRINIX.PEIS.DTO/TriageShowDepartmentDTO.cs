namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// Has the same members as FastRegisteredDepartmentSettingDTO but is a distinct type, so
    /// neither converts implicitly to the other.
    /// </summary>
    public class TriageShowDepartmentDTO
    {
        /// <summary>
        /// 配置的科室Id集合
        /// </summary>
        public string ConfigIDs { get; set; }

        /// <summary>
        /// 配置的科室名称集合
        /// </summary>
        public string ConfigNames { get; set; }

        /// <summary>
        /// 当前所在诊室Id
        /// </summary>
        public string RoomId { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }
}
