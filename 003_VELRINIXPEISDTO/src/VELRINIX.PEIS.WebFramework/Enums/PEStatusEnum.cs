namespace VELRINIX.PEIS.WebFramework.Enums
{
    /// <summary>
    /// 体检状态（MedicalRegisterDTO.PEStatus）
    /// </summary>
    public enum PEStatusEnum
    {
        全部 = -1,
        未检 = 0,
        在检 = 1,
        待总检 = 2,
        已总检 = 3,
        已审核 = 4,
        已打印 = 5
    }
}
