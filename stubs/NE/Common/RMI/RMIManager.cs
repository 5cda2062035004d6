// Stand-in for NE's RMIManager: holds the proxy mode through which the NE libraries reach their
// services ("DllMode": in process). The report stand-in records it in each prepared report.
namespace NE.Common.RMI
{
    public static class RMIManager
    {
        /// <summary>
        /// How the NE libraries call their services; the callers set "DllMode".
        /// </summary>
        public static string ProxyMode { get; set; }
    }
}
