// Stand-ins for DevExpress namespaces that the client's files import (using) but whose types they do
// not use: each holds one internal marker class, so that the namespace exists and the using compiles.
namespace DevExpress.Data
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.Data.Async.Helpers
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.Data.Filtering
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.Mvvm.Internal
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.Mvvm.Native
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.Mvvm.POCO
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.Mvvm.UI.ModuleInjection
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.Utils
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.Utils.Svg
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.Xpf.Accordion
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.Xpf.Core.Native
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.Xpf.Docking
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.Xpf.Editors.Helpers
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.Xpf.LayoutControl
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.Xpf.Printing
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.Xpf.WindowsUI.Base
{
    internal static class NamespaceMarker
    {
    }
}
