namespace VELRINIX.PEIS.WebFramework.Enums
{
    /// <summary>
    /// 科室类型（DepartmentCodeDTO.DeptType，科室类型字典 KSLX）：1 检验科室，2 检查科室，3 功能科室
    /// </summary>
    public enum DeptTypeEnum
    {
        检验科室 = 1,
        DeptTypeCheck = 1,
        检查科室 = 2,
        DeptTypeExam = 2,
        /// <summary>
        /// 内科（检查科室）
        /// </summary>
        Internal = 2,
        /// <summary>
        /// 外科（检查科室）
        /// </summary>
        Surgery = 2,
        /// <summary>
        /// 超声（功能科室）
        /// </summary>
        Ultrasound = 3
    }
}
