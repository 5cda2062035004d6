/*
 * Reads health cards through a native card-reader library, as the health-card reader and
 * card-number reader this class extends and implements. Open loads device type, port, baud, region
 * and a department password from the "Card" configuration section into fields that every later
 * native call reuses, so Open must succeed before a read. ReadCardNumber asks the library for the
 * card number and, when it returns nothing, falls back to Read4424, which reopens the device and
 * slices the number out of a raw 255-byte memory dump. ReadIDCardInfo fills a HealthCardInfo from
 * one magnetic-card read.
 */
using VELRINIX.PEIS.ClientInfrastructure.ReadCard;
using PE.WebAPI.Models;
using System;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text;

namespace NE.CardReadWriter.Implement
{
    class FJYKTCardReadWriter : HealthCardReadWriter, ICardNumberReader
    {
        /// <summary>
        /// Serial port number, loaded by Open along with baud, devicetype, pRegion and DeptPass.
        /// </summary>
        private int com;

        /// <summary>
        /// Clears Message, reads each setting with its default, and stops with false at the first
        /// value that is not an integer. It then opens the device.
        /// </summary>
        public override bool Open()
        {
            this.Message = null;

            StringBuilder WarnMsg = new StringBuilder(32);
            StringBuilder ErrMsg = new StringBuilder(32);
            //读取当前读卡配置信息
            string tdevicetype = IniConfigMgr.GetConfig("Card", "devicetype", "12");
            // Preset to the default, but TryParse writes 0 on failure, and the method then returns
            // false. The same pattern repeats for baud and com.
            devicetype = 12;
            if (!int.TryParse(tdevicetype, out devicetype))
            {
                this.Message = "Card.ini文件devicetype配置错误";
                return false;
            }

            string tbaud = IniConfigMgr.GetConfig("Card", "baud", "1");
            baud = 1;
            if (!int.TryParse(tbaud, out baud))
            {
                this.Message = "Card.ini文件baud配置错误";
                return false;
            }
            string tcom = IniConfigMgr.GetConfig("Card", "com", "9");
            com = 9;
            if (!int.TryParse(tcom, out com))
            {
                this.Message = "Card.ini文件com配置错误";
                return false;
            }

            pRegion = IniConfigMgr.GetConfig("Card", "Region", "XM");
            DeptPass = IniConfigMgr.GetConfig("Card", "DeptPass", "");
            int iret = (int)fzyktclient.ykt_opendevice(devicetype, com, baud, pRegion, WarnMsg, ErrMsg);
            // A nonzero return means the device did not open. The library's error text is appended
            // after the settings used, e.g. "devicetype:12,Region:XM,baud:1,com:9," followed by
            // the error.
            if (iret != 0)
            {
                this.Message = string.Format("devicetype:{0},Region:{1},baud:{2},com:{3},", devicetype, pRegion, baud, com) + ErrMsg.ToString();
                return false;
            }
            return true;

        }

        public override bool Close()
        {
            this.Message = null;
            StringBuilder WarnMsg = new StringBuilder(32);
            StringBuilder ErrMsg = new StringBuilder(32);

            try
            {
                // Only an exception counts as failure here. The native return code is captured but
                // not checked, so a nonzero close still returns true.
                long iret = fzyktclient.ykt_closedevice(WarnMsg, ErrMsg);
            }
            catch (Exception ex)
            {
                this.Message = ex.Message;
                return false;
            }
            return true;
        }

        public override string Brand
        {
            get
            {
                return "厦门一卡通";
            }
        }

        public override string Model
        {
            get
            {
                return "厦门一卡通";
            }
        }
        /// <summary>
        /// Department id passed to each native read. Open does not load it, so callers set it.
        /// </summary>
        public string DepartID
        {
            get;set;
        }

