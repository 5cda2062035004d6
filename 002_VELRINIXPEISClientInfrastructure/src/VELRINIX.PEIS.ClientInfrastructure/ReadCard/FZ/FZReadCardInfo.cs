/*
 * Reads patient card data from a card reader through the native library fzyktclient.dll and copies
 * it into a ReadCard object. DoReadCardInfo picks one of two read routines by department id. Each
 * routine opens the device with the port settings held in ReadCard, asks the library for the full
 * card record into fixed byte buffers, and decodes them as GB2312 text. When no card number comes
 * back, each falls back to another read mode that yields only a card number: an IC-card memory
 * read in one routine, a magnetic-stripe or barcode read in the other. After a read has been
 * tried, both close the device through Close and return the last native result code, or 1 if
 * opening failed.
 */
using VELRINIX.PEIS.ClientInfrastructure;
using VELRINIX.PEIS.ClientInfrastructure.ReadCard;
using NLog;
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;


namespace VELRINIX.PEIS.ClientInfrastructure.ReadCard.FZ
{
    /// <summary>
    /// Implements IReadCardInfo on top of static P/Invoke entry points into the reader library.
    /// Instances keep only a logger and the ReadCard of the last failed open, so calls on one
    /// instance share that field.
    /// </summary>
    public class FZReadCardInfo : IReadCardInfo
    {

        /// <summary>
        /// The info and stripe reads in DoReadFZSYCardInfo write their error text here, even when
        /// that text is empty.
        /// </summary>
        ILogger log = LogManager.GetLogger("FZReadCardInfo");

        /// <summary>
        /// Set only when opening the device fails; successful read paths leave it unchanged.
        /// </summary>
        private ReadCard readCard;
        /// <summary>
        /// Every DllImport in this class names this file, so the library is located by this name on
        /// the first native call, and a missing file surfaces as an exception at that call.
        /// </summary>
        public const string YKTPath = "fzyktclient.dll";

        /// <summary>
        /// 本地读取一卡通信息
        /// </summary>
        /// <param name="region"></param>
        /// <param name="deptid"></param>
        /// <param name="deptkey"></param>
        /// <param name="issuedeptid"></param>
        /// <param name="issuedate"></param>
        /// <param name="cardtype"></param>
        /// <param name="cardno"></param>
        /// <param name="idtype"></param>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="sex"></param>
        /// <param name="birthdate"></param>
        /// <param name="company"></param>
        /// <param name="address"></param>
        /// <param name="telephone"></param>
        /// <param name="warnmsg"></param>
        /// <param name="errmsg"></param>
        /// <returns></returns>
        [DllImport(YKTPath)]
        public static extern int ykt_readopencardinfo_local(string region, string deptid, string deptkey,
                ref byte issuedeptid, ref byte issuedate, ref byte cardtype, ref byte cardno,
                ref byte idtype, ref byte id, ref byte name, ref byte sex, ref byte birthdate,
                ref byte company, ref byte address, ref byte telephone,
                StringBuilder warnmsg, StringBuilder errmsg);

