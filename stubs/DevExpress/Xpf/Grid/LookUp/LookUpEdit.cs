// Stand-in for DevExpress.Xpf.Grid.LookUp.LookUpEdit: the ComboBoxEdit stand-in (WPF's ComboBox),
// whose SelectedItem is the chosen row.
using DevExpress.Xpf.Editors;

namespace DevExpress.Xpf.Grid.LookUp
{
    public class LookUpEdit : ComboBoxEdit
    {
    }
}
