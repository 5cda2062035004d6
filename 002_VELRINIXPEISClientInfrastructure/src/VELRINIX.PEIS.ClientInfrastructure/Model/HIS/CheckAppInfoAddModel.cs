using System;

namespace VELRINIX.PEIS.ClientInfrastructure.Model.HIS
{
    public class CheckAppInfoAddModel
    {
        public string cardNo { get; set; }
        public string applyDeptCode { get; set; }
        public string applyDoctorName { get; set; }
        public string applyDoctorCode { get; set; }
        public string execDeptCode { get; set; }
        
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        /// <summary>
        /// Kept as text, not a number, so nothing here checks that it is numeric.
        /// </summary>
        public string quantity { get; set; }
        public string medicalNo { get; set; }


        /// <summary>
        /// 体检登记号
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
        /// Display text for Sex. Only 1 gives 男; every other value gives 女, including the default 0
        /// when Sex was never set.
        /// </summary>
        public string SexEx
        {
            get
            {
                if (this.Sex == 1)
                {
                    return "男";
                }
                else
                {
                    return "女";
                }
            }
            // The setter drops the value, so writing SexEx never changes Sex; it exists only so a
            // binding can write without failing.
            set
            {

            }
        }


        /// <summary>
        /// 年龄
        /// </summary>
        public int Age { get; set; }

        /// <summary>
        /// 实际支付金额（单位：元）
        /// </summary>
        public decimal Price { get; set; }
        /// <summary>
        /// 居住地址
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// 联系电话
        /// </summary>
        public string ContactNumber { get; set; }
        /// <summary>
        /// 身份证号
        /// </summary>
        public string IdCardNo { get; set; }
        /// <summary>
        /// 出生日期
        /// </summary>
        public DateTime Birthday { get; set; }


        public string BirthdayEx
        {
            get
            {
                // The long-date ('D') forms for the current culture; the first one is used, so
                // output varies by culture. Under zh-CN, 3 May 1990 shows as "1990年5月3日". An unset
                // Birthday shows the long date of year 1.
                return Birthday.GetDateTimeFormats('D')[0].ToString();
            }
            // Writes are ignored; Birthday is the only real value.
            set
            {

            }
        }




        /// <summary>
        /// 检查日期
        /// </summary>
        public DateTime InspectionDate { get; set; }
        /// <summary>
        /// 预约日期
        /// </summary>
        public DateTime AppointmentDate { get; set; }
        /// <summary>
        /// 体检大类
        /// </summary>
        public string PhysicalExaminationCategory { get; set; }
        /// <summary>
        /// 单位编号
        /// </summary>
        public string UnitNumber { get; set; }
        /// <summary>
        /// 体检项目编码
        /// </summary>
        public string PEItemCode { get; set; }
        /// <summary>
        /// 单位记录号
        /// </summary>
        public string UnitRecordNo { get; set; }
        /// <summary>
        /// 组别编码
        /// </summary>
        public string GroupNumber { get; set; }
        /// <summary>
        /// 是否是套餐
        /// </summary>
        public string IsSetMeal { get; set; }
        /// <summary>
        /// 套餐编码
        /// </summary>
        public string PackageNumber { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Mark { get; set; }
        /// <summary>
        /// 姓名拼音缩写
        /// </summary>
        public string PinyinAbbreviation { get; set; }
        /// <summary>
        /// 姓名五笔缩写
        /// </summary>
        public string FiveStrokesAbbreviation { get; set; }
        /// <summary>
        /// 姓名自定义缩写
        /// </summary>
        public string CustomAbbreviation { get; set; }
        /// <summary>
        /// 结算日期
        /// </summary>
        public DateTime SettlementDate { get; set; }
        /// <summary>
        /// 单位科室工号
        /// </summary>
        public string DepartmentJobNumber { get; set; }
        /// <summary>
        /// 婚姻状况
        /// </summary>
        public int MaritalStatus { get; set; }

        /// <summary>
        /// Maps 0 to 3 to text; any other number, negative ones included, shows 其他. An unset
        /// MaritalStatus is 0 and shows as 未婚.
        /// </summary>
        public string MaritalStatusEx { 
            get {
                if (MaritalStatus == 0)
                {
                    return "未婚";
                }
                else if (MaritalStatus == 1)
                {
                    return "已婚";
                }
                else if(MaritalStatus == 2)
                {
                    return "离异";
                }
                else if(MaritalStatus == 3)
                {
                    return "丧偶";
                }
                else
                {
                    return "其他";
                }
            }
            // The assigned value is dropped; MaritalStatus stays as it was.
            set{ 
                
            } }

        /// <summary>
        /// 手机号
        /// </summary>
        public string PhoneNumber { get; set; }
        /// <summary>
        /// 邮箱
        /// </summary>
        public string Mailbox { get; set; }
        /// <summary>
        /// 标记
        /// </summary>
        public string Sign { get; set; }
        /// <summary>
        /// 档案标签
        /// </summary>
        public string FileLabel { get; set; }
        /// <summary>
        /// 单位名称
        /// </summary>
        public string WorkUnit { get; set; }
        /// <summary>
        /// 显示序列
        /// </summary>
        public int DisplayOrder { get; set; }
        /// <summary>
        /// 体检次数
        /// </summary>
        public string PECount { get; set; }
        /// <summary>
        /// 档案号
        /// </summary>
        public string ArchiveCode { get; set; }
        /// <summary>
        /// 状态代码
        /// </summary>
        public string StatusCode { get; set; }
        /// <summary>
        /// 证件号
        /// </summary>
        public string DocumentNo { get; set; }

        public bool IsCheckBox { get; set; }

    }
}
