/*
 * Declares stateless P/Invoke bindings to three native card-reader libraries, all with StdCall.
 * The ykt_ functions cover device open and close, card-number lookup, raw 4428 and 4442 memory
 * reads, and magnetic-card reads. They marshal strings as ANSI, and their StringBuilder parameters
 * are buffers the library fills, so callers must size them. The other two libraries each supply
 * one card-number read.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace NE.CardReadWriter.Implement
{
    class fzzpsyktclient
    {
        /// <summary>
        /// Each constant names one native library. The first backs every ykt_ function, and the
        /// other two back one function each.
        /// </summary>
        public const string YKTPath = "fzyktclient.dll";
        public const string YKTCardPath = "ICK_ReadCard.dll";
        public const string ZYDllCardPath = "IC_read.dll";

        [DllImport(fzzpsyktclient.YKTPath, EntryPoint = "ykt_opendevice", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int ykt_opendevice(int nDeviceType, int nCom, int nBaud, string pRegion, StringBuilder pWarnmsg, StringBuilder pErrmsg);
        [DllImport(fzzpsyktclient.YKTPath, EntryPoint = "ykt_closedevice", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int ykt_closedevice(StringBuilder rarnmsg, StringBuilder perrmsg);

        [DllImportAttribute(fzzpsyktclient.YKTPath, EntryPoint = "ykt_readopencardno_local", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int ykt_readopencardno_local(StringBuilder pRegion, StringBuilder pDeptid, StringBuilder pDeptKey, StringBuilder pCardtype, StringBuilder pCardno, StringBuilder pWarnmsg, StringBuilder pErrmsg);
        /// <summary>
        /// Reads card memory into a text buffer. Offset and length select the range, and pData
        /// needs room for length characters.
        /// </summary>
        [DllImport(fzzpsyktclient.YKTPath, EntryPoint = "ykt_readopencard4428_local", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int ykt_readopencard4428_local(int offset, int length, StringBuilder pData, StringBuilder pWarnmsg, StringBuilder pErrmsg);
        [DllImport(fzzpsyktclient.YKTPath, EntryPoint = "ykt_readopencard4442_local", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int ykt_readopencard4442_local(int offset, int length, StringBuilder pData, StringBuilder pWarnmsg, StringBuilder pErrmsg);

        /// <summary>
        /// Binds the same native export as the declaration above under another managed name. It
        /// takes a byte array, so raw bytes come back undecoded, matching the form the health-card
        /// reader's own binding uses.
        /// </summary>
        [DllImport(fzzpsyktclient.YKTPath, EntryPoint = "ykt_readopencard4442_local", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int ykt_readopencard4442_ylzlocal(int offset, int length, byte[] pData, StringBuilder pWarnmsg, StringBuilder pErrmsg);

        [DllImportAttribute(fzzpsyktclient.YKTPath, EntryPoint = "ykt_readmagicopencard_local", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int ykt_readmagicopencard_local(string pRegion, string pDeptid, StringBuilder pDeptpass, StringBuilder pIssuedeptid,
               StringBuilder pIssuedate, StringBuilder pCardtype, StringBuilder pCardno, StringBuilder pIdtype, StringBuilder pId, StringBuilder pName,
               StringBuilder pSex, StringBuilder pBirth, StringBuilder pCompany, StringBuilder pAddress, StringBuilder pTelephone, StringBuilder pWarnmsg, StringBuilder pErrmsg);


        /// <summary>
        /// Reads three magnetic tracks after the given delay. Each track returns its text and its
        /// length as separate string buffers.
        /// </summary>
        [DllImport(fzzpsyktclient.YKTPath, EntryPoint = "ykt_readmagicextendopencard_local", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int ykt_readmagicextendopencard_local(StringBuilder pRegion, StringBuilder pDeptid, StringBuilder pDeptpass,
            int delay,
            StringBuilder pTrack1Info, StringBuilder pTrack1Len,
            StringBuilder pTrack2Info, StringBuilder pTrack2Len,
            StringBuilder pTrack3Info, StringBuilder pTrack3Len,
            StringBuilder pWarnmsg, StringBuilder pErrmsg);


        /// <summary>
        /// Hands back the card number only as a pointer, so callers convert it themselves, e.g.
        /// with a Marshal.PtrToString method.
        /// </summary>
        [DllImport(fzzpsyktclient.YKTCardPath, EntryPoint = "ICK_ReadCardNo", CallingConvention = CallingConvention.StdCall)]
        public static extern int ICK_ReadCardNo(out IntPtr pCard);

        /// <summary>
        /// No CharSet is given, so the C# default ANSI marshalling applies. The first argument goes
        /// in as a string, and the number comes back in pCardNo.
        /// </summary>
        [DllImport(fzzpsyktclient.ZYDllCardPath, EntryPoint = "ICReadCardNo", CallingConvention = CallingConvention.StdCall)]
        public static extern int ICReadCardNo(string ls_return, StringBuilder pCardNo);
    }
}
