// Stand-in for the Eloam document camera SDK (EloamDllDemo.EloamDll). A plain stand-in with one virtual
// camera (type 1, index 0): InitDevs reports it as attached, videos and snapshots can be made from it,
// and a snapshot's image is a blank image. Handles are reference-counted objects kept here.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace EloamDllDemo
{
    public static class EloamDll
    {
        private const int VideoDeviceType = 1;
        private const int VirtualDeviceIndex = 0;
        private const string VirtualDeviceName = "Virtual document camera";
        private const int Success = 1;
        private const int Failure = 0;

        private static readonly Dictionary<long, Handle> Handles = new Dictionary<long, Handle>();
        private static readonly object Sync = new object();
        private static long _nextHandle;

        private sealed class Handle
        {
            public int References = 1;
            public object Target;
        }

        private sealed class Device
        {
            public int Index;
        }

        private sealed class Video
        {
            public IntPtr Device;
        }

        private sealed class View
        {
            public string Text;
            public uint TextColor;
            public IntPtr Video;
            public IntPtr Image;
        }

        private sealed class Snap
        {
            public IntPtr Device;
            public IntPtr Image;
        }

        /// <summary>
        /// A blank (white) image of the camera's size.
        /// </summary>
        private sealed class Image
        {
            public int Width = 640;
            public int Height = 480;
        }

        #region Global

        /// <summary>
        /// Creates a view that shows videos and images in the given window.
        /// </summary>
        public static IntPtr EloamGlobal_CreateView(IntPtr window, IntPtr area, int userData)
        {
            return Add(new View());
        }

        /// <summary>
        /// Starts watching the devices: the callback hears of every device attached or removed; the virtual
        /// camera is reported attached at once.
        /// </summary>
        public static int EloamGlobal_InitDevs(ELOAM_DEVCHANGECALLBACK callback, IntPtr userData)
        {
            callback?.Invoke(VideoDeviceType, VirtualDeviceIndex, 1, userData);
            return Success;
        }

        public static int EloamGlobal_VideoCapInit()
        {
            return Success;
        }

        public static int EloamGlobal_InitFaceDetect()
        {
            return Success;
        }

        /// <summary>
        /// Opens the device of the given type and index (only the virtual camera: type 1, index 0).
        /// </summary>
        public static IntPtr EloamGlobal_CreateDevice(int type, int index)
        {
            if (type != VideoDeviceType || index != VirtualDeviceIndex)
            {
                return IntPtr.Zero;
            }
            return Add(new Device { Index = index });
        }

        /// <summary>
        /// Frees a string that a function of this SDK returned.
        /// </summary>
        public static void EloamGlobal_DestroyString(IntPtr text)
        {
            if (text != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(text);
            }
        }

        #endregion

        #region Device

        /// <summary>
        /// The device's name, as a native string (read it with Marshal.PtrToStringAuto, free it with
        /// EloamGlobal_DestroyString).
        /// </summary>
        public static IntPtr EloamDevice_GetFriendlyName(IntPtr device)
        {
            return Get<Device>(device) == null ? IntPtr.Zero : Marshal.StringToHGlobalAuto(VirtualDeviceName);
        }

        public static int EloamDevice_GetIndex(IntPtr device)
        {
            var target = Get<Device>(device);
            return target == null ? -1 : target.Index;
        }

        public static void EloamDevice_Release(IntPtr device)
        {
            Release(device);
        }

        /// <summary>
        /// Opens a video of the device; the callbacks and options are not used by the stand-in.
        /// </summary>
        public static IntPtr EloamDevice_CreateVideo(IntPtr device, int resolution, int subtype, Delegate arrivalCallback, IntPtr arrivalUserData,
            Delegate touchCallback, IntPtr touchUserData, int option1, int option2)
        {
            if (Get<Device>(device) == null)
            {
                return IntPtr.Zero;
            }
            return Add(new Video { Device = AddReference(device) });
        }

        /// <summary>
        /// Makes a snapshot taker for the device.
        /// </summary>
        public static IntPtr EloamDevice_CreateSnap(IntPtr device, IntPtr userData, int flags)
        {
            if (Get<Device>(device) == null)
            {
                return IntPtr.Zero;
            }
            return Add(new Snap { Device = AddReference(device) });
        }

        #endregion

        #region Video, view, snapshot, image

        /// <summary>
        /// The video's device (one more reference: release it with EloamDevice_Release).
        /// </summary>
        public static IntPtr EloamVideo_GetDevice(IntPtr video)
        {
            var target = Get<Video>(video);
            return target == null ? IntPtr.Zero : AddReference(target.Device);
        }

        public static void EloamVideo_Release(IntPtr video)
        {
            Release(video);
        }

        /// <summary>
        /// Shows the video in the view; the callback hears that it was attached.
        /// </summary>
        public static int EloamView_SelectVideo(IntPtr view, IntPtr video, ELOAM_ATTACHCALLBAK callback, IntPtr userData)
        {
            var target = Get<View>(view);
            if (target == null || Get<Video>(video) == null)
            {
                return Failure;
            }
            target.Video = video;
            callback?.Invoke(video, 0, view, 0, userData);
            return Success;
        }

        /// <summary>
        /// Shows a text (null: none) in the view, in the given colour (0x00BBGGRR).
        /// </summary>
        public static int EloamView_SetText(IntPtr view, string text, uint color)
        {
            var target = Get<View>(view);
            if (target == null)
            {
                return Failure;
            }
            target.Text = text;
            target.TextColor = color;
            return Success;
        }

        public static int EloamView_SetImage(IntPtr view, IntPtr image)
        {
            var target = Get<View>(view);
            if (target == null || Get<Image>(image) == null)
            {
                return Failure;
            }
            target.Image = image;
            return Success;
        }

        /// <summary>
        /// Takes a snapshot within the timeout (milliseconds): the virtual camera's is a blank image.
        /// </summary>
        public static int EloamSnap_Snap(IntPtr snap, int timeout)
        {
            var target = Get<Snap>(snap);
            if (target == null)
            {
                return Failure;
            }
            if (target.Image != IntPtr.Zero)
            {
                Release(target.Image);
            }
            target.Image = Add(new Image());
            return Success;
        }

        /// <summary>
        /// The last snapshot's image (one more reference: release it with EloamImage_Release).
        /// </summary>
        public static IntPtr EloamSnap_GetImage(IntPtr snap)
        {
            var target = Get<Snap>(snap);
            return target == null || target.Image == IntPtr.Zero ? IntPtr.Zero : AddReference(target.Image);
        }

        public static void EloamImage_Release(IntPtr image)
        {
            Release(image);
        }

        #endregion

        #region Handles

        private static IntPtr Add(object target)
        {
            lock (Sync)
            {
                var id = ++_nextHandle;
                Handles[id] = new Handle { Target = target };
                return new IntPtr(id);
            }
        }

        private static T Get<T>(IntPtr handle) where T : class
        {
            lock (Sync)
            {
                return Handles.TryGetValue(handle.ToInt64(), out var entry) ? entry.Target as T : null;
            }
        }

        private static IntPtr AddReference(IntPtr handle)
        {
            lock (Sync)
            {
                if (!Handles.TryGetValue(handle.ToInt64(), out var entry))
                {
                    return IntPtr.Zero;
                }
                entry.References++;
                return handle;
            }
        }

        private static void Release(IntPtr handle)
        {
            object released = null;
            lock (Sync)
            {
                if (handle == IntPtr.Zero || !Handles.TryGetValue(handle.ToInt64(), out var entry))
                {
                    return;
                }
                if (--entry.References == 0)
                {
                    Handles.Remove(handle.ToInt64());
                    released = entry.Target;
                }
            }
            // An object going away lets go of the handles it holds.
            switch (released)
            {
                case Video video:
                    Release(video.Device);
                    break;
                case Snap snap:
                    Release(snap.Device);
                    Release(snap.Image);
                    break;
            }
        }

        #endregion
    }
}
