/*
 * One menu entry held as plain strings: id, display name, target URL, parent id and type, with no
 * change notification.
 */
namespace VELRINIX.PEIS.PEClient.Model.Menu
{
    /// <summary>
    /// 菜单
    /// </summary>
    public class SysMenuModel
    {
        public string Id { get; set; }
        public string MenuName { get; set; }
        public string MenuUrl { get; set; }
        public string ParentId { get; set; }
        public string MenuType { get; set; }
    }
}
