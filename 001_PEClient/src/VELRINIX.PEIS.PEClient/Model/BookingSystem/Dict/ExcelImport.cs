namespace VELRINIX.PEIS.PEClient.Model.BookingSystem.Dict
{
    /// <summary>
    /// 团体预约导入的一行
    /// </summary>
    public class ExcelImport
    {
    }
}
