using System;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// Person summary for the appointment screens, sharing PersonnelNumber with
    /// AppointmentRecordDTO. Sex and Age are decimal here, while other DTOs keep them as int or
    /// string, so convert them when copying.
    /// </summary>
    public class PatientInfoDTO
    {
        /// <summary>
        /// 人员表序号(PersonnelNumber)
        /// </summary>
        public decimal PersonnelNumber { set; get; }
        /// <summary>
        /// 名字(Name)
        /// </summary>
        public string Name { set; get; }
        /// <summary>
        /// 性别(Sex)
        /// </summary>
        public decimal Sex { set; get; }
        /// <summary>
        /// 年龄(Age)
        /// </summary>
        public decimal Age { set; get; }
        /// <summary>
        /// 出生日期(Birthday)
        /// </summary>
        public DateTime Birthday { set; get; }
        /// <summary>
        /// 费用混合(FeeMix)
        /// </summary>
        public string FeeMix { set; get; }
        /// <summary>
        /// 登记日期(DateOfRegistration)
        /// </summary>
        public DateTime DateOfRegistration { set; get; }
        /// <summary>
        /// 登记人(Registrant)
        /// </summary>
        public string Registrant { set; get; }

    }
}
