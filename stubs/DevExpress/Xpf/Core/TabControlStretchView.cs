// Stand-in for DevExpress.Xpf.Core.TabControlStretchView (the DXTabControl view with stretched tab
// headers): a plain object that DXTabControl.View holds.
using System.Windows;

namespace DevExpress.Xpf.Core
{
    public class TabControlStretchView : DependencyObject
    {
    }
}
