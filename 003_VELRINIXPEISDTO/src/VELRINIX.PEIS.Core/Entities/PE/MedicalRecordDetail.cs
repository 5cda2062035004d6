namespace VELRINIX.PEIS.Core.Entities.PE
{
    /// <summary>
    /// 体检明细记录
    /// </summary>
    public class MedicalRecordDetail
    {
    }
}
