using System;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// Staff account with login, department and permission fields. The *Txt properties are computed
    /// from their coded fields for display and store nothing themselves.
    /// </summary>
    public class HREmployeeDTO
    {

        /// <summary>
        /// 员工工号(OperatorCode)
        /// </summary>
        public string EmployeeJobNumber { set; get; }
        /// <summary>
        /// 员工姓名（OperatorName）
        /// </summary>
        public string EmployeeName { set; get; }
        /// <summary>
        /// 性别（Sex）
        /// </summary>
        public int EmployeeSex { set; get; }

        /// <summary>
        /// Display text for EmployeeSex. 1 maps to 男 and 2 maps to 女. Any other value, including
        /// the default 0, maps to 未知.
        /// </summary>
        public string EmployeeSexTxt {
            get {
                if (EmployeeSex==1)
                {
                    return "男";
                }
                if (EmployeeSex == 2)
                {
                    return "女";
                }
                return "未知";
            }
            // Assignments are accepted and ignored, so the text always follows EmployeeSex.
            set { }
        }

        /// <summary>
        /// 设置的科室（DeptAuthority）
        /// </summary>
        public string SettingUpDepartments { set; get; }
        /// <summary>
        /// 用户名对应密码
        /// </summary>
        public string Password { set; get; }
        /// <summary>
        /// 员工职称（StaffTitle）
        /// </summary>
        public decimal StaffTitle { set; get; }
        /// <summary>
        /// 员工职位（EmployeePosition）
        /// </summary>
        public string EmployeePosition { set; get; }
        /// <summary>
        /// 有效标志： 0有效，无效（Sign）
        /// </summary>
        public string Sign { set; get; }

        /// <summary>
        /// Only the exact string "0" reads as 有效. Null, empty or any other code reads as 无效.
        /// </summary>
        public string SignTxt
        {
            get
            {
                if (Sign == "0")
                {
                    return "有效";
                }
                return "无效";
            }
            // Ignored setter, as for EmployeeSexTxt. Setting SignTxt never changes Sign.
            set { }
        }
        /// <summary>
        /// 组合修订人（CombinationModifier）
        /// </summary>
        public string GroupModifier { set; get; }
        /// <summary>
        /// 组合修订日期(CombinationModificationDate)
        /// </summary>
        public DateTime CombinationModificationDate { set; get; }
        /// <summary>
        /// 总检查视范围(GeneralInspectionAuthority)
        /// </summary>
        public string GeneralInspectionAuthority { set; get; }
        /// <summary>
        /// 审核权限(AuditPower)
        /// </summary>
        public string AuditPower { set; get; }
        /// <summary>
        /// 菜单(Menu)
        /// </summary>
        public string MENU { set; get; }
        /// <summary>
        /// 0流水、1唯一码（MarkingMode）
        /// </summary>
        public int MarkingMode { set; get; }
        /// <summary>
        /// 合并登记编码（MergerRegistration）
        /// </summary>
        public string MergerRegistration { set; get; }

        /// <summary>
        /// 拼音简码（PinyinAbbreviation）
        /// </summary>
        public string PinyinAbbreviation { set; get; }
        /// <summary>
        /// 图片路径(PicturePath)
        /// </summary>
        public string PicturePath { set; get; }
        /// <summary>
        /// 科室编码(ADMINISTRATIVE_DEPT_CODE)
        /// </summary>
        public string AdministrativeDeptCode { set; get; }
    }


}
