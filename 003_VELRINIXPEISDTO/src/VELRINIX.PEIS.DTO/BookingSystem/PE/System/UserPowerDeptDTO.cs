/*
 * Grants the employee with EmployeeJobNumber access to one department, giving the department's
 * code, name and display order. SerialNumber is a decimal.
 */
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;

namespace VELRINIX.PEIS.DTO.BookingSystem.PE.System
{
    public class UserPowerDeptDTO
    {
        public decimal SerialNumber { get; set; }
        public string EmployeeJobNumber { get; set; }
        public string DeptCode { get; set; }
        public string DisplayOrder { get; set; }
        public string DeptName { get; set; }
    }
}
