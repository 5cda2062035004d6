namespace VELRINIX.PEIS.WebFramework.Enums
{
    /// <summary>
    /// 登记类型（MedicalRegisterDTO.RegisterType），1 健康体检，2 职业病体检，与 VELRINIX.PEIS.DTO.Enum.RegisterTypeEnum 一致
    /// </summary>
    public enum RegisterTypeEnum
    {
        /// <summary>
        /// 健康体检
        /// </summary>
        Normal = 1,
        /// <summary>
        /// 职业病体检
        /// </summary>
        zybDetection = 2,
        /// <summary>
        /// 健康证
        /// </summary>
        HealthCertificates = 3,
        健康证 = 3,
        PublicHealthCertificate = 3,
        /// <summary>
        /// 公务员
        /// </summary>
        CivilServant = 4,
        公务员 = 4,
        团检 = 5,
        单位划价 = 6,
        /// <summary>
        /// 资格
        /// </summary>
        Qualify = 7,
        /// <summary>
        /// 免费
        /// </summary>
        Free = 8,
        /// <summary>
        /// 医检
        /// </summary>
        MedicalTest = 9,
        进入医检 = 9,
        /// <summary>
        /// 体育
        /// </summary>
        SportsRegister = 10,
        /// <summary>
        /// 目标产业核酸
        /// </summary>
        TargetedIndustrialNucleicAcid = 11
    }
}
