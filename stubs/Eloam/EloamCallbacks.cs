// Stand-in for the Eloam SDK's callback types that the project's camera view model passes in.
using System;

namespace EloamDllDemo
{
    /// <summary>
    /// Device change: type 1 is a video device; dbt 1 attached, 2 removed; idx is the device's index.
    /// </summary>
    public delegate void ELOAM_DEVCHANGECALLBACK(int type, int idx, int dbt, IntPtr userData);

    /// <summary>
    /// A video was attached to a view (videoId and viewId 0 for the first).
    /// </summary>
    public delegate void ELOAM_ATTACHCALLBAK(IntPtr video, int videoId, IntPtr view, int viewId, IntPtr userData);
}
