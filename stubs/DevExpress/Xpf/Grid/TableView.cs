// Stand-in for DevExpress.Xpf.Grid.TableView (a GridControl's table layout): a plain object that
// GridControl.View holds; the DataGrid shows its rows as a table.
using System.Windows;

namespace DevExpress.Xpf.Grid
{
    public class TableView : DependencyObject
    {
    }
}
