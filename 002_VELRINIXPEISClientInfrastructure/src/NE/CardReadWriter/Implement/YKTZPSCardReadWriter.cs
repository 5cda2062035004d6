/*
 * Reads card numbers through two native paths. ReadCardNumber uses only the ICK library read,
 * switched on by the IC_readcard config flag. Read4442Cardno and ReadOpenCardno go through the
 * card-service library: each opens the device first and closes it again on the way out. Open loads
 * device settings, region and department password from the Card configuration section into fields
 * that ReadOpenCardno reuses. Read4442Cardno turns a 16-byte memory block into a number by XOR
 * with a fixed key string. Errors end up in Message, and failing reads return null.
 */
using VELRINIX.PEIS.ClientInfrastructure.ReadCard;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace NE.CardReadWriter.Implement
{
    class YKTZPSCardReadWriter : HealthCardReadWriter, ICardNumberReader
    {
        /// <summary>
        /// A null, an empty string, text containing the failure marker, or only zeros all count as
        /// no card; for example 0000000000 is empty once the zeros are removed, so null is
        /// returned.
        /// </summary>
        public string ReadCardNumber()
        {
            string htCard = "";
            htCard =  ReadHTExtrenCardNo();
            if (string.IsNullOrEmpty(htCard) || htCard.Contains("读卡失败") || string.IsNullOrEmpty(htCard.Replace("0", "")))
            {
                return null;
            }
            return htCard;
        }

        /// <summary>
        /// Returns an empty string when IC_readcard is not 1, and ReadCardNumber then yields null.
        /// </summary>
        private string ReadHTExtrenCardNo()
        {
            string newCard = "";
            if (IniConfigMgr.GetConfig("Card", "IC_readcard", "0") == "1")
            {
                string strPre = IniConfigMgr.GetConfig("Card", "IC_readcard_pre", "");
                try
                {
                    IntPtr ptr;
                    // The native call hands back a pointer to an ANSI string, and the number is
                    // taken from that text.
                    fzzpsyktclient.ICK_ReadCardNo(out ptr);
                    newCard = Marshal.PtrToStringAnsi(ptr);
                    if (!string.IsNullOrEmpty(newCard))
                    {
                        // With a configured prefix the number gets the prefix and keeps its full
                        // length; without one it is capped at 16 characters, so 20 characters
                        // become the first 16.
                        if (!string.IsNullOrEmpty(strPre))
                        {
                            newCard = strPre + newCard;
                        }
                        else if (newCard.Length > 16)
                        {
                            newCard = newCard.Substring(0, 16);
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.Message = "读卡设备未接入或异常！\r\n" + ex.Message;
                    return null;
                }
                // Every occurrence of FZYB is removed, including any inside the configured prefix.
                newCard = newCard.Replace("FZYB", "");
            }
            return newCard;
        }

        //如果文件不存在，就创建该文件
        //如果文件已经存在了，就追加内容
        public static void WCardReadtxt(string path, string value)
        {
            // Both branches write the value followed by a newline, using StreamWriter's UTF-8
            // encoding.
            if (!System.IO.File.Exists(path))
            {
                FileStream fs1 = new FileStream(path, FileMode.Create, FileAccess.Write);//创建写入文件 
                StreamWriter sw = new StreamWriter(fs1);
                sw.WriteLine(value);//开始写入值
                sw.Close();
                fs1.Close();

                fs1.Dispose();
            }
            else
            {
                StreamWriter sr = File.AppendText(path);
                sr.WriteLine(value);
                sr.Close();
                sr.Dispose();
            }
        }
        /// <summary>
        /// Same create-or-append behaviour as WCardReadtxt, but with a fixed path on drive D.
        /// </summary>
        public static void Wtmptxt(string value)
        {
            string path = @"D:\log.txt";
            if (!System.IO.File.Exists(path))
            {
                FileStream fs1 = new FileStream(path, FileMode.Create, FileAccess.Write);//创建写入文件 
                StreamWriter sw = new StreamWriter(fs1);
                sw.WriteLine(value);//开始写入值
                sw.Close();
                fs1.Close();

                fs1.Dispose();
            }
            else
            {
                StreamWriter sr = File.AppendText(path);
                sr.WriteLine(value);
                sr.Close();
                sr.Dispose();
            }
        }

        /// <summary>
        /// Department id set by HealthCardReaderMgr and sent by ReadOpenCardno.
        /// </summary>
        public string DepartID
        {
            get;set;
        }

        /// <summary>
        /// Opens the device and reads 16 bytes at offset 32 of card memory as text. It then decodes
        /// them against the key and closes the device in finally, whatever the outcome.
        /// </summary>
        public string Read4442Cardno()
        {
            string sNewcard = "";
            this.Message = null;
            StringBuilder lscardNo = new StringBuilder(500);

            try
            {

                if (!this.Open())
                {
                    return null;
                }

                var ldwOffset = 32;
                var ldwSize = 16;
                StringBuilder lscarPass = new StringBuilder(500);
                StringBuilder lsDeptID = new StringBuilder(500);
                StringBuilder pErrmsg = new StringBuilder(500);
                // The buffers bind by position to data, warning and error, so lscarPass receives
                // the card data and lsDeptID the warning text.
                var retReadCardRet = fzzpsyktclient.ykt_readopencard4442_local(ldwOffset, ldwSize, lscarPass, lsDeptID, pErrmsg);
                if (retReadCardRet != 0)
                {
                    this.Message = "尝试读新临时卡失败:" + pErrmsg.ToString();
                    return null;
                }
                else
                {
                    string tcard = lscarPass.ToString();
                    // Each data character is XORed with the key character one position ahead,
                    // wrapping after eight: index 0 uses key index 1 (z), and index 7 uses index 0
                    // (f).
                    string tsubstr = "fzxjcard";
                    //a ^ b
                    for (int i = 0; i < tcard.Length;i++ )
                    {
                        Int64 stra = Convert.ToInt32(Convert.ToChar(tcard.Substring(i, 1)));
                        Int64 strb = Convert.ToInt32(Convert.ToChar(tsubstr.Substring((i + 1) % tsubstr.Length, 1)));

                        Int64 iret = 0;
                        bool[] arr = new bool[32];
                        bool[] barr = new bool[32];
                        // Bit j is found by dividing by 2^j and flooring the remainder mod 2; for
                        // 5 that sets bits 0 and 2.
                        for (int j = 0;j<32;j++)
                        {
                            double tpow = Math.Pow(2, j);
                            double a1 = (stra / tpow) % 2;
                            double b1 = (strb / tpow) % 2;
                            if (Math.Floor(a1) > 0)
                            {
                                arr[j] = true;
                            }
                            if (Math.Floor(b1) > 0)
                            {
                                barr[j] = true;
                            }
                        }
                        // Bits that differ are added back into the result, which makes an XOR: 65
                        // (A) with 122 (z) gives 59.
                        for (int j = 0; j < 32; j++)
                        {
                            if ((arr[j] && !barr[j]) || (!arr[j] && barr[j]))
                            {
                                iret += Convert.ToInt64(Math.Pow(2, j));
                            }
                        }
                        sNewcard += Convert.ToChar((int)iret);
                    }
                    // Fewer than 16 decoded characters counts as no card and returns null without
                    // setting Message.
                    if (sNewcard.Length >= 16)
                    {
                        return sNewcard;
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                this.Message = "读卡设备未接入或异常！\r\n" + ex.Message;
                return null;
            }
            finally
            {
                // Close clears Message, so the read's text is saved before Close and restored
                // after it.
                string msg = this.Message;
                this.Close();
                this.Message = msg;
            }
        }



        /// <summary>
        /// Opens the device before clearing Message, so a failed Open keeps its own error text.
        /// </summary>
        public string ReadOpenCardno()
        {
            if (!this.Open())
            {
                return null;
            }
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


                // Same buffer order as the card-service signature: lswarnmsg receives the card
                // type, lscardNo the number and lsErrInfo the error text.
                long iret = fzzpsyktclient.ykt_readopencardno_local(lswarnctype, lsDeptID, lscarPass, lswarnmsg, lscardNo, lserrmsg, lsErrInfo);
                if (iret != 0)
                {
                    // Close runs before Message is set because Close resets Message to null.
                    this.Close();
                    this.Message = "读医保卡失败：" + lsErrInfo.ToString();
                    return null;
                }
                if (!string.IsNullOrEmpty(lscardNo.ToString()))
                {
                    this.Close();
                    return lscardNo.ToString();

                }
            }
            catch (Exception ex)
            {
                this.Close();
                this.Message = "读卡设备未接入或异常！\r\n" + ex.Message;
                return null;
            }
            // A zero return with an empty number gives an empty string, not null.
            this.Close();
            return "";
        }

        int com;
        int baud = 1;
        int devicetype = 12;
        string pRegion = "";
        string DeptPass = "";

        /// <summary>
        /// A non-numeric devicetype, baud or com fails before the device is touched; the region and
        /// password are kept in fields for ReadOpenCardno.
        /// </summary>
        public override bool Open()
        {
            this.Message = null;


            //读取当前读卡配置信息
            StringBuilder warnmsg = new StringBuilder(32);
            StringBuilder errmsg = new StringBuilder(32);
            string tdevicetype = IniConfigMgr.GetConfig("Card", "devicetype", "12");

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

            // A non-zero return fails, and Message holds the settings, for example
            // devicetype:12,Region:XM,baud:1,com:9, followed by the library's error text.
            int iret = (int)fzzpsyktclient.ykt_opendevice(devicetype, com, baud, pRegion, warnmsg, errmsg);
            if (iret != 0)
            {
                this.Message = string.Format("devicetype:{0},Region:{1},baud:{2},com:{3},", devicetype, pRegion, baud, com) + errmsg.ToString();
                return false;
            }

            return true;
        }

        public override bool Close()
        {
            this.Message = null;

            StringBuilder warnmsg = new StringBuilder(32);
            StringBuilder errmsg = new StringBuilder(32);
            try
            {
                // Any return value counts as success; only an exception from the call makes Close
                // return false.
                long iret = fzzpsyktclient.ykt_closedevice(warnmsg, errmsg);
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
                return "易联众III一卡通";
            }
        }

        public override string Model
        {
            get
            {
                return "易联众III一卡通";
            }
        }

        /// <summary>
        /// Always returns null, so this reader supplies no personal information.
        /// </summary>
        public HealthCardInfo ReadIDCardInfo()
        {
            return null;
        }
    }
}
