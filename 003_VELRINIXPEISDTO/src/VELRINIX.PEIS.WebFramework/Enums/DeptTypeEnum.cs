namespace VELRINIX.PEIS.WebFramework.Enums
{
    /// <summary>
    /// 科室类型（DepartmentCodeDTO.DeptType）
    /// </summary>
    public enum DeptTypeEnum
    {
        检查科室 = 1,
        DeptTypeExam = 1,
        检验科室 = 2,
        DeptTypeCheck = 2,
        /// <summary>
        /// 内科
        /// </summary>
        Internal = 3,
        /// <summary>
        /// 外科
        /// </summary>
        Surgery = 4,
        /// <summary>
        /// 超声
        /// </summary>
        Ultrasound = 5
    }
}
