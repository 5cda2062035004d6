/*
 * Reads a card's holder and issuance data with one native call and copies it onto a ReadCard
 * object. DoReadCardInfo takes the device, port, baud and department settings from the ReadCard it
 * receives, and the native function fills fixed byte buffers. Each buffer is then decoded as
 * GB2312 text with NUL characters removed, and the strings and error text are written back onto
 * the same object.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace VELRINIX.PEIS.ClientInfrastructure.ReadCard.XM
{
    public class XMReadCardInfo : IReadCardInfo
    {
        /// <summary>
        /// Default marshaling sends the string arguments as ANSI. Each ref byte parameter gets the
        /// address of the first element of a caller-owned buffer, which the native side fills in
        /// place, and the error text comes back through the StringBuilder.
        /// </summary>
        [DllImport("YKTClient.dll")]
        public static extern int ykt_readcardinfo(int nDeviceType, int nCom, int nBaud, string pRegion, string pDeptid, string pDeptpass,
            ref byte pIssuedeptid, ref byte pIssuedate, ref byte pCardtype, ref byte pCardno, ref byte pIdtype,
            ref byte pId, ref byte pName, ref byte pSex, ref byte pBirth, ref byte pAddress, ref byte pTelephone,
            StringBuilder pErrmsg);

        public int DoReadCardInfo(ReadCard readCard)
        {
            // Each output buffer is 255 bytes and starts zeroed, so any bytes the native call
            // leaves unwritten decode to NUL characters that are stripped later.
            byte[] pIssuedeptid = new byte[255];
            byte[] pDeptpass = new byte[255];
            byte[] pIssuedate = new byte[255];
            byte[] pIdtype = new byte[255];
            byte[] pId = new byte[255];
            byte[] pName = new byte[255];
            byte[] pSex = new byte[255];
            byte[] pBirth = new byte[255];
            byte[] pAddress = new byte[255];
            byte[] pTelephone = new byte[255];
            byte[] pCardno = new byte[255];
            byte[] pCardtype = new byte[255];
            byte[] pHome = new byte[255];

            StringBuilder pErrmsg = new StringBuilder(128);

            // Passing ref buffer[0] pins the array for the call and hands the native code a
            // pointer to its start. No length goes with it, so the native side has to stay within
            // 255 bytes.
            var ret = ykt_readcardinfo(readCard.intDeviceType, readCard.intCom, readCard.intBaud, readCard.strRegion, readCard.strDeptid, readCard.strDeptpass,
                ref pIssuedeptid[0], ref pIssuedate[0], ref pCardtype[0], ref pCardno[0], ref pIdtype[0], ref pId[0], ref pName[0], ref pSex[0], ref pBirth[0],
                ref pAddress[0], ref pTelephone[0], pErrmsg);

            readCard.StrErrmsg = pErrmsg.ToString();
            // GB2312 is not in .NET Core's built-in encoding list, and registering the code-pages
            // provider before GetEncoding makes it resolvable.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            // The whole buffer is decoded and every NUL is removed, so bytes 41 42 00 00 … become
            // "AB". Encoding names match case-insensitively, so "gb2312" and "GB2312" give the
            // same encoding.
            readCard.strIssuedeptid = System.Text.Encoding.GetEncoding("gb2312").GetString(pIssuedeptid, 0, pIssuedeptid.Length).Replace("\0", "");
            readCard.strIssuedate = System.Text.Encoding.GetEncoding("GB2312").GetString(pIssuedate, 0, pIssuedate.Length).Replace("\0", "");
            readCard.strIdtype = System.Text.Encoding.GetEncoding("GB2312").GetString(pIdtype, 0, pIdtype.Length).Replace("\0", "");
            readCard.strId = System.Text.Encoding.GetEncoding("GB2312").GetString(pId, 0, pId.Length).Replace("\0", "");
            readCard.strName = System.Text.Encoding.GetEncoding("GB2312").GetString(pName, 0, pName.Length).Replace("\0", "");
            readCard.strSex = System.Text.Encoding.GetEncoding("GB2312").GetString(pSex, 0, pSex.Length).Replace("\0", "");
            readCard.strBirth = System.Text.Encoding.GetEncoding("GB2312").GetString(pBirth, 0, pBirth.Length).Replace("\0", "");
            readCard.strAddress = System.Text.Encoding.GetEncoding("GB2312").GetString(pAddress, 0, pAddress.Length).Replace("\0", "");
            readCard.strTelephone = System.Text.Encoding.GetEncoding("GB2312").GetString(pTelephone, 0, pTelephone.Length).Replace("\0", "");
            readCard.strCardno = System.Text.Encoding.GetEncoding("GB2312").GetString(pCardno, 0, pCardno.Length).Replace("\0", "");
            readCard.strCardtype = System.Text.Encoding.GetEncoding("GB2312").GetString(pCardtype, 0, pCardtype.Length).Replace("\0", "");
            // pHome is not passed to the native call, so strHome is set to an empty string.
            readCard.strHome = System.Text.Encoding.GetEncoding("GB2312").GetString(pHome, 0, pHome.Length).Replace("\0", "");

            // All fields are written whatever the native status was, so the caller must check this
            // code to know whether they hold card data.
            return ret;
        }
    }
}
