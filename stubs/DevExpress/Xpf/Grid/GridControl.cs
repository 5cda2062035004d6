// Stand-in for DevExpress.Xpf.Grid.GridControl: WPF's DataGrid without its new-item row (a DevExpress grid has none);
// View holds the TableView that XAML sets.
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    public class GridControl : DataGrid
    {
        public GridControl()
        {
            CanUserAddRows = false;
        }

        public TableView View { get; set; }
    }
}
