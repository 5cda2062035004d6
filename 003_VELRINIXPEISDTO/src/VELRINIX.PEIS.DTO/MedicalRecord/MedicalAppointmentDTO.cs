/*
 * Holds one person's physical-exam appointment: identity, contact details, dates, group and
 * package choices, occupational exposure fields and a nested registration record. A few read-only
 * text properties turn stored codes or dates into display text. Their setters are empty, so values
 * written to them are dropped and the text always follows the underlying field. No property checks
 * its input, and the nested registration object is not created by this class.
 */
using System;

namespace VELRINIX.PEIS.DTO
{
    public class MedicalAppointmentDTO
    {
        public int ID { get; set; }

        public string PECode { get; set; }

        public string Name { get; set; }

        public int Sex { get; set; }
        /// <summary>
        /// Only Sex equal to 1 gives 男; every other value gives 女, including 0, the default when
        /// Sex is never set, and any unknown code. For example, Sex = 2 gives 女, and Sex = 0 also
        /// gives 女.
        /// </summary>
        public string SexEx
        {
            get
            {
                if (Sex == 1)
                {
                    return "男";
                }
                return "女";
            }
            // Assignments are discarded; reading the property always recomputes the label from
            // Sex.
            set { }
        }
        public int Age { get; set; }
        /// <summary>
        /// 费用(ID)
        /// </summary>
        public decimal Price { set; get; }

        /// <summary>
        /// 地址(Address)
        /// </summary>
        public string Address { set; get; }

        /// <summary>
        /// 联系电话(ContactNumber)
        /// </summary>
        public string ContactNumber { set; get; }

        /// <summary>
        /// 身份证号(IdCardNo)
        /// </summary>
        public string IdCardNo { set; get; }

        /// <summary>
        /// 病历卡号(CardNo)
        /// </summary>
        public string CardNo { set; get; }
        /// <summary>
        /// 出生日期(Birthday)
        /// </summary>
        public DateTime Birthday { set; get; }
        /// <summary>
        /// Formats Birthday with the first long-date ('D') pattern of the current culture, so the
        /// text changes with the thread's culture. An unset Birthday is DateTime.MinValue, which
        /// still formats, giving a date in year 1 rather than an empty string.
        /// </summary>
        public string BirthdayEx
        {
            get { return Birthday.GetDateTimeFormats('D')[0].ToString(); }
            // Assignments are discarded; the text is always rebuilt from Birthday.
            set { }
        }
              
        /// <summary>
        /// 体检日期(InspectionDate)
        /// </summary>
        public DateTime InspectionDate { set; get; }

        /// <summary>
        /// 预约日期(AppointmentDate)
        /// </summary>
        public DateTime AppointmentDate { set; get; }

        /// <summary>
        /// 体检类别(PhysicalExaminationCategory)
        /// </summary>
        public string PhysicalExaminationCategory { set; get; }

        /// <summary>
        /// 单位编号(UnitNumber)
        /// </summary>
        public string UnitNumber { set; get; }

        /// <summary>
        /// 单位登记号(UnitRecordNo)
        /// </summary>
        public string UnitRecordNo { set; get; }

        /// <summary>
        /// 团体编号(GroupNumber)
        /// </summary>
        public string GroupNumber { set; get; }

        /// <summary>
        /// 是否选择套餐(IsSetMeal)
        /// </summary>
        public string IsSetMeal { set; get; }

        /// <summary>
        /// 套餐编号(PackageNumber)
        /// </summary>
        public string PackageNumber { set; get; }

        /// <summary>
        /// 备注(Mark)
        /// </summary>
        public string Mark { set; get; }

        /// <summary>
        /// 拼音简码(PinyinAbbreviation)
        /// </summary>
        public string PinyinAbbreviation { set; get; }

        /// <summary>
        /// 五笔简码(FiveStrokesAbbreviation)
        /// </summary>
        public string FiveStrokesAbbreviation { set; get; }

        /// <summary>
        /// 自定义简码(CustomAbbreviation)
        /// </summary>
        public string CustomAbbreviation { set; get; }

        /// <summary>
        /// 结算时间(SettlementDate)
        /// </summary>
        public DateTime SettlementDate { set; get; }

        /// <summary>
        /// 医技人员编码(DepartmentJobNumber)
        /// </summary>
        public string DepartmentJobNumber { set; get; }

        /// <summary>
        /// 婚姻(MaritalStatus)
        /// </summary>
        public int MaritalStatus { set; get; }

        /// <summary>
        /// Codes 1 to 4 map to 未婚, 已婚, 离异 and 丧偶 in that order; any other value falls through to
        /// 其他. For example, MaritalStatus = 3 gives 离异, and the default 0 gives 其他.
        /// </summary>
        public string MaritalStatusEx
        {
            get
            {
                switch (MaritalStatus)
                {
                    case 1:
                        return "未婚";
                    
                    case 2:
                        return "已婚";
                  
                    case 3:
                        return "离异";
                     
                    case 4:
                        return "丧偶";
                      
                    default:
                        return "其他";

                }
            }
            // Assignments are discarded; the label always follows MaritalStatus.
            set { }
        }
        public string PhoneNumber { set; get; }
        public string Mailbox { set; get; }
        public string Sign { set; get; }
        public string FileLabel { set; get; }
        public string WorkUnit { set; get; }
        public string Department { set; get; }
        public string DepartmentCode { set; get; }
        public string WorkingYears { set; get; }
        public string DamageWorkYears { set; get; }
        public string WorkType { set; get; }
        public string WorkTypeName { set; get; }
        public int DisplayOrder { set; get; }


        public string Occupation { set; get; }
        public string OccupationalSubclass { set; get; }
        public string CertificatesType { set; get; }
        public string RiskFactors { set; get; }
        public string RiskFactorsName { set; get; }
        public string JobState { set; get; }
        public string JobStateName { set; get; }
        public DateTime IncomingTime { set; get; }


        public string Workshop { set; get; }
        public string ProtectiveMeasures { set; get; }
        public string Symptom { set; get; }

        /// <summary>
        /// Not initialized here, so it stays null until a caller assigns a registration record, and
        /// code reading its members must handle that case.
        /// </summary>
        public MedicalRegisterDTO MedicalRegisterDto { get; set; }

        public bool IsCheckBox { get; set; }

    }
}