        public HealthCardInfo ReadIDCardInfo()
        {
            HealthCardInfo info = new HealthCardInfo() ;

            // The password buffer is built from the value Open read. The other buffers get
            // capacity for the library to write into.
            StringBuilder lscarPass = new StringBuilder(DeptPass);

            StringBuilder lsissuedeptid = new StringBuilder(300);
            StringBuilder lsissuedate = new StringBuilder(300);
            StringBuilder lscardtype = new StringBuilder(300);
            StringBuilder lscardno = new StringBuilder(300);
            StringBuilder lsIdType = new StringBuilder(300);
            StringBuilder lsId = new StringBuilder(300);
            StringBuilder lsName = new StringBuilder(300);
            StringBuilder lsSex = new StringBuilder(300);
            StringBuilder lsBirth = new StringBuilder(300);
            StringBuilder lsCompany = new StringBuilder(300);
            StringBuilder lsaddress = new StringBuilder(300);
            StringBuilder lsTelephone = new StringBuilder(300);

            StringBuilder lswarnmsg = new StringBuilder(1024);
            StringBuilder lserrmsg = new StringBuilder(1024);

            // Neither the return code nor the warning and error buffers are consulted. Any field
            // the library leaves empty becomes an empty string below.
            fzyktclient.ykt_readmagicopencard_local(pRegion, DepartID, lscarPass, lsissuedeptid, lsissuedate, lscardtype, lscardno, lsIdType, lsId,
                    lsName, lsSex, lsBirth, lsCompany, lsaddress, lsTelephone, lswarnmsg, lserrmsg);

            info.CardType = lscardtype.ToString();
            info.Address =lsaddress.ToString();
            info.CardNumber = lscardno.ToString();
            info.Name = lsName.ToString();
            // The birth date arrives as digits starting yyyyMMdd, and anything past 8 characters
            // is dropped, so "198005120000" becomes 1980-05-12. An empty value leaves DateBirth
            // unset, and IssueDate below follows the same rule.
            string tstrbirth = lsBirth.ToString();
            if(tstrbirth.Length>0)
            {
                if(tstrbirth.Length>8)
                {
                    tstrbirth = tstrbirth.Substring(0, 8);
                }
                info.DateBirth = DateTime.Parse(tstrbirth.Substring(0,4)+"-"+tstrbirth.Substring(4,2)+"-"+tstrbirth.Substring(6,2));
            }
            string tstrissuedate = lsissuedate.ToString();
            if (tstrissuedate.Length > 0)
            {
                if (tstrissuedate.Length > 8)
                {
                    tstrissuedate =tstrissuedate.Substring(0, 8);
                }
                info.IssueDate = DateTime.Parse(tstrissuedate.Substring(0, 4) + "-" + tstrissuedate.Substring(4, 2) + "-" + tstrissuedate.Substring(6, 2));
            }
            // Only the first character of sex is kept, and below only the first four characters of
            // the issuing department id.
            info.Sex = lsSex.ToString();
            if (info.Sex.Length > 0 && info.Sex.Length > 1)
            {
                info.Sex = info.Sex.Substring(0, 1);
            }
            info.IssueDepartment = lsissuedeptid.ToString();
            if(info.IssueDepartment.Length>0&&info.IssueDepartment.Length>4)
            {
                info.IssueDepartment = info.IssueDepartment.Substring(0, 4);
            }
            info.Telephone = lsTelephone.ToString();
            return info;
        }

