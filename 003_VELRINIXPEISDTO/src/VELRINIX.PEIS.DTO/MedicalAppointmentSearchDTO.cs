/*
 * Carries the start and end times that bound an individual appointment search.
 */
using System;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// 个检预约查询条件
    /// </summary>
    public class MedicalAppointmentSearchDTO
    {
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
    }
}