        /// <summary>
        /// 打开读卡设备
        /// </summary>
        /// <param name="ndevicetype"></param>
        /// <param name="ncom"></param>
        /// <param name="nbaud"></param>
        /// <param name="pregion"></param>
        /// <param name="pWarnmsg"></param>
        /// <param name="perrmsg"></param>
        /// <returns></returns>
        [DllImport(YKTPath, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int ykt_opendevice(int ndevicetype, int ncom, int nbaud, string pregion, StringBuilder pWarnmsg, StringBuilder perrmsg);

        /// <summary>
        /// 关闭读卡设备
        /// </summary>
        /// <param name="rarnmsg"></param>
        /// <param name="perrmsg"></param>
        /// <returns></returns>
        [DllImport(YKTPath, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int ykt_closedevice(StringBuilder rarnmsg, StringBuilder perrmsg);

        /// <summary>
        /// 本地非接触方式读卡号
        /// </summary>
        /// <param name="pRegion"></param>
        /// <param name="pDeptid"></param>
        /// <param name="pDeptpass"></param>
        /// <param name="pCardtype"></param>
        /// <param name="pCardno"></param>
        /// <param name="pWarnmsg"></param>
        /// <param name="pErrmsg"></param>
        /// <returns></returns>
        [DllImport(YKTPath, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int ykt_readopencardno_local(StringBuilder pRegion, StringBuilder pDeptid, StringBuilder pDeptpass,
                StringBuilder pCardtype, StringBuilder pCardno, StringBuilder pWarnmsg, StringBuilder pErrmsg);

        /// <summary>
        /// 本地条码和磁条方式读卡信息
        /// </summary>
        /// <param name="pRegion"></param>
        /// <param name="pDeptid"></param>
        /// <param name="deptkey"></param>
        /// <param name="delay"></param>
        /// <param name="pTrack1Info"></param>
        /// <param name="pTrack1Len"></param>
        /// <param name="pTrack2Info"></param>
        /// <param name="pTrack2Len"></param>
        /// <param name="pWarnmsg"></param>
        /// <param name="pErrmsg"></param>
        /// <returns></returns>
        [DllImport(YKTPath)]
        public static extern int ykt_readmagicopencard_local(string pRegion, string pDeptid, string deptkey,
                StringBuilder delay, StringBuilder pTrack1Info, StringBuilder pTrack1Len, StringBuilder pTrack2Info,
                StringBuilder pTrack2Len, StringBuilder pWarnmsg, StringBuilder pErrmsg);

        /// <summary>
        /// 本地条形码和磁条集合方式读取卡信息
        /// </summary>
        /// <param name="pRegion"></param>
        /// <param name="pDeptid"></param>
        /// <param name="pDeptpass"></param>
        /// <param name="delay"></param>
        /// <param name="pTrack1Info"></param>
        /// <param name="pTrack1Len"></param>
        /// <param name="pTrack2Info"></param>
        /// <param name="pTrack2Len"></param>
        /// <param name="pTrack3Info"></param>
        /// <param name="pTrack3Len"></param>
        /// <param name="pWarnmsg"></param>
        /// <param name="pErrmsg"></param>
        /// <returns></returns>
        [DllImport(YKTPath, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int ykt_readmagicextendopencard_local(StringBuilder pRegion, StringBuilder pDeptid, StringBuilder pDeptpass, int delay,
                StringBuilder pTrack1Info, StringBuilder pTrack1Len, StringBuilder pTrack2Info, StringBuilder pTrack2Len, StringBuilder pTrack3Info, StringBuilder pTrack3Len, StringBuilder pWarnmsg, StringBuilder pErrmsg);

        /// <summary>
        /// 本地IC卡读数据
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="length"></param>
        /// <param name="pData"></param>
        /// <param name="pWarnmsg"></param>
        /// <param name="pErrmsg"></param>
        /// <returns></returns>
        [DllImport(YKTPath, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int ykt_readopencard4442_local(int offset, int length, ref byte pData, StringBuilder pWarnmsg, StringBuilder pErrmsg);

        /// <summary>
        /// Reads the full card record; when it holds no card number, reads 16 bytes from offset 32
        /// of a 4442 IC card instead and keeps the first 8 characters as the number. Returns 1 if
        /// the device could not be opened, otherwise the code of the last native read.
        /// </summary>
        public int DoReadFJFYCardInfo(ReadCard readCard)
        {
            // The open call and the info read reuse both buffers, so the error text checked right
            // after opening comes from ykt_opendevice alone; 128 is the capacity offered to the
            // library.
            StringBuilder mErrmsg = new StringBuilder(128);
            StringBuilder outStr = new StringBuilder(128);
            // Open failure is detected by a non-empty error message, not by the returned code.
            int result = (int)ykt_opendevice(readCard.intDeviceType, readCard.intCom, readCard.intBaud, readCard.strRegion, outStr, mErrmsg);
            if (!string.IsNullOrEmpty(mErrmsg.ToString()))
            {
                // On this path the method returns before Close, and the caller finds the message
                // in StrErrmsg.
                this.readCard = readCard;//赋值给私有变量使用
                readCard.StrErrmsg = mErrmsg.ToString();
                return 1;
            }
            // Each field gets its own 255-byte zeroed buffer that the library fills from the
            // element passed by ref. Bytes it leaves unwritten stay zero and are removed by the
            // Replace calls after decoding.
            byte[] issuedeptid = new byte[255];
            byte[] deptpass = new byte[255];
            byte[] issuedate = new byte[255];
            byte[] idtype = new byte[255];
            byte[] id = new byte[255];
            byte[] name = new byte[255];
            byte[] sex = new byte[255];
            byte[] birthday = new byte[255];
            byte[] home = new byte[255];
            byte[] telephone = new byte[255];

            byte[] cardno = new byte[255];
            byte[] cardtype = new byte[255];
            byte[] address = new byte[255];
            byte[] company = new byte[255];

            // The department key is passed as an empty string. Each ref to element 0 gives the
            // library the start of the matching array to fill.
            result = ykt_readopencardinfo_local(readCard.strRegion, readCard.strDeptid, "", ref issuedeptid[0], ref issuedate[0]
                , ref cardtype[0], ref cardno[0], ref idtype[0], ref id[0]
                , ref name[0], ref sex[0], ref birthday[0]
                , ref company[0], ref address[0], ref telephone[0]
                , outStr, mErrmsg);
            // On .NET Core, code-page encodings such as GB2312 are unavailable until this provider
            // is registered, so it must run before GetEncoding; the later branches repeat the
            // registration.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            // Decodes all 255 bytes and deletes every NUL, so a buffer the library left untouched
            // becomes an empty string, which selects the fallback below.
            string cardnostr = System.Text.Encoding.GetEncoding("GB2312").GetString(cardno, 0, cardno.Length).Replace("\0", "");
            if (string.IsNullOrEmpty(cardnostr))
            {
                // The fallback reads 16 bytes from offset 32 of the card memory into readStr, and
                // its result code replaces the one from the info read.
                byte[] readStr = new byte[255];
                StringBuilder warnstr = new StringBuilder(128);
                StringBuilder errstr = new StringBuilder(128);
                //读取IC卡的内容，预约卡卡号从这里读取，返回一个IC卡号
                result = ykt_readopencard4442_local(32, 16, ref readStr[0], warnstr, errstr);
                System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
                cardnostr = System.Text.Encoding.GetEncoding("GB2312").GetString(readStr, 0, readStr.Length).Replace("\0", "");
                if (!string.IsNullOrEmpty(cardnostr))
                {
                    // Keeps the first 8 characters; for example, decoded text 1234567890123456
                    // gives 12345678. Decoded text shorter than 8 characters makes Substring
                    // throw.
                    cardnostr = cardnostr.Substring(0, 8);
                }
                // Only the card number is filled on this path; the other fields and StrErrmsg keep
                // whatever the caller put in them.
                readCard.strCardno = cardnostr;
            }
            else
            {
                // The card record came back with a number, so every field is decoded the same way
                // as the card number.
                System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
                readCard.strIssuedeptid = System.Text.Encoding.GetEncoding("GB2312").GetString(issuedeptid, 0, issuedeptid.Length).Replace("\0", "");
                readCard.strIssuedate = System.Text.Encoding.GetEncoding("GB2312").GetString(issuedate, 0, issuedate.Length).Replace("\0", "");
                readCard.strIdtype = System.Text.Encoding.GetEncoding("GB2312").GetString(idtype, 0, idtype.Length).Replace("\0", "");
                readCard.strId = System.Text.Encoding.GetEncoding("GB2312").GetString(id, 0, id.Length).Replace("\0", "");
                readCard.strName = System.Text.Encoding.GetEncoding("GB2312").GetString(name, 0, name.Length).Replace("\0", "");
                readCard.strSex = System.Text.Encoding.GetEncoding("GB2312").GetString(sex, 0, sex.Length).Replace("\0", "");
                readCard.strBirth = System.Text.Encoding.GetEncoding("GB2312").GetString(birthday, 0, birthday.Length).Replace("\0", "");
                readCard.strAddress = System.Text.Encoding.GetEncoding("GB2312").GetString(address, 0, address.Length).Replace("\0", "");
                readCard.strTelephone = System.Text.Encoding.GetEncoding("GB2312").GetString(telephone, 0, telephone.Length).Replace("\0", "");
                readCard.strCardno = System.Text.Encoding.GetEncoding("GB2312").GetString(cardno, 0, cardno.Length).Replace("\0", "");
                readCard.strCardtype = System.Text.Encoding.GetEncoding("GB2312").GetString(cardtype, 0, cardtype.Length).Replace("\0", "");
                // strHome is filled from the company buffer, while the address buffer goes to
                // strAddress.
                readCard.strHome = System.Text.Encoding.GetEncoding("GB2312").GetString(company, 0, company.Length).Replace("\0", "");
                // This text may be non-empty even though a card number was read.
                readCard.StrErrmsg = mErrmsg.ToString();
            }

            // Close ignores the library's close result, so the returned code reflects only the
            // last read.
            this.Close();
            return result;
        }

        /// <summary>
        /// 读卡，卡信息为空时改用条码和磁条方式读卡号
        /// </summary>
        /// <param name="readCard"></param>
        /// <returns></returns>
        public int DoReadFZSYCardInfo(ReadCard readCard)
        {
            StringBuilder mErrmsg = new StringBuilder(128);
            StringBuilder outStr = new StringBuilder(128);
            // Same open sequence as DoReadFJFYCardInfo, with the same early return of 1 when any
            // open error text appears.
            int result = (int)ykt_opendevice(readCard.intDeviceType, readCard.intCom, readCard.intBaud, readCard.strRegion, outStr, mErrmsg);
            if (!string.IsNullOrEmpty(mErrmsg.ToString()))
            {
                this.readCard = readCard;//赋值给私有变量使用
                readCard.StrErrmsg = mErrmsg.ToString();
                return 1;
            }
            byte[] issuedeptid = new byte[255];
            byte[] deptpass = new byte[255];
            byte[] issuedate = new byte[255];
            byte[] idtype = new byte[255];
            byte[] id = new byte[255];
            byte[] name = new byte[255];
            byte[] sex = new byte[255];
            byte[] birthday = new byte[255];
            byte[] home = new byte[255];
            byte[] telephone = new byte[255];

            byte[] cardno = new byte[255];
            byte[] cardtype = new byte[255];
            byte[] address = new byte[255];
            byte[] company = new byte[255];

            result = ykt_readopencardinfo_local(readCard.strRegion, readCard.strDeptid, "", ref issuedeptid[0], ref issuedate[0]
                , ref cardtype[0], ref cardno[0], ref idtype[0], ref id[0]
                , ref name[0], ref sex[0], ref birthday[0]
                , ref company[0], ref address[0], ref telephone[0]
                , outStr, mErrmsg);
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            string cardnostr = System.Text.Encoding.GetEncoding("GB2312").GetString(cardno, 0, cardno.Length).Replace("\0", "");
            // Logged at Error level on every call, whether or not the library reported anything.
            log.Error(string.Format("ykt_readopencardinfo_local:{0}", mErrmsg));
            // No card number in the record, so the card is read as a magnetic stripe or barcode
            // and only a card number is taken from it.
            if (string.IsNullOrEmpty(cardnostr))
            {
                // The buffer named warnmsg is passed in the first-track position and receives
                // first-track data; the library's warning text goes to outStr. len1 and track2Len
                // have capacity 1, and delay has capacity 8.
                StringBuilder warnmsg = new StringBuilder(100);
                StringBuilder len1 = new StringBuilder(1);
                StringBuilder track2Info = new StringBuilder(100);
                StringBuilder track2Len = new StringBuilder(1);
                StringBuilder delay = new StringBuilder(8);
                // The result of this stripe or barcode read replaces the info read's code and
                // becomes the method's return value.
                result = ykt_readmagicopencard_local(readCard.strRegion, readCard.strDeptid, "", delay, warnmsg, len1, track2Info,
                   track2Len, outStr, mErrmsg);
                log.Error(string.Format("ykt_readmagicopencard_local:{0}", mErrmsg));
                // Match returns the first run of digits, or an empty Value when there is none; for
                // example, AB12345=67 yields 12345.
                Regex reg = new Regex("[0-9]+");
                if (warnmsg.Length > 0)
                {
                    cardnostr = reg.Match(warnmsg.ToString()).Value;
                }
                // Track two is tried only when track one gave no digits.
                if (string.IsNullOrEmpty(cardnostr) && track2Info.Length > 0)
                {
                    cardnostr = reg.Match(track2Info.ToString()).Value;

                }
                // As in the other routine, only the card number is set on this path.
                readCard.strCardno = cardnostr;
            }
            else
            {
                System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
                readCard.strIssuedeptid = System.Text.Encoding.GetEncoding("GB2312").GetString(issuedeptid, 0, issuedeptid.Length).Replace("\0", "");
                readCard.strIssuedate = System.Text.Encoding.GetEncoding("GB2312").GetString(issuedate, 0, issuedate.Length).Replace("\0", "");
                readCard.strIdtype = System.Text.Encoding.GetEncoding("GB2312").GetString(idtype, 0, idtype.Length).Replace("\0", "");
                readCard.strId = System.Text.Encoding.GetEncoding("GB2312").GetString(id, 0, id.Length).Replace("\0", "");
                readCard.strName = System.Text.Encoding.GetEncoding("GB2312").GetString(name, 0, name.Length).Replace("\0", "");
                readCard.strSex = System.Text.Encoding.GetEncoding("GB2312").GetString(sex, 0, sex.Length).Replace("\0", "");
                readCard.strBirth = System.Text.Encoding.GetEncoding("GB2312").GetString(birthday, 0, birthday.Length).Replace("\0", "");
                readCard.strAddress = System.Text.Encoding.GetEncoding("GB2312").GetString(address, 0, address.Length).Replace("\0", "");
                readCard.strTelephone = System.Text.Encoding.GetEncoding("GB2312").GetString(telephone, 0, telephone.Length).Replace("\0", "");
                readCard.strCardno = System.Text.Encoding.GetEncoding("GB2312").GetString(cardno, 0, cardno.Length).Replace("\0", "");
                readCard.strCardtype = System.Text.Encoding.GetEncoding("GB2312").GetString(cardtype, 0, cardtype.Length).Replace("\0", "");
                readCard.strHome = System.Text.Encoding.GetEncoding("GB2312").GetString(company, 0, company.Length).Replace("\0", "");
                readCard.StrErrmsg = mErrmsg.ToString();
            }

            // The device is closed only on paths where it opened; the open-failure branch above
            // has already returned.
            this.Close();
            return result;
        }

        /// <summary>
        /// IReadCardInfo entry point. The switch on region has only a default branch, so every
        /// region takes the same path, and the routine is chosen by department id.
        /// </summary>
        public int DoReadCardInfo(ReadCard readCard)
        {
            switch (readCard.strRegion)
            {
                default:
                    // Department id 0109 uses the IC-card fallback; any other id, including null,
                    // uses the stripe fallback.
                    if (readCard.strDeptid == "0109")
                    {
                        return DoReadFJFYCardInfo(readCard);
                    }
                    else
                    {
                        return DoReadFZSYCardInfo(readCard);
                    }
            }
        }

        /// <summary>
        /// Copies up to size bytes from unmanaged memory at ptr plus ofs, one Marshal.ReadByte call
        /// per byte.
        /// </summary>
        private byte[] ReadBytes(IntPtr ptr, int ofs, int size)
        {
            // 定义结果集
            var byteList = new System.Collections.Generic.List<byte>(size);
            // 循环读指定长度的数据
            var offset = 0;
            while (offset < size)
            {
                try
                {
                    // 读取数据
                    byteList.Add(Marshal.ReadByte(ptr, ofs + offset));
                }
                catch
                {
                    // A read that throws ends the loop, so the array holds only the bytes before
                    // the failing address; finally still advances offset, but the loop is already
                    // left.
                    break;
                }
                finally
                {
                    // 更新offset
                    offset++;
                }
            }
            // 返回值
            return byteList.ToArray();
        }

        /// <summary>
        /// Closes the reader. Returns false only when calling into the library throws, and true
        /// otherwise, whatever the library reports.
        /// </summary>
        public bool Close()
        {
            try
            {
                // The warning and error texts written by the close call are not inspected.
                System.Text.StringBuilder mErrmsg = new System.Text.StringBuilder(32);
                System.Text.StringBuilder mWarmsg = new System.Text.StringBuilder(32);
                FZReadCardInfo.ykt_closedevice(mWarmsg, mErrmsg);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }


}
