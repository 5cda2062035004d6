using System;
using System.Runtime.InteropServices;

namespace NE.CardReadWriter
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Size = 16)]
    public struct IDCARD_ALL
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public Char name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
        public Char sex;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
        public Char people;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public Char birthday;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 70)]
        public Char address;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 36)]
        public Char number;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public Char signdate;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public Char validtermOfStart;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public Char validtermOfEnd;
    }

    public interface IIDCardReader
    {
        /// <summary>
        /// 读取身份证信息
        /// </summary>
        /// <returns></returns>
        IDCardInfo ReadCard();

        /// <summary>
        /// 初始化设备
        /// </summary>
        bool Init();

        /// <summary>
        /// 释放使用资源
        /// </summary>
        void CloseComm();

        /// <summary>
        /// 错误消息
        /// </summary>
        string Msg { get; }
    }

}
