/*
 * Carries a HIS department's code, name and spell code as strings.
 */
namespace VELRINIX.PEIS.PEClient.Model.HIS
{
    /// <summary>
    /// 科室信息
    /// </summary>
    public class DeptInfo
    {
        public string dept_code { get; set; }
        public string dept_name { get; set; }
        public string spell_code { get; set; }
    }
}
