// Stand-in for DevExpress.Xpf.Core.SimpleButton: WPF's Button.
using System.Windows.Controls;

namespace DevExpress.Xpf.Core
{
    public class SimpleButton : Button
    {
    }
}
