/*
 * Wraps the same native reader, but takes device type, baud rate, port, region and department ID
 * from the CEHR_CARD_INIT configuration section. Open configures and opens the device through
 * YKTClient.dll. ReadCardNumber calls Open, reads the number with ykt_readcardno, checks the
 * driver result and trims the number to at most 12 characters. ReadIDCardInfo relies on a previous
 * Open for region and department. There is no fallback reader, and the card-number length is not
 * configurable.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using VELRINIX.PEIS.ClientInfrastructure.ReadCard;

namespace NE.CardReadWriter.Implement
{
    internal class XMYKTCardReadWriter_174 : HealthCardReadWriter, ICardNumberWriter, ICardNumberReader
    {
        public override bool Open()
        {
            this.Message = null;
            StringBuilder pregion = new StringBuilder(32);
            StringBuilder pdeptid = new StringBuilder(32);
            StringBuilder perrmsg = new StringBuilder(32);
            // The default device type here is 12.
            string s = IniConfigMgr.GetConfig("CEHR_CARD_INIT", "DeviceType", "12");
            devicetype = 12;
            if (!int.TryParse(s, out devicetype))
            {
                Message = "Card.ini文件devicetype配置错误";
                return false;
            }
            // The Baud, Com, Region and deptid settings are read in this order. The first value
            // that is not an integer stops Open with Message set.
            string s1 = IniConfigMgr.GetConfig("CEHR_CARD_INIT", "Baud", "1");
            baud = 1;
            if (!int.TryParse(s1, out baud))
            {
                Message = "CEHR_SVR.ini文件Baud配置错误";
                return false;
            }
            string s2 = IniConfigMgr.GetConfig("CEHR_CARD_INIT", "Com", "9");
            com = 9;
            if (!int.TryParse(s2, out com))
            {
                Message = "CEHR_SVR.ini文件Com配置错误";
                return false;
            }

            // Region and department are reloaded from configuration on each Open, so any DepartID
            // the caller assigned is replaced; deptid defaults to 0319.
            pRegion = IniConfigMgr.GetConfig("CEHR_CARD_INIT", "Region", "XM");
            DepartID = IniConfigMgr.GetConfig("CEHR_CARD_INIT", "deptid", "0319");
            // The configured region is passed to the driver. A nonzero result is a failure, and
            // the driver's text goes into Message.
            int openRe = (int)DriverYKT.ykt_opencard(devicetype, com, baud, pRegion, perrmsg);
            if (openRe != 0)
            {
                Message = perrmsg.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Close ignores the driver result and always returns true.
        /// </summary>
        public override bool Close()
        {
            this.Message = null;
            StringBuilder pErrmsg = new StringBuilder(32);
            DriverYKT.ykt_closecard(pErrmsg);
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
        /// P/Invoke bindings using ANSI strings and stdcall. StringBuilder arguments are output
        /// buffers whose capacity is the size offered to the native code.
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
        /// <summary>
        /// Device parameters filled by Open and reused by ReadCardNumber for ykt_readcardno.
        /// </summary>
        private int com;
        private int baud = 1;
        private int devicetype = 12;

        /// <summary>
        /// Region code used by the driver calls; empty until Open has run.
        /// </summary>
        private string pRegion = "";
        public void WriteCardNumber(string number)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Needs an earlier Open to set pRegion and DepartID. The driver's return code is ignored,
        /// and the fields reflect whatever the buffers hold.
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
            StringBuilder pAddress = new StringBuilder(60);
            StringBuilder pTelephone = new StringBuilder(20);
            StringBuilder Errmsg = new StringBuilder(1024);
            DriverYKT.ykt_readopencardinfo(pRegion, DepartID, pDeptpass, pIssuedeptid,
                pIssuedate, pCardtype, pCardno, pIdtype, pId, pName, pSex, pBirth, pAddress,
                pTelephone, Errmsg);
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
                // Reshapes yyyyMMdd for DateTime.Parse, so 19800115 becomes 1980-01-15. A value of
                // one to seven characters makes Substring throw, and nothing here catches it.
                hci.DateBirth = DateTime.Parse(pbirthdatestr.Substring(0, 4) + "-" + pbirthdatestr.Substring(4, 2) + "-" + pbirthdatestr.Substring(6, 2));
            }

            string pIssuedatestr = pIssuedate.ToString();
            if (pIssuedatestr.Length > 0)
            {
                if (pIssuedatestr.Length > 8)
                {
                    pIssuedatestr = pIssuedatestr.Substring(0, 8);
                }
                // Uses the same conversion for the issue date; a value longer than eight
                // characters is first cut to eight.
                hci.IssueDate = DateTime.Parse(pIssuedatestr.Substring(0, 4) + "-" + pIssuedatestr.Substring(4, 2) + "-" + pIssuedatestr.Substring(6, 2));
            }

            hci.Sex = (pSex.ToString());
            // Keeps only the first character when more than one comes back.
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
        /// Opens the device and then reads the number; a nonzero driver result returns null with
        /// the driver's error text. The post-processing runs outside the try, so exceptions there
        /// reach the caller.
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
                // Passes device type, port and baud as well as region and department, all taken
                // from the values Open just loaded.
                if (DriverYKT.ykt_readcardno(devicetype, com, baud, pRegion, DepartID, pDeptpass,
        pCardno, pCardtype, pErrmsg) != 0)
                {
                    Message = pErrmsg.ToString();
                    return null;
                }
            }
            catch (Exception ex)
            {
                Message = "读卡设备未接入或异常！\r\n" + ex.Message;
                return null;
            }

            // An empty buffer gives null rather than an empty string.
            if (pCardno.Length > 0)
            {
                string strNewCardno = string.Empty;
                // With '=', the result is the ten characters from index 9. A shorter value throws,
                // and that exception is not caught here.
                if (pCardno.ToString().Contains("="))
                { strNewCardno = pCardno.ToString().Substring(9, 10); }
                else
                { strNewCardno = pCardno.ToString().Trim(); }
                string strCardno = strNewCardno;


                strCardno = strCardno.Trim();

                // The limit is a fixed 12 characters, so a 15-character number keeps its first 12.
                if (strCardno.Length > 12)
                {
                    strCardno = strCardno.Substring(0, 12);
                }
                return strCardno.Trim();
            }
            else
            { return null; }


        }
    }

}
