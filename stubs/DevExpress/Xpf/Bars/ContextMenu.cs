// Stand-in for DevExpress.Xpf.Bars.ContextMenu, which a file names in a using alias: WPF's ContextMenu.
namespace DevExpress.Xpf.Bars
{
    public class ContextMenu : System.Windows.Controls.ContextMenu
    {
    }
}
