namespace VELRINIX.PEIS.PEClient.Model.Menu
{
    /// <summary>
    /// 子菜单项
    /// </summary>
    public class SubItemModel
    {
    }
}
