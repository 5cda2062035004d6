/*
 * Declares how an identity card record is laid out in native memory, and the interface that card
 * reader implementations expose: Init, ReadCard returning IDCardInfo, CloseComm, and the Msg error
 * text.
 */
using System;
using System.Runtime.InteropServices;

namespace NE.CardReadWriter
{
    /// <summary>
    /// Fields are marshaled in declaration order as fixed ANSI character buffers, 221 bytes in all
    /// (30+3+4+16+70+36+30+16+16), so field order and sizes must match the native record.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct IDCARD_ALL
    {
        /// <summary>
        /// A ByValTStr buffer counts its terminating null in SizeConst, so name keeps at most 29
        /// characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
        public string sex;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
        public string people;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string birthday;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 70)]
        public string address;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 36)]
        public string number;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string signdate;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string validtermOfStart;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string validtermOfEnd;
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
