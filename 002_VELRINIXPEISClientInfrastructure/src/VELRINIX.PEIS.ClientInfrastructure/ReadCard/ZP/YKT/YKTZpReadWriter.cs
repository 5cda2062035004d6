/*
 * Reads a card number, first through a request/reply file exchange in a configured folder and then
 * through a chain of native card-reader calls. ReadCardNumber tries the file route, then a social
 * security card read, an optional separate reader library, and two reads of the same memory-card
 * region that are decoded differently, stopping at the first non-empty result. Each reader calls
 * Open, which reloads device type, port, baud, region and department password from configuration
 * into shared fields, and ReadCardNumber calls Close after each attempt. fzyktclient declares the
 * native entry points that all of these reads go through.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using NLog;
namespace VELRINIX.PEIS.ClientInfrastructure.ReadCard.ZP.YKT
{
    class YKTZPCardReadWriter : HealthCardReadWriter, ICardNumberReader
    {
        readonly ILogger log = LogManager.GetLogger(nameof(YKTZPCardReadWriter));
        /// <summary>
        /// Device settings default here, but Open overwrites baud, devicetype, com, pRegion and
        /// DeptPass from configuration on every call, so these values only matter before the first
        /// Open.
        /// </summary>
        int baud = 1;
        int devicetype = 12;
        /// <summary>
        /// Filled by Open and read by ReadOpenCardno, so ReadOpenCardno must open the device before
        /// it builds its region buffer.
        /// </summary>
        string pRegion = "";
        string DeptPass = "";
        int com;
        /// <summary>
        /// Returns the first non-empty number in a fixed order: reply file, social security card,
        /// separate library, decrypted read, then the character-mixing read. The last step's value
        /// is returned even when it is null or empty.
        /// </summary>
        public string ReadCardNumber()
        {
            string cardnum = "";
            #region yktcard
            // An empty Path setting skips the file exchange entirely and goes straight to the
            // device reads.
            string txtpath = IniConfigMgr.GetConfig("FilePathCard", "Path", "");
            if (!string.IsNullOrEmpty(txtpath))
            {
                string requestpath = Path.GetFullPath(txtpath) + @"\request.txt";
                string replypath = Path.GetFullPath(txtpath) + @"\reply.txt";
                string sqlvalue = "[mzghsk]\r\nrequest=TRUE";
                // The request is written only when no request file exists yet, then the method
                // waits 100 ms before looking for a reply.
                if (!File.Exists(requestpath))
                {
                    WCardReadtxt(requestpath, sqlvalue);
                    Thread.Sleep(100);
                }
                // With no reply file present, control falls through to the device reads instead of
                // waiting further.
                if (File.Exists(replypath))
                {
                   
                    // Splitting on '\r' leaves a leading '\n' on later lines, which is why the key
                    // test uses Contains rather than an exact match.
                    string[] std1 = File.ReadAllText(replypath, Encoding.Default).Split('\r');
                    if (std1 != null && std1.Length > 0)
                    {
                        // A later ICKH line overwrites an earlier one, and only the text between
                        // the first and second '=' is kept; for example, "ICKH=12345" yields
                        // "12345".
                        for (int i = 0; i < std1.Length; i++)
                        {
                            string[] std1_1 = std1[i].Split('=');
                            if (std1_1.Length > 1 && std1_1[0].Contains("ICKH"))
                            {
                                cardnum = std1_1[1];
                            }
                        }
                    }
                    // The reply is deleted after being read, so the next call cannot reuse a stale
                    // number.
                    File.Delete(replypath);
                    return cardnum;
                }
                     
            }
            #endregion
            log.Debug("ReadCardNumber-读卡");
            // Each reader opens the device itself, so the device is closed after every attempt to
            // leave the next reader starting from a closed device.
            cardnum = ReadOpenCardno();
            Close();
            if (!string.IsNullOrEmpty(cardnum))
            {
                log.Debug("读医保卡-卡号：" + cardnum);
                return cardnum;
            }
                
            cardnum = ReadExtrenCardNo();
            Close();
            if (!string.IsNullOrEmpty(cardnum))
            {
                log.Debug("读易联众旧卡-卡号：" + cardnum);
                return cardnum;

            }
               
            cardnum = ReadZYCardno();
            Close();
            if (!string.IsNullOrEmpty(cardnum))
            {
                log.Debug("读智业卡-卡号：" + cardnum);
                return cardnum;
            }
               
            cardnum = Read4442Cardno();
            log.Debug("读4442卡-卡号：" + cardnum);
            Close();
            return cardnum;
        }
        /// <summary>
        /// Runs the input through the native decrypt routine with a fixed key and returns whatever
        /// it writes into a 500-character buffer.
        /// </summary>
        private string GetEncryptStr(string enstr)
        {
            StringBuilder destr = new StringBuilder(enstr);
            StringBuilder inkey = new StringBuilder("YOUR_DECRYPT_KEY");
            StringBuilder decerate = new StringBuilder(500);
            fzyktclient.zoedecrypt_key(destr, inkey, decerate);
            return decerate.ToString();
        }
        /// <summary>
        /// Reads through the separate IC_readcard library only when the Card/IC_readcard setting is
        /// "1". It returns an empty string when that setting is off or nothing usable is read, and
        /// null when Open fails or the call throws.
        /// </summary>
        unsafe string ReadExtrenCardNo()
        {
            string carNo = "";
            string data;
            if (IniConfigMgr.GetConfig("Card", "IC_readcard", "0") == "1")
            {
                char* inforeturn = null;
                try
                {
                    if (!Open())
                        return null;

                    inforeturn = fzyktclient.IC_readcard();

                    // The native call returns a pointer to an ANSI string. A null pointer gives a
                    // null string, which the following test treats the same as an empty read.
                    data = Marshal.PtrToStringAnsi((IntPtr)inforeturn);

                    // The reply "-1" is treated as a failed read and leaves carNo empty.
                    if ((!string.IsNullOrEmpty(data)) && data!="-1")
                    {
                        carNo= data;

                    }
                }
                catch (Exception ex)
                {
                    Message = "读卡设备未接入或异常！\r\n"+ex.Message;
                    return null;
                }
                finally
                {
                    inforeturn = null;
                }
            }
            return carNo;
        }
        /// <summary>
        /// Creates the file with one line, or appends the value as a new line if the file already
        /// exists.
        /// </summary>
        public static void WCardReadtxt(string path, string value)
        {
            if (!File.Exists(path))
            {
                FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write);
                StreamWriter m_streamWriter = new StreamWriter(fs);
                m_streamWriter.WriteLine(value);
                m_streamWriter.Close();
                fs.Close();
                fs.Dispose();
            }
            else
            {
                StreamWriter sw = File.AppendText(path);
                sw.WriteLine(value);
                sw.Close();
                sw.Dispose();

            }
        }

        /// <summary>
        /// Appends a line to log.txt at the root of drive D, creating the file on first use.
        /// </summary>
        public static void Wtmptxt(string value)
        {
            string path = "D:\\" + "log.txt";
            if (!File.Exists(path))
            {
                FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write);
                StreamWriter m_streamWriter = new StreamWriter(fs);
                m_streamWriter.WriteLine(value);
                m_streamWriter.Close();
                fs.Close();
                fs.Dispose();
                return;
            }
            StreamWriter sw = File.AppendText(path);
            sw.WriteLine(value);
            sw.Close();
            sw.Dispose();
        }
        /// <summary>
        /// Passed to the social security read as the department id. A null value gives an empty
        /// StringBuilder, so the native call receives an empty string.
        /// </summary>
        public string DepartID { get; set; }


        /// <summary>
        /// Reads 24 characters at offset 32 from the memory card and combines each character with a
        /// key character. The result counts as a card number only when it is at least 16 characters
        /// long; otherwise the method returns null.
        /// </summary>
        public string Read4442Cardno()
        {
            string carNo = "";

            Message = null;

            StringBuilder outstr = new StringBuilder(500);

            try
            {
                log.Debug("尝试读4442卡！");

                if (!Open())
                {
                    log.Debug("打开设备失败！");
                    return null;
                }


                log.Debug("打开设备成功！");

                int offset = 32;

                int length = 24;

                StringBuilder pData = new StringBuilder(500);

                StringBuilder pWarnmsg = new StringBuilder();

                StringBuilder pErrmsg = new StringBuilder();

              

                // A non-zero return means failure; the native error text is copied into Message
                // and the method gives up.
                int T = fzyktclient.ykt_readopencard4442_local(offset, length, pData, pWarnmsg, pErrmsg);

                if (T != 0)
                {
                    Message = "尝试读新临时卡失败:" + pErrmsg?.ToString();
                    log.Debug("尝试读新临时卡失败-尝试读4442卡！" + pErrmsg?.ToString());
                    return null;
                }

                string source = pData.ToString();

                var special = "YOUR_CARD_KEY";

                // Character i is paired with key character (i + 1) % key length, so the first data
                // character uses the second key character and the pairing wraps; with a key of
                // length 5, i = 4 uses key index 0.
                for (var i = 0; i < source.Length; i++)
                {
                    long b, f;
                    b = (int)Convert.ToChar(source.Substring(i, 1));
                    f = (int)Convert.ToChar(special.Substring((i + 1) % special.Length, 1));
                    long c = 0;
                    bool[] s = new bool[32];
                    bool[] p = new bool[32];
                    // Takes apart the low 32 bits of both character codes: dividing by 2^j and
                    // taking the floor of the remainder mod 2 is non-zero exactly when bit j is
                    // set.
                    for (var j = 0; j < 32; ++j)
                    {
                        var x = b / (Math.Pow(2, j)) % 2;
                        var y = f / (Math.Pow(2, j)) % 2;
                        if (Math.Floor(x) > 0)
                        {
                            s[j] = true;
                        }
                        if (Math.Floor(y) > 0)
                        {
                            p[j] = true;
                        }
                    }
                    // Sets bit k where exactly one of the two inputs has it, which is a bitwise
                    // exclusive OR; for example, codes 0x41 and 0x03 give 0x42.
                    for (var k = 0; k < 32; ++k)
                    {
                        if ((s[k] && !p[k]) || (!s[k] && p[k]))
                        {
                            c += Convert.ToInt64(Math.Pow(2, k));
                        }
                    }
                    carNo += ((char)c).ToString();
                }
                if (carNo.Length >= 16)
                {
                    return carNo;
                }

            }
            catch (Exception ex)
            {
                Message = "读卡设备未接入或异常！\r\n" + ex.Message;
                return null;
            }

            return null;
        }

        /// <summary>
        /// Reads the same 24 characters at offset 32 as Read4442Cardno but decrypts them and
        /// returns characters 4 through 15 of the result.
        /// </summary>
        public string ReadZYCardno()
        {

            Message = null;

            StringBuilder outstr = new StringBuilder(500);

            try
            {

                log.Debug("尝试读ReadZYCardno！");


                if (!Open())
                {
                    log.Debug("打开设备失败！");

                    return null;
                }

                log.Debug("打开设备成功");
                int offset = 32;

                int length = 24;

                StringBuilder pData = new StringBuilder(500);
                StringBuilder pWarnmsg = new StringBuilder();
                StringBuilder pErrmsg = new StringBuilder();

                int T = fzyktclient.ykt_readopencard4442_local(offset, length, pData, pWarnmsg, pErrmsg);

                if (T != 0)
                {
                    log.Debug("尝试读智业卡失败！" + pErrmsg);
                    Message = "尝试读读智业卡失败:" + pErrmsg;
                    return null;
                }



                string da = pData.ToString();

                if (!string.IsNullOrEmpty(da) && da.Length >= 24)
                {
                    da = da.Substring(0, 24);


                    // If the decrypted text is shorter than 16 characters, Substring throws, and
                    // the catch below turns that into a null result with Message set.
                    return GetEncryptStr(da).Substring(4, 12);

                }
            }
            catch (Exception ex)
            {

                log.Debug("读卡设备未接入或异常-" + ex);
                Message = "读卡设备未接入或异常！\r\n" + ex.Message;
                return null;
            }

            return null;
        }

        /// <summary>
        /// Returns null when Open fails, the native read reports an error, or an exception occurs.
        /// It returns an empty string after closing the device when the read succeeds but yields no
        /// number.
        /// </summary>
        public string ReadOpenCardno()
        {
            log.Debug("尝试读社保卡！");

            if (!Open())
            {
                log.Debug("打开设备失败！");

                return null;
            }

            log.Debug("打开设备成功！");
            Message = null;

            StringBuilder outstr = new StringBuilder(500);

            try
            {
                // Uses the password and region that Open just loaded from configuration; the empty
                // 500-capacity buffers give the native call room to write its outputs.
                StringBuilder pDeptpass = new StringBuilder(DeptPass);

                StringBuilder pCardtype = new StringBuilder(500);
                StringBuilder pRegion = new StringBuilder(this.pRegion);

                StringBuilder pDeptid = new StringBuilder(DepartID);

                StringBuilder pIdtype = new StringBuilder(500);
                StringBuilder pErrmsg = new StringBuilder(500);

             

                int T = fzyktclient.ykt_readopencardno_local(pRegion, pDeptid, pDeptpass, pCardtype, outstr, pIdtype, pErrmsg);

                if (T != 0)
                {
                    log.Debug("尝试读社保卡失败！" + pErrmsg);
                    Message = "读医保卡失败：" + pErrmsg;

                    return null;
                }


                if (!string.IsNullOrEmpty(outstr.ToString()))
                {

                    log.Debug("尝试读社保卡成功！卡号：" + outstr);
                    return outstr.ToString();
                }

            }
            catch (Exception ex)
            {
                Message = "读卡设备未接入或异常！\r\n" + ex.Message;

                return null;
            }
            Close();
            return "";

        }
        /// <summary>
        /// Reloads all device settings from the Card section on every call, so configuration
        /// changes take effect on the next read. A non-numeric device type, baud or port fails
        /// before the device is touched.
        /// </summary>
        public override bool Open()
        {
            Message = null;
            StringBuilder inforeturn2 = new StringBuilder(32);
            StringBuilder pWarnmsg = new StringBuilder(32);
            StringBuilder pErrmsg = new StringBuilder(32);


            // If a key is missing, the defaults are device type 12, baud 1 and port 9.
            string tmpdevicetype = IniConfigMgr.GetConfig("Card", "devicetype", "12"); devicetype = 12;
            if (!int.TryParse(tmpdevicetype, out devicetype))
            {
                Message = "Card.ini文件devicetype配置错误";
                log.Debug(Message);
                return false;
            }
            string tmpbaud = IniConfigMgr.GetConfig("Card", "baud", "1"); baud = 1;
            if (!int.TryParse(tmpbaud, out baud))
            {
                Message = "Card.ini文件baud配置错误";
                log.Debug(Message);
                return false;
            }
            string tmpcom = IniConfigMgr.GetConfig("Card", "com", "9"); com = 9;
            if (!int.TryParse(tmpcom, out com))
            {
                Message = "Card.ini文件com配置错误";
                log.Debug(Message);
                return false;
            }

            pRegion = IniConfigMgr.GetConfig("Card", "Region", "XM");
            DeptPass = IniConfigMgr.GetConfig("Card", "DeptPass", "");
            // The failure message includes every parameter and the native error text, so one log
            // line shows which configuration was tried.
            int T = (int)fzyktclient.ykt_opendevice(devicetype, com, baud, "XM", pWarnmsg, pErrmsg);
            if (T != 0)
            {
                Message = $"devicetype:{devicetype},Region:{pRegion},baud:{baud},com:{com}," + pErrmsg;
                log.Debug(Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns false only when the native call throws. The native return code is logged but not
        /// checked, so a device that was never opened still reports true.
        /// </summary>
        public override bool Close()
        {
            Message = null;
            try
            {
                StringBuilder PPW = new StringBuilder(32), PPS = new StringBuilder(32);
                var res = fzyktclient.ykt_closedevice(PPW, PPS);
                log.Debug("关闭一卡通：" + res + "Message: " + Message);
            }
            catch (Exception ex)
            {
                Message = ex.Message;
                log.Debug("关闭一卡通：" + Message);
                return false;
            }
            return true;
        }
        public override string Brand => "易联众III一卡通";
        public override string Model => "易联众III一卡通";
        /// <summary>
        /// Always returns null; this reader supplies only card numbers.
        /// </summary>
        public HealthCardInfo ReadIDCardInfo()
        {
            return null;
        }



    }

    /// <summary>
    /// Declares the native functions with ANSI strings and the stdcall convention. Each
    /// StringBuilder's capacity sets how much the native side can write into it, so output buffers
    /// must be created large enough before each call.
    /// </summary>
    class fzyktclient
    {
        #region 动态库信息
        public const string YKTPath = @"fzyktclient.dll";
        public const string YKTCardPath = @"IC_readcard.dll";
        public const string encryptPath = @"ZoeEncrypt.dll";
        #endregion

        #region 一卡通
        [DllImport(YKTPath, EntryPoint = "ykt_opendevice", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]

        public static extern int ykt_opendevice(int nDeviceType, int nCom, int nBaud, string pRegion, 
            StringBuilder pWarnmsg, StringBuilder pErrmsg);

        [DllImport(YKTPath, EntryPoint = "ykt_closedevice", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int ykt_closedevice(StringBuilder rarnmsg, StringBuilder perrmsg);

        [DllImport(YKTPath, EntryPoint = "ykt_readopencardno_local", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int ykt_readopencardno_local(StringBuilder pRegion, StringBuilder pDeptid, StringBuilder pDeptKey,
         StringBuilder pCardtype, StringBuilder pCardno, StringBuilder pWarnmsg, StringBuilder pErrmsg);

        [DllImport(YKTPath, EntryPoint = "ykt_readopencard4428_local", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int ykt_readopencard4428_local(int offset, int length, StringBuilder pData, 
            StringBuilder pWarnmsg, StringBuilder pErrmsg);

        [DllImport(YKTPath, EntryPoint = "ykt_readopencard4442_local", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int ykt_readopencard4442_local(int offset, int length, StringBuilder pData,
            StringBuilder pWarnmsg, StringBuilder pErrmsg);

        [DllImport(YKTPath, EntryPoint = "ykt_readmagicopencard_local", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int ykt_readmagicopencard_local(string pRegion, string pDeptid, 
            StringBuilder pDeptpass,
            StringBuilder pIssuedeptid, StringBuilder pIssuedate, 
            StringBuilder pCardtype, StringBuilder pCardno, StringBuilder pIdtype,
            StringBuilder pId, StringBuilder pName, StringBuilder pSex, StringBuilder pBirth, 
            StringBuilder pCompany, StringBuilder pAddress, StringBuilder pTelephone, 
            StringBuilder pWarnmsg, StringBuilder pErrmsg);

        [DllImport(YKTPath, EntryPoint = "ykt_readmagicextendopencard_local", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int ykt_readmagicextendopencard_local(StringBuilder pRegion,
                                                                    StringBuilder pDeptid, 
                                                                    StringBuilder pDeptpass,
                                                                    int delay, 
                                                                    StringBuilder pTrack1Info,
                                                                    StringBuilder pTrack1Len, 
                                                                    StringBuilder pTrack2Info, 
                                                                    StringBuilder pTrack2Len, 
                                                                    StringBuilder pTrack3Info,
                                                                    StringBuilder pTrack3Len, 
                                                                    StringBuilder pWarnmsg, 
                                                                    StringBuilder pErrmsg);


        [DllImport(encryptPath, EntryPoint = "zoedecrypt_key", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int zoedecrypt_key(StringBuilder strSrc,StringBuilder strKey,StringBuilder strDest);
        #endregion

        #region 独立dll
        /// <summary>
        /// No charset or calling convention is given here, so the platform defaults apply, and the
        /// returned pointer must be converted with Marshal by the caller.
        /// </summary>
        [DllImport(YKTCardPath, EntryPoint = "IC_readcard")]
        public static extern unsafe char* IC_readcard();
        #endregion
    }
}
