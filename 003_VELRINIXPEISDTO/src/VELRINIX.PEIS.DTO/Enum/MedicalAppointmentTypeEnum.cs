namespace VELRINIX.PEIS.DTO.Enum
{
    /// <summary>
    /// 看医生类型，
    /// 0 未登记 ，1已登记
    /// </summary>
    public enum MedicalAppointmentTypeEnum
    {
        /// <summary>
        /// 未登记 is 0, which is also the value of an unset field of this type.
        /// </summary>
        未登记 = 0,
        已登记 = 1
    }
}
