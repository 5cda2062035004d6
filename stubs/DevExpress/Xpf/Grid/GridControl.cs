// Stand-in for DevExpress.Xpf.Grid.GridControl: WPF's DataGrid; View holds the TableView that XAML sets.
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    public class GridControl : DataGrid
    {
        public TableView View { get; set; }
    }
}
