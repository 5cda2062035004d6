/*
 * Drives a card reader through the native YKTClient.dll. Open reads device type, baud rate, port,
 * card-number length, offset and length from the Card section of the ini configuration and opens
 * the device. ReadCardNumber and ReadIDCardInfo then pull data through the DriverYKT P/Invoke
 * declarations. ReadCardNumber calls Open itself and falls back to Read4442Cardno when the reader
 * returns no number. ReadIDCardInfo does not open the device; it uses the region stored by the
 * last Open and the DepartID set by the caller. Most failures come back as null or false with
 * Message set, but ReadIDCardInfo has no catch.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using VELRINIX.PEIS.ClientInfrastructure.ReadCard;

/// <summary>
/// 厦门一卡通读写器类（类名  整体标识）
///int ykt_opencard(int ndevicetype,  int ncom, int nbaud, ByVal pregion As String, , ByVal perrmsg As String)
///int ykt_closecard( ByVal perrmsg As String)
///int ykt_readcardno(int ndevicetype, int ncom, int nbaud, ByVal pregion As String, ByVal pdeptid As String, ByVal pdeptpass As String, , , )
///int ykt_readopencardno(ByVal pregion As String, ByVal pdeptid As String, ByVal pdeptpass As String, , ByVal pcardtype As String, ByVal perrmsg As String)
///int ykt_readopencardinfo(ByVal pRegion As String, ByVal pDeptid As String, ByVal pDeptpass As String, ByVal pIssuedeptid As String, ByVal pIssuedate As String, ByVal pCardtype As String, ByVal pCardno As String, ByVal pIdtype As String, ByVal pId As String, ByVal pName As String, , ByVal pBirth As String, ByVal pAddress As String, ByVal pTelephone As String, ByVal pErrmsg As String)
///int ykt_writeopentemp(ByVal pRegion As String, ByVal pDeptid As String, ByVal pDeptpass As String, ByVal pIssuedate As String, ByVal pCardno As String, ByVal pIdtype As String, ByVal pId As String, ByVal pName As String, , ByVal pBirth As String, ByVal pAddress As String, ByVal pTelephone As String, ByVal pErrmsg As String)
/// </summary>

namespace NE.CardReadWriter.Implement
{
    internal class XMYKTCardReadWriter : HealthCardReadWriter, ICardNumberWriter, ICardNumberReader
    {
        /// <summary>
        /// Serial port number passed to ykt_opencard; Open sets it from the com setting, which
        /// defaults to 9.
        /// </summary>
        private int com;
        /// <summary>
        /// Start position passed to the 4442 read in Read4442Cardno; Open sets it from the offset
        /// setting, which defaults to 0.
        /// </summary>
        private int offset;

        /// <summary>
        /// Parses six settings in a fixed order and stops at the first one that is not an integer,
        /// returning false with Message set. The device is opened only after all six parse.
        /// </summary>
        public override bool Open()
        {
            // Cleared first so that a successful Open does not leave an earlier error in Message.
            this.Message = null;
            StringBuilder pregion = new StringBuilder(32);
            StringBuilder pdeptid = new StringBuilder(32);
            // Receives the driver's error text; the capacity is the size of the buffer offered to
            // the native call.
            StringBuilder perrmsg = new StringBuilder(32);
            // The third argument is the value used when the key is absent.
            string s = IniConfigMgr.GetConfig("Card", "devicetype", "10");
            devicetype = 12;
            if (!int.TryParse(s, out devicetype))
            {
                Message = "Card.ini文件devicetype配置错误";
                return false;
            }
            string s1 = IniConfigMgr.GetConfig("Card", "baud", "1");
            baud = 1;
            if (!int.TryParse(s1, out baud))
            {
                Message = "Card.ini文件baud配置错误";
                return false;
            }
            string s2 = IniConfigMgr.GetConfig("Card", "com", "9");
            com = 9;
            if (!int.TryParse(s2, out com))
            {
                Message = "Card.ini文件com配置错误";
                return false;
            }
            // cardlen becomes sublength, the largest number of characters ReadCardNumber keeps.
            string s3 = IniConfigMgr.GetConfig("Card", "cardlen", "12");
            sublength = 12;
            if (!int.TryParse(s3, out sublength))
            {
                Message = "Card.ini文件com配置错误";
                return false;
            }

            string s4 = IniConfigMgr.GetConfig("Card", "offset", "0");
            offset = 0;
            if (!int.TryParse(s4, out offset))
            {
                Message = "Card.ini文件offset配置错误";
                return false;
            }
            // length is passed with offset to the 4442 read in Read4442Cardno.
            string s5 = IniConfigMgr.GetConfig("Card", "length", "32");
            length = 32;
            if (!int.TryParse(s5, out length))
            {
                Message = "Card.ini文件length配置错误";
                return false;
            }

            // Any nonzero result counts as failure, and the driver's error buffer becomes Message.
            // The region argument here is the literal XM, not the configured Region value.
            int openRe = (int)DriverYKT.ykt_opencard(devicetype, com, baud, "XM", perrmsg);

            // Stored before the result is checked, so pRegion is updated even when opening fails.
            // ReadIDCardInfo reads this value.
            pRegion = IniConfigMgr.GetConfig("Card", "Region", "XM");
            if (openRe != 0)
            {
                Message = perrmsg.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// The result of ykt_closecard is not checked, and Close returns true in every case.
        /// </summary>
        public override bool Close()
        {
            this.Message = null;
            StringBuilder perrmsg = new StringBuilder(32);
            DriverYKT.ykt_closecard(perrmsg);
            return true;
        }

        public override string Brand
        {
            get { return "厦门一卡通"; }
        }

        public override string Model
        {
            get { return "厦门一卡通"; }
        }

        #region 厦门一卡通读写（客户端本地调用）
        /// <summary>
        /// P/Invoke bindings using ANSI strings and stdcall. Each StringBuilder argument is an
        /// output buffer the native code fills, and its capacity is the buffer size offered.
        /// </summary>
        private static class DriverYKT
        {
            public const string YKTPath = "YKTClient.dll";

            [DllImport(YKTPath, EntryPoint = "ykt_opencard", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern int ykt_opencard(int ndevicetype, int ncom, int nbaud, string pregion, StringBuilder perrmsg);

            [DllImport(YKTPath, EntryPoint = "ykt_closecard", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern int ykt_closecard(StringBuilder perrmsg);

            [DllImport(YKTPath, EntryPoint = "ykt_readopencardno", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern int ykt_readopencardno(string pregion, string pdeptid, StringBuilder pdeptpass,
                StringBuilder pcardno, StringBuilder pcardtype, StringBuilder perrmsg);

            [DllImport(YKTPath, EntryPoint = "ykt_readcardno", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern int ykt_readcardno(int nDeviceType, int nCom, int nBaud, string pRegion, string pDeptid, StringBuilder pDeptpass, StringBuilder pCardno, StringBuilder pCardtype,
       StringBuilder pErrmsg);

            [DllImport(YKTPath, EntryPoint = "ykt_readopencardinfo", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern int ykt_readopencardinfo(string pRegion, string pDeptid, StringBuilder pDeptpass, StringBuilder pIssuedeptid, StringBuilder pIssuedate,
                StringBuilder pCardtype, StringBuilder pCardno, StringBuilder pIdtype, StringBuilder pId, StringBuilder pName,
                StringBuilder pSex, StringBuilder pBirth, StringBuilder pAddress, StringBuilder pTelephone, StringBuilder pErrmsg);

            /// <summary>
            /// Bound to fzyktclient.dll with default marshalling settings, unlike the explicit ANSI
            /// and StdCall settings of the other entries.
            /// </summary>
            [DllImport("fzyktclient.dll", EntryPoint = "ykt_readopencardinfo_local")]
            public static extern int ykt_readopencardinfo_local(StringBuilder region, StringBuilder deptid, StringBuilder deptkey, StringBuilder issuedeptid, StringBuilder issuedate,
                StringBuilder pCardtype, StringBuilder pCardno, StringBuilder Idtype, StringBuilder Id, StringBuilder Name,
                StringBuilder Sex, StringBuilder Birthdate, StringBuilder Company, StringBuilder Address, StringBuilder Telephone
                , StringBuilder Warnmsg,
                StringBuilder Errmsg);

            [DllImport(YKTPath, EntryPoint = "ykt_writeopentemp", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern int ykt_writeopentemp(StringBuilder pRegion, StringBuilder pDeptid, StringBuilder pDeptpass, StringBuilder pIssuedate,
                StringBuilder pCardno, StringBuilder pIdtype, StringBuilder pId, StringBuilder pName,
                StringBuilder pSex, StringBuilder pBirth, StringBuilder pAddress, StringBuilder pTelephone, StringBuilder pErrmsg);
        }
        #endregion


        /// <summary>
        /// 科室ID ，外部赋值
        /// </summary>
        public string DepartID { get; set; }

        private int baud = 1;

        /// <summary>
        /// Upper limit on the length of the number ReadCardNumber returns; Open overwrites it from
        /// cardlen.
        /// </summary>
        private int sublength = 12;
        private int devicetype = 12;
        private int length = 32;
        /// <summary>
        /// Region code used by ReadIDCardInfo; it stays empty until Open has run.
        /// </summary>
        private string pRegion = "";
        public void WriteCardNumber(string number)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Does not call Open, so an earlier Open must have set up the device and pRegion, and the
        /// caller must assign DepartID. The driver's return code is ignored, so the result holds
        /// whatever the buffers contain.
        /// </summary>
        public HealthCardInfo ReadIDCardInfo()
        {
            HealthCardInfo hci = new HealthCardInfo();
            StringBuilder pDeptpass = new StringBuilder(8);
            StringBuilder pIssuedeptid = new StringBuilder(4);
            StringBuilder pIssuedate = new StringBuilder(8);
            StringBuilder pCardtype = new StringBuilder(2);
            StringBuilder pCardno = new StringBuilder(16);
            StringBuilder pIdtype = new StringBuilder(16);
            StringBuilder pId = new StringBuilder(18);
            StringBuilder pName = new StringBuilder(16);
            StringBuilder pSex = new StringBuilder(1);
            StringBuilder pBirth = new StringBuilder(8);
            StringBuilder pValipydate = new StringBuilder(1024);
            StringBuilder pAddress = new StringBuilder(60);
            StringBuilder pTelephone = new StringBuilder(20);
            StringBuilder Warnmsg = new StringBuilder(1024);
            StringBuilder Errmsg = new StringBuilder(1024);
            // The last argument, the driver's message buffer, is filled into Warnmsg.
            DriverYKT.ykt_readopencardinfo(pRegion, DepartID, pDeptpass, pIssuedeptid,
                pIssuedate, pCardtype, pCardno, pIdtype, pId, pName, pSex, pBirth, pAddress,
                pTelephone, Warnmsg);
            hci.CardType = pCardtype.ToString(); //卡类型
            hci.Address = pAddress.ToString();      //地址
            hci.CardNumber = pCardno.ToString();     //卡号
            hci.Name = pName.ToString();     //姓名
            string pbirthdatestr = pBirth.ToString();
            if (pbirthdatestr.Length > 0)
            {
                if (pbirthdatestr.Length > 8)
                {
                    pbirthdatestr = pbirthdatestr.Substring(0, 8);
                }
                // Dates arrive as yyyyMMdd and are reshaped for DateTime.Parse, so 19800115
                // becomes 1980-01-15. A value of one to seven characters makes Substring throw,
                // and the exception reaches the caller.
                hci.DateBirth = DateTime.Parse(pbirthdatestr.Substring(0, 4) + "-" + pbirthdatestr.Substring(4, 2) + "-" + pbirthdatestr.Substring(6, 2));
            }

            string pIssuedatestr = pIssuedate.ToString();
            if (pIssuedatestr.Length > 0)
            {
                if (pIssuedatestr.Length > 8)
                {
                    pIssuedatestr = pIssuedatestr.Substring(0, 8);
                }
                // Uses the same yyyyMMdd conversion as the birth date; a longer value is first cut
                // to its first eight characters.
                hci.IssueDate = DateTime.Parse(pIssuedatestr.Substring(0, 4) + "-" + pIssuedatestr.Substring(4, 2) + "-" + pIssuedatestr.Substring(6, 2));
            }

            hci.Sex = (pSex.ToString());
            // Keeps only the first character when the driver returns more than one.
            if ((hci.Sex.Length > 0) && hci.Sex.Length > 1)
            {
                hci.Sex = (hci.Sex.Substring(0, 1));
            }

            hci.IssueDepartment = pIssuedeptid.ToString();
            // The issuing department is cut to at most four characters.
            if ((hci.IssueDepartment.Length > 0) && hci.IssueDepartment.Length > 4)
            {
                hci.IssueDepartment = (hci.IssueDepartment.Substring(0, 4));
            }
            hci.Telephone = (pTelephone.ToString());     //电话
            return hci;
        }

        /// <summary>
        /// Opens the device on each call, then reads the number with the fixed region XM and the
        /// caller's DepartID. The driver's return code is not checked. Returns null with Message
        /// set when Open fails or anything inside throws.
        /// </summary>
        public string ReadCardNumber()
        {
            Message = null;
            StringBuilder pCardno = new StringBuilder(32);

            try
            {
                if (!this.Open())
                {
                    return null;
                }
                StringBuilder pDeptpass = new StringBuilder(32);
                StringBuilder pCardtype = new StringBuilder(32);
                StringBuilder pErrmsg = new StringBuilder(32);
                DriverYKT.ykt_readopencardno("XM", DepartID, pDeptpass, pCardno, pCardtype, pErrmsg);
                string strCardno = pCardno.ToString();
                if (string.IsNullOrEmpty(strCardno))
                {
                    // An empty number falls back to the 4442 path, which returns null unless
                    // IC_readcard is "1".
                    strCardno = Read4442Cardno();

                }
                else
                {
                    string strNewCardno = string.Empty;
                    // When the value contains '=', the result is the ten characters starting at
                    // index 9. A value with '=' that is shorter than 19 characters throws, and the
                    // catch below reports it.
                    if (pCardno.ToString().Contains("="))
                    { strNewCardno = pCardno.ToString().Substring(9, 10); }
                    else
                    { strNewCardno = pCardno.ToString().Trim(); }
                    strCardno = strNewCardno.Trim();
                }
                // Cuts the number to sublength: with the default of 12, "0123456789ABCD" becomes
                // "0123456789AB". Shorter and empty values, and null from the fallback, are
                // returned unchanged.
                if (!string.IsNullOrEmpty(strCardno) && strCardno.Length > sublength)
                {
                    strCardno = strCardno.Substring(0, sublength);
                    return strCardno.Trim();
                }
                else
                {
                    return strCardno;
                }


            }
            catch (Exception ex)
            {
                Message = "读卡设备未接入或异常！\r\n" + ex.Message;
                return null;
            }

        }

        /// <summary>
        /// Active only when the IC_readcard setting is exactly "1"; otherwise it returns null and
        /// leaves Message as it is.
        /// </summary>
        public string Read4442Cardno()
        {
            string IC_readcard = IniConfigMgr.GetConfig("Card", "IC_readcard", "0");
            if (IC_readcard == "1")
            {
                Message = null;
                StringBuilder pCardno = new StringBuilder(100 * 5);
                try
                {

                    byte[] pDeptpass = new byte[1024];
                    StringBuilder pCardtype = new StringBuilder(1024);
                    StringBuilder pErrmsg = new StringBuilder(1024);
                    string returnString = "";
                    StringBuilder pLocalCardno = new StringBuilder(1024);

                    // Reads into a 1024-byte buffer using the offset and length set by Open. A
                    // nonzero return counts as failure and returns null with the driver's text.
                    long openCardRe = fzzpsyktclient.ykt_readopencard4442_ylzlocal(offset, length, pDeptpass, pCardtype, pErrmsg);
                    if (openCardRe != 0)
                    {
                        Message = "尝试读新临时卡失败:" + pErrmsg.ToString();
                        return null;
                    }

                    // Hex-encodes the first 128 bytes as two uppercase digits each, so 0x0A
                    // becomes "0A", giving a 256-character string whatever length was configured.
                    for (int i = 0; i < 128; i++)
                    {
                        returnString += pDeptpass[i].ToString("X").PadLeft(2, '0');
                    }
                    // The hex string goes to ICReadCardNo, and its output buffer is returned as
                    // the card number without checking the call's result.
                    fzzpsyktclient.ICReadCardNo(returnString, pLocalCardno);

                    return pLocalCardno.ToString();

                }
                catch (Exception ex)
                {
                    Message = "读卡设备未接入或异常！\r\n" + ex.Message;
                    return null;
                }
            }
            else
            {
                return null;
            }

        }
    }
}
