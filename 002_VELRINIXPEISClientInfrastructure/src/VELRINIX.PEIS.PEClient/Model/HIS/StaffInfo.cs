/*
 * Plain, string-only record for one HIS staff member; each property stays null until set.
 */
namespace VELRINIX.PEIS.PEClient.Model.HIS
{
    /// <summary>
    /// 员工信息
    /// </summary>
    public class StaffInfo
    {
        public string staff_no { get; set; }
        public string name { get; set; }
        public string sex_kind { get; set; }
        public string name_employe_no { get; set; }
        public string spell_code { get; set; }
    }
}
