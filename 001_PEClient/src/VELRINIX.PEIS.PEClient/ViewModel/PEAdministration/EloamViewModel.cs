/*
 * Drives a camera through native Eloam calls for a WPF view model. init creates the native view on
 * a picture handle, registers the device-change callback and sets up video capture and face
 * detection. The callback keeps m_vDevice and the bound selectDevice list in step as cameras are
 * plugged in or removed. openVideo previews the first device in the view, shoot shows one snapshot
 * from it, and closeVideo_Click ends the preview. init must run before any command or callback,
 * because it creates the device list and the view handle.
 */
using DevExpress.Mvvm;
using EloamDllDemo;
using GalaSoft.MvvmLight.Command;
using VELRINIX.PEIS.PEClient.View.PEAdministration;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Timers;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    /// <summary>
    /// 艾领相机业务层
    /// </summary>
    public class EloamViewModel : DevExpress.Mvvm.ViewModelBase
    {
        #region 构造函数
        public EloamViewModel()
        {

        }
        #endregion

        #region 界面属性
        /// <summary>
        /// Names shown to the UI; position i always matches m_vDevice[i], so a device can be
        /// removed by position.
        /// </summary>
        private ObservableCollection<string> _selectDevice = new ObservableCollection<string>();
        /// <summary>
        /// 绑定相机设备
        /// </summary>
        public ObservableCollection<string> selectDevice
        {
            get => _selectDevice;
            set
            {
                _selectDevice = value;
                RaisePropertyChanged("selectDevice");
            }
        }
        /// <summary>
        /// Native view created in init; openVideo, shoot and closeVideo_Click all draw into it.
        /// </summary>
        private IntPtr m_hView;
        private IntPtr m_hThumb;
        private List<IntPtr> m_vDevice;  // 设备列表
        /// <summary>
        /// Current preview stream, or IntPtr.Zero when no preview is open; closeVideo_Click resets
        /// it.
        /// </summary>
        private IntPtr m_hVideo;
        private IntPtr m_cap;
        private IntPtr m_hImageTemp;   // 临时图片句柄 用来保存当前播放视频的快照
        private System.Timers.Timer timer;
        private int timer_value = 0;
        private IntPtr handle;
        /// <summary>
        /// OCX 初始化
        /// </summary>
        /// <param name="intPtr"></param>
        /// <param name="imgPicture"></param>
        public void init(IntPtr intPtr, IntPtr imgPicture)
        {
            // 存储设备序列
            m_vDevice = new List<IntPtr>();
            // Clearing the names here keeps both lists empty and in step, since m_vDevice was just
            // recreated.
            selectDevice.Clear();
            handle = intPtr;
            m_hView = EloamDllDemo.EloamDll.EloamGlobal_CreateView(imgPicture, IntPtr.Zero, 0/* userData*/);

            // Keeping the delegate in a field keeps it reachable while native code holds the
            // callback, so the garbage collector cannot free it.
            DevChangeCallBack = DEVCHANGECALLBACK;

            // 初始化设备,每当外部硬件状态改变(即插入和拔出设备时)，系统会自动触发DevChangeCallBack, winHwnd用来接收消息
            EloamDll.EloamGlobal_InitDevs(DevChangeCallBack, intPtr);

            // 视频录像初始化
            if (1 != EloamDllDemo.EloamDll.EloamGlobal_VideoCapInit())
            {
                System.Windows.Forms.MessageBox.Show("初始化视频录像失败！");
            }

            // 初始化人脸检测,若使用人脸检测功能则必须执行此函数
            EloamDllDemo.EloamDll.EloamGlobal_InitFaceDetect();
        }

        #region 全局相关事件

        /// <summary>
        /// 设备状态改变回调函数, 当硬件状态改变(即插入和拔出设备时),系统会自动触发DevChangeCallBack
        /// </summary>
        /// <param name="type"></param>
        /// <param name="idx"></param>
        /// <param name="dbt"></param>
        /// <param name="userData"></param>
        public void DEVCHANGECALLBACK(int type, int idx, int dbt, IntPtr userData)
        {
            // Only type 1 events are handled; all others return without touching the lists.
            if (type != 1)
                return;

            // dbt 1 means a device was attached: a handle is created and appended to both lists at
            // the same position.
            if (dbt == 1)
            {
                // 连接设备
                IntPtr device = EloamDllDemo.EloamDll.EloamGlobal_CreateDevice(1, idx);
                m_vDevice.Add(device);

                IntPtr old = EloamDllDemo.EloamDll.EloamDevice_GetFriendlyName(device);

                // The name is copied into a managed string before DestroyString frees the native
                // buffer, so the copy must come first.
                string friendName = Marshal.PtrToStringAuto(old);
                selectDevice.Add(friendName);

                EloamDll.EloamGlobal_DestroyString(old);

            }
            else if (dbt == 2)
            {
                // For dbt 2, the list position whose device index equals idx is found; -1 means
                // the device was never tracked, and nothing is changed.
                int uVideo = -1;
                for (int i = 0; i < m_vDevice.Count(); i++)
                {
                    if (idx == EloamDll.EloamDevice_GetIndex(m_vDevice[i]))
                    {
                        uVideo = i;
                        break;
                    }
                }
                if (-1 == uVideo)
                {
                    return;
                }
                IntPtr hDevicetemp = EloamDll.EloamVideo_GetDevice(m_hVideo);

                // If the removed device is the one feeding the preview, the preview is closed
                // before its handle is released.
                if (m_vDevice[uVideo] == hDevicetemp)
                {
                    closeVideo_Click(new object(), new EventArgs());
                }

                EloamDll.EloamDevice_Release(hDevicetemp);
                EloamDll.EloamDevice_Release(m_vDevice[uVideo]);
                // Removing at the same position from both collections keeps names and handles
                // aligned.
                m_vDevice.RemoveAt(uVideo);
                selectDevice.RemoveAt(uVideo);

            }
        }

        #endregion

        #region 视频预览事件
        /// <summary>
        /// Releases the preview and the temporary snapshot, zeroes both handles, and stops the
        /// timer when one exists.
        /// </summary>
        private void closeVideo_Click(object sender, EventArgs e)
        {
            // 停止打开视频窗口
            EloamDll.EloamView_SetText(m_hView, null, 0);
            // 停止采集视频
            EloamDll.EloamVideo_Release(m_hVideo);
            m_hVideo = IntPtr.Zero;
            // 释放临时快照
            EloamDll.EloamImage_Release(m_hImageTemp);
            m_hImageTemp = IntPtr.Zero;
            if (timer != null)
            {
                timer.Stop();
                timer.Enabled = false;
            }
        }
        #endregion

        #region 截图视频

        public RelayCommand shoot => _shoot ?? (_shoot = new RelayCommand(async () =>
        {
            int uDevice = 0;
            // Always uses the first device, so at least one camera must be attached; indexing an
            // empty list throws.
            IntPtr hDevice = m_vDevice[uDevice];
            IntPtr hCap = EloamDll.EloamDevice_CreateSnap(hDevice, IntPtr.Zero, 0);
            if (IntPtr.Zero == hCap)
            {
                DevExpress.Xpf.Core.DXMessageBox.Show(null, "创建采集快照句柄失败。", "报告", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                return;
            }

            // A failed snap only shows a message; the image is still fetched and shown below.
            if (1 != EloamDll.EloamSnap_Snap(hCap, 1000))
            {
                System.Windows.Forms.MessageBox.Show("采集快照失败。");
            }

            IntPtr hImage = EloamDll.EloamSnap_GetImage(hCap);
            EloamDll.EloamView_SetImage(m_hView, hImage);
        }
        , () =>
        {
            return true;
        }));

        #endregion

        #region 打开视频

        public RelayCommand openVideo => _openVideo ?? (_openVideo = new RelayCommand(async () =>
        {
            // Any earlier preview is released before m_hVideo is overwritten by the new stream.
            if (IntPtr.Zero != m_hVideo)
            {
                EloamDll.EloamVideo_Release(m_hVideo);
            }
            int uDevice = 0;
            int uCap = 0;
            string ssCap = "YUY2";
            // Maps the format name to a type code: YUY2 gives 1, MJPG 2, UYVY 4, anything else -1.
            // Because ssCap is fixed, the code is 1 here.
            int uCapType = ssCap == "YUY2" ? 1 :
                (ssCap == "MJPG" ? 2 :
                (ssCap == "UYVY" ? 4 : -1));


            // 播放视频
            {
                IntPtr hDevice = m_vDevice[uDevice];
                m_hVideo = EloamDll.EloamDevice_CreateVideo(hDevice, uCap, uCapType, null, (IntPtr)0,
                    null, (IntPtr)0, 0, 2);
                // The attach delegate is stored in a field so it stays reachable while the view
                // holds it; handle from init is passed as userData.
                attachCallback = new ELOAM_ATTACHCALLBAK(ATTACHCALLBAK);

                EloamDll.EloamView_SelectVideo(m_hView, m_hVideo, attachCallback, handle);

                EloamDll.EloamView_SetText(m_hView, "打开视频中，请等待...", RGB(255, 255, 255));
            }
        }
        , () =>
        {
            return true;
        }));

        #endregion
        /// <summary>
        /// 设置RGB值 保证数据的正确性。
        /// </summary>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public UInt32 RGB(UInt32 r, UInt32 g, UInt32 b)
        {
            // Packs the colour as 0x00BBGGRR, with red in the low byte. For example, RGB(255, 0,
            // 0) gives 0x0000FF and RGB(255, 255, 255) gives 0xFFFFFF.
            return (b << 16) | (g << 8) | (r);
        }

        /// <summary>
        /// 打开视频流回调函数
        /// </summary>
        /// <param name="video"></param>
        /// <param name="videoId"></param>
        /// <param name="view"></param>
        /// <param name="viewId"></param>
        /// <param name="userData"></param>
        public void ATTACHCALLBAK(IntPtr video, int videoId, IntPtr view, int viewId, IntPtr userData)
        {
            // No action is taken for any videoId.
            if (videoId == 0)
            {
            }
        }

        private RelayCommand _shoot;
        private RelayCommand _openVideo;

        #endregion
        private ELOAM_DEVCHANGECALLBACK DevChangeCallBack;
        private ELOAM_ATTACHCALLBAK attachCallback;
    }
}