        /// <summary>
        /// Returns the card number, or null with Message set when the native call fails or throws,
        /// or when both the normal read and the Read4424 fallback yield nothing.
        /// </summary>
        public string ReadCardNumber()
        {
            this.Message = null;
            StringBuilder lscardNo = new StringBuilder(500);

            try
            {
                StringBuilder lscarPass = new StringBuilder(DeptPass);
                StringBuilder lswarnmsg = new StringBuilder(500);
                StringBuilder lsErrInfo = new StringBuilder(500);
                StringBuilder lswarnctype = new StringBuilder(pRegion);
                StringBuilder lsDeptID = new StringBuilder(DepartID);
                StringBuilder lserrmsg = new StringBuilder(500);


                // Arguments bind by position, so lswarnmsg lands in pCardtype, lserrmsg in
                // pWarnmsg and lsErrInfo in pErrmsg. That is why the error text is taken from
                // lsErrInfo.
                long iret = fzyktclient.ykt_readopencardno_local(lswarnctype, lsDeptID, lscarPass, lswarnmsg, lscardNo, lserrmsg, lsErrInfo);
                if (iret != 0)
                {
                    this.Message = lsErrInfo.ToString();
                    return null;
                }

               
            }
            catch (Exception ex)
            {
                this.Message = "读卡设备未接入或异常！\r\n" + ex.Message;
                return null;
            }
            // An empty card number is not treated as an error. It triggers the Read4424 fallback
            // instead.
            if (lscardNo.Length > 0)
            {
                // Values shorter than 12 characters are returned untrimmed and as received.
                if(lscardNo.Length < 12)
                {
                    return lscardNo.ToString();
                }
                string strSource = string.Empty;
                // A value containing '=' is treated as track-style data, and the 10 characters
                // from index 9 are taken, e.g. "123456789ABCDEFGHIJ=..." yields "ABCDEFGHIJ".
                // Otherwise the whole value is trimmed.
                if (lscardNo.ToString().Contains("="))
                {
                    strSource = lscardNo.ToString().Substring(9, 10);
                }
                else
                {
                    strSource = lscardNo.ToString().Trim();
                }

                string InfoSource = strSource;
                InfoSource = InfoSource.Trim();
                // Caps the result at 12 characters, so a 15-character plain number keeps its first
                // 12.
                if (InfoSource.Length > 12)
                {
                    InfoSource = InfoSource.Substring(0, 12);
                }
                return InfoSource;

            }
            else
            {
                // A blank or whitespace-only fallback result is treated like no result and ends in
                // null. Message then holds whatever Read4424 left.
                string tcardno = Read4424();
                if(!string.IsNullOrEmpty(tcardno)&&!string.IsNullOrEmpty(tcardno.Trim()))
                {
                    return tcardno;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the card number straight from card memory. It reopens the device with the stored
        /// configuration, reads 255 bytes from offset 0 and decodes them with the system default
        /// encoding.
        /// </summary>
        public string Read4424()
        {
            this.Message = null;
            string CardNo = null;
            try
            {

                // Open reruns the whole configuration load and device open. When it fails, its
                // Message is kept and null is returned.
                if (!this.Open())
                {
                    return null;
                }

                StringBuilder lscarPass = new StringBuilder(DeptPass);
                StringBuilder lsDeptID = new StringBuilder(DepartID);





                StringBuilder lserrmsg = new StringBuilder(1024);
                StringBuilder lsRegion = new StringBuilder(pRegion);
                StringBuilder lswarnmsg = new StringBuilder(1024);
                StringBuilder lscardno4442 = new StringBuilder();
                byte[] lsdata = new byte[255];

                // Offset 0 and length 255 match the size of lsdata, so the library fills the whole
                // array.
                long iret = fzyktclient.ykt_readopencard4442_local(0, 255, lsdata, lswarnmsg, lserrmsg);
                if (iret != 0)
                {
                    this.Message = lserrmsg.ToString();
                    return null;
                }
                else
                {
                    // The card number is the 12 characters starting at index 28 of the decoded
                    // dump. Only the success code is checked before slicing.
                    CardNo= Encoding.Default.GetString(lsdata).Substring(28,12);
                }
            }
            catch (Exception ex)
            {
                this.Message = "读卡设备未接入或异常！\r\n" + ex.Message;
                return null;
            }
            return CardNo;
        }

        /// <summary>
        /// Initial values match the defaults Open passes to the config reader. Each successful Open
        /// overwrites them.
        /// </summary>
        int baud = 1;
        int devicetype = 12;
        string pRegion = "";
        string DeptPass = "";

        //厦门kt版本读卡DLL
        class fzyktclient
        {
            /// <summary>
            /// Native bindings used by the reader. Each uses StdCall with ANSI strings, and
            /// StringBuilder arguments are output buffers whose capacity bounds how much text the
            /// library can write back.
            /// </summary>
            public const string YKTPath = "fzyktclient.dll";

            [DllImportAttribute(fzyktclient.YKTPath, EntryPoint = "ykt_opendevice", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern int ykt_opendevice(int ndevicetype, int ncom, int nbaud, string pregion, StringBuilder pWarnmsg, StringBuilder perrmsg);
            [DllImport(fzyktclient.YKTPath, EntryPoint = "ykt_closedevice", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern int ykt_closedevice(StringBuilder rarnmsg, StringBuilder perrmsg);

            [DllImportAttribute(fzyktclient.YKTPath, EntryPoint = "ykt_readopencardno_local", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern int ykt_readopencardno_local(StringBuilder pRegion, StringBuilder pDeptid, StringBuilder pDeptpass, StringBuilder pCardtype, StringBuilder pCardno, StringBuilder pWarnmsg, StringBuilder pErrmsg);

            /// <summary>
            /// Region and department id go in as plain strings. Each StringBuilder after them
            /// receives one card field.
            /// </summary>
            [DllImportAttribute(fzyktclient.YKTPath, EntryPoint = "ykt_readmagicopencard_local", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern int ykt_readmagicopencard_local(string pRegion, string pDeptid, StringBuilder pDeptpass, StringBuilder pIssuedeptid,
                   StringBuilder pIssuedate, StringBuilder pCardtype, StringBuilder pCardno, StringBuilder pIdtype, StringBuilder pId, StringBuilder pName,
                   StringBuilder pSex, StringBuilder pBirth, StringBuilder pCompany, StringBuilder pAddress, StringBuilder pTelephone, StringBuilder pWarnmsg, StringBuilder pErrmsg);

            /// <summary>
            /// The raw read fills a byte array rather than a string buffer, so the caller decodes
            /// the bytes itself.
            /// </summary>
            [DllImportAttribute(fzyktclient.YKTPath, EntryPoint = "ykt_readopencard4442_local", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern int ykt_readopencard4442_local(int ss, int length, byte[] pCardno, StringBuilder pWarnmsg, StringBuilder pErrmsg);
        }
    }
}
