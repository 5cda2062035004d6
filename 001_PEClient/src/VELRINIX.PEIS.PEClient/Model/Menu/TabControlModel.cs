/*
 * A main-window tab: header text plus any object as its content.
 */
namespace VELRINIX.PEIS.PEClient.Model.Menu
{
    /// <summary>
    /// 主窗口选项卡
    /// </summary>
    public class TabControlModel
    {
        public string Header { get; set; }
        public object Content { get; set; }
    }
}
