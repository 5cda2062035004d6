using System;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// Appointment header for one person. AppointmentNumber identifies the appointment and
    /// PersonnelNumber links it to the person row. AppointmentStatus holds the codes 0 to 3 as a
    /// decimal.
    /// </summary>
    public class AppointmentRecordDTO
    {
        /// <summary>
        /// 预约序号（AppointmentNumber）
        /// </summary>
        public decimal AppointmentNumber { set; get; }

        /// <summary>
        /// 人员表序号（PersonnelNumber）
        /// </summary>
        public decimal PersonnelNumber { set; get; }

        /// <summary>
        /// 体检日期（AppointmentDateOfPhysicalExamination）
        /// </summary>
        public DateTime AppointmentDateOfPhysicalExamination { set; get; }

        /// <summary>
        /// 预约时间（TimeOfAppointment）
        /// </summary>
        public DateTime TimeOfAppointment { set; get; }

        /// <summary>
        /// 预约状态：0:未到诊/1:正在体检/2:完成体检/3:报告领取（AppointmentStatus）
        /// </summary>
        public decimal AppointmentStatus { set; get; }

        /// <summary>
        /// 登记人（用户登录名）（Registrant）
        /// </summary>
        public string Registrant { set; get; }

    }


}
