namespace VELRINIX.PEIS.WebFramework.Enums
{
    /// <summary>
    /// 体检状态下拉列表的值：全部=0，其余为 MedicalRegisterDTO.PEStatus + 1（与 CentralizedManagementViewModel 的状态列表一致）
    /// </summary>
    public enum PEStatusEnum
    {
        全部 = 0,
        未检 = 1,
        在检 = 2,
        待总检 = 3,
        已总检 = 4,
        已审核 = 5,
        已打印 = 6
    }
}
