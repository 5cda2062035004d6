/*
 * Plain public-field container with no behaviour; whoever performs the card read fills and reads
 * these fields.
 */
namespace VELRINIX.PEIS.ClientInfrastructure.ReadCard
{
    /// <summary>
    /// 一卡通读卡参数与读出的持卡人信息
    /// </summary>
    public class ReadCard
    {
        /// <summary>
        /// Because these are fields, not properties, the three ints start at 0 and every string
        /// starts at null until assigned.
        /// </summary>
        public int intDeviceType;
        public int intCom;
        public int intBaud;
        public string strRegion;
        public string strDeptid;
        public string strDeptpass;
        public string strIssuedeptid;
        public string strIssuedate;
        public string strCardtype;
        public string strCardno;
        public string strIdtype;
        public string strId;
        public string strName;
        public string strSex;
        public string strBirth;
        public string strAddress;
        public string strTelephone;
        public string strHome;
        public string StrErrmsg;
    }
}
