using System;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// Personal archive record identified by ArchiveCode, which MedicalRegisterDTO also carries.
    /// OccupationInt is an int code and Occupation is a string category, and the two are set
    /// independently. VisitTime is the only nullable date here; Birthday and CreatedDate read as
    /// DateTime.MinValue when unset.
    /// </summary>
    public class MedicalArchiveDTO
    {
        /// <summary>
        /// 档案编号(ARCHIVE_CODE)
        /// </summary>
        public string ArchiveCode { set; get; }

        /// <summary>
        /// 姓名(NAME)
        /// </summary>
        public string Name { set; get; }

        /// <summary>
        /// 性别(SEX)
        /// </summary>
        public int Sex { set; get; }


        public string SexTxt
        {
            get
            {
                // Only 1 maps to 男. All other values, including 0, show as 女.
                if (Sex == 1)
                {
                    return "男";
                }
                return "女";
            }
            set { }
        }


        /// <summary>
        /// 出生日期(BIRTHDAY)
        /// </summary>
        public DateTime Birthday { set; get; }

        /// <summary>
        /// 身份证(ID_CARD_NO)
        /// </summary>
        public string IdCardNo { set; get; }

        /// <summary>
        /// 学历—1小学及以下、2初中、3中专、4高中、5大专、6大学本科、7研究生、8博士、9其它(EDUCATION)
        /// </summary>
        public int DegreeOfEducation { set; get; }
        /// <summary>
        /// 婚姻状况—1未婚、2已婚、3离异、4、丧偶、5其它(MARITAL_STATUS)
        /// </summary>
        public string MaritalStatus { set; get; }

        public string MaritalStatusTxt
        {
            get
            {
                // MaritalStatus is a string, so matching is on exact text. "0" and "1" both read
                // as 未婚 and "3" reads as 离婚. Null, "5" or " 1" with a space all fall to 其他.
                switch (MaritalStatus)
                {
                    case "1":
                        return "未婚";
                    case "0":
                        return "未婚";
                    case "2":
                        return "已婚";
                    case "3":
                        return "离婚";
                    case "4":
                        return "丧偶";
                    default:
                        return "其他";
                       
                }
            }
            // Assignments are ignored, so the text always follows MaritalStatus.
            set { }
        }

        /// <summary>
        /// 职业工种(OCCUPATION)
        /// </summary>
        public int OccupationInt { set; get; }

        /// <summary>
        /// 籍贯省名简称,即在技术方案中定义的3为区划代码(SH)
        /// </summary>
        public string SH { set; get; }

        /// <summary>
        /// 籍贯市区代码,即在技术方案中定义的4为区划代码中的后2位数(JG)
        /// </summary>
        public int JG { set; get; }

        /// <summary>
        /// 联系电话(CONTACT_NUMBER)
        /// </summary>
        public string ContactNumber { set; get; }

        /// <summary>
        /// 办公电话(OFFICE_TELEPHONE)
        /// </summary>
        public string OfficeTelephone { set; get; }

        /// <summary>
        /// 住宅电话(HOME_PHONE)
        /// </summary>
        public string HomePhone { set; get; }

        /// <summary>
        /// 手机号(PHONE_NUMBER)
        /// </summary>
        public string PhoneNumber { set; get; }

        /// <summary>
        /// 联系地址(ADDRESS)
        /// </summary>
        public string Address { set; get; }

        /// <summary>
        /// 电子邮箱(MAILBOX)
        /// </summary>
        public string Mailbox { set; get; }

        /// <summary>
        /// 体检来源(SOURCEOF_PHYSICAL_EXAMINATION)
        /// </summary>
        public int SourceOfPhysicalExamination { set; get; }

        /// <summary>
        /// 紧急联系人(CONTACTS)
        /// </summary>
        public string Contacts { set; get; }

        /// <summary>
        /// 职称(POSITIONAL_TITLES)
        /// </summary>
        public int PositionalTitles { set; get; }

        /// <summary>
        /// 职位(POSITION)
        /// </summary>
        public int Position { set; get; }

        /// <summary>
        /// 门诊号(HOSPITAL_NUMBER)
        /// </summary>
        public string HospitalNumber { set; get; }

        /// <summary>
        /// 拼音简码(PinyinAbbreviation)
        /// </summary>
        public string PinyinAbbreviation { set; get; }

        /// <summary>
        /// 五笔简码(FiveStrokesAbbreviation)
        /// </summary>
        public string FiveStrokesAbbreviation { set; get; }

        /// <summary>
        /// 自定义码简码(CustomCodeAbbreviation)
        /// </summary>
        public string CustomCodeAbbreviation { set; get; }

        /// <summary>
        /// 建档人(FILING_PERSON)
        /// </summary>
        public string FilingPerson { set; get; }

        /// <summary>
        /// 创建日期(CREATED_DATE)
        /// </summary>
        public DateTime CreatedDate { set; get; }

        /// <summary>
        /// 员工工号(DepartmentJobNumber)
        /// </summary>
        public string DepartmentJobNumber { set; get; }

        /// <summary>
        /// 单位编号(DICT_UNIT_CODE)
        /// </summary>
        public string UnitNumber { set; get; }

        /// <summary>
        /// 随访编号(FOLLOW_UP_NUMBER)
        /// </summary>
        public string FollowUpNumber { set; get; }

        /// <summary>
        /// 工作单位(WORK_UNIT)
        /// </summary>
        public string WorkUnit { set; get; }

        /// <summary>
        /// HISID(HISId)
        /// </summary>
        public string HISID { set; get; }

        /// <summary>
        /// 门诊号
        /// </summary>
        public string OutpatientNumber { get; set; }

        /// <summary>
        /// 就诊时间
        /// </summary>
        public DateTime? VisitTime { get; set; }

        /// <summary>
        /// 编号
        /// </summary>
        public string CardNo { get; set; }

        /// <summary>
        /// 证件类型
        /// </summary>
        public string CertificatesType { get; set; }

        /// <summary>
        /// 证件编号
        /// </summary>
        public string CertificatesNo { get; set; }

        /// <summary>
        /// 职业类别
        /// </summary>
        public string Occupation { get; set; }

        /// <summary>
        /// 职业细类
        /// </summary>
        public string OccupationalSubclass { get; set; }

        /// <summary>
        /// Held as int, while MedicalRegisterDTO keeps IsDelete as a string. Copying between them
        /// needs an explicit conversion.
        /// </summary>
        public int IsDelete { get; set; }

    }
}
