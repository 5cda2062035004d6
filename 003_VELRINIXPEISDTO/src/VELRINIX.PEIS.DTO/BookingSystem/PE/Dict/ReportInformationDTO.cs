using System;

namespace VELRINIX.PEIS.DTO.BookingSystem.PE.Dict
{
    /// <summary>
    /// 报告信息
    /// </summary>
    public class ReportInformationDTO
    {
        /// <summary>
        /// 体检编号
        /// </summary>
        public string PECode { get; set; }
        /// <summary>
        /// 姓名
        /// </summary>
        public string Name { get; set; }    
        /// <summary>
        /// 性别
        /// </summary>
        public int Sex { get; set; }
        /// <summary>
        /// 性别
        /// </summary>
        public string SexEx { get {
                // Any Sex other than 1, including 0 or an unset value, shows 女. There is no third
                // case as in AutomaticDiagnosisRetrievalDTO.
                if (Sex == 1)
                {
                    return "男";
                }
                return "女";
            } set { }}
        /// <summary>
        /// 年龄
        /// </summary>
        public int Age { get; set; }
        /// <summary>
        /// 体检日期
        /// </summary>
        public DateTime PEDate { get; set; }
        /// <summary>
        /// 体检类别
        /// </summary>
        public string PhysicalExaminationCategory { get; set; }
        /// <summary>
        /// 操作员
        /// </summary>
        public string Registrant { get; set; }
        /// <summary>
        /// 登记日期
        /// </summary>
        public DateTime RegisterDate { get; set; }
        /// <summary>
        /// 总检日期
        /// </summary>
        public DateTime? GeneralInspectionDate { get; set; }
        /// <summary>
        /// 打印标记 
        /// </summary>
        public string PrintMark { get; set; }
        public string PrintMarkTxt
        {
            get
            {
                // Shows "*" only when PrintMark is exactly "1". Null or any other value gives an
                // empty string.
                if (PrintMark == "1")
                {
                    return "*";
                }
                return "";
            }
            set { }
        }
        /// <summary>
        /// 最后打印者
        /// </summary>
        public string LastPrinter { get; set; }
        /// <summary>
        /// 最后打印时间
        /// </summary>
        public DateTime? LastPrintedDate { get; set; }
        /// <summary>
        /// 打印次数（总共）
        /// </summary>
        public int PrintingNumber { get; set; }
        /// <summary>
        /// 手机号码
        /// </summary>
        public string PhoneNumber { get; set; }
        /// <summary>
        /// 联系方式
        /// </summary>
        public string ContactNumber { get; set; }
        /// <summary>
        /// 身份证号
        /// </summary>
        public string IdCardNo { get; set; }
        /// <summary>
        /// 工作单位
        /// </summary>
        public string WorkUnit { get; set; }
        /// <summary>
        /// 部门
        /// </summary>
        public string Department { get; set; }
        /// <summary>
        /// 体检状态
        /// </summary>
        public int PEStatus { get; set; }
        /// <summary>
        /// 体检状态
        /// </summary>
        public string PEStatusTxt
        {
            get
            {
                // Maps 0 未检, 1 在检, 2 待总检, 3 已总检 and 4 已审核. Every other value, including 5 and
                // negatives, falls through to 已打印.
                if (PEStatus == 0)
                {
                    return "未检";
                }
                else if (PEStatus == 1)
                {
                    return "在检";
                }
                else if (PEStatus == 2)
                {
                    return "待总检";
                }
                else if (PEStatus == 3)
                {
                    return "已总检";
                }
                else if (PEStatus == 4)
                {
                    return "已审核";
                }
                else
                {
                    return "已打印";
                }
            }
            // Like the other display properties, the empty setter ignores assignments, so the text
            // always follows PEStatus.
            set { }
        }
        /// <summary>
        /// 是否上传
        /// </summary>
        public string IsPutOnRecord { get; set; }

        /// <summary>
        /// 单位编号
        /// </summary>
        public string UnitNumber { get; set; }
    }
}
