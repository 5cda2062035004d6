using System;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// Registration of one physical exam, keyed by PECode and linked to the archive by ArchiveCode.
    /// Many flags are strings holding codes such as "0" or "1" (SettlementMark, AuditFlag, Sign,
    /// GuideSheetPrintFlag, IsDelete), while PEStatus, IsReviewing and AppointmentSign are int, so
    /// compare each in its own type. Dates for steps that may not have happened yet (payment,
    /// settlement, audit, printing, review, issuing) are nullable. RegisterDate and PEDate are not
    /// nullable and read as DateTime.MinValue when unset. IsGeneralInspection, HDC_ISSUE_FLAG,
    /// HDC_JoyharII_Flag and GuideSheetRecyclingSign start as "0" and ChargeType as "1", so a fresh
    /// instance already carries those values. AmountReceivable, Discount, PreferentialAmount and
    /// ActualAmount are stored as given, and none is derived from the others here. OriginalPECode
    /// and other reexamination data live in MedicalRegisterExtendDTO under the same PECode.
    /// </summary>
    public class MedicalRegisterDTO
    {
        /// <summary>
        /// 人员类型/对象(RegisterType)
        /// </summary>
        public int RegisterType { set; get; }

        /// <summary>
        /// 标本号(PECODE)
        /// </summary>
        public string PECode { set; get; }

        /// <summary>
        /// 档案编号(ARCHIVE_CODE)
        /// </summary>
        public string ArchiveCode { set; get; }

        /// <summary>
        /// Registrant(登记人)
        /// </summary>
        public string Registrant { set; get; }

        /// <summary>
        /// 登记人姓名
        /// </summary>
        public string RegistrantName { get; set; }

        /// <summary>
        /// 登记日期(RegisterDate)
        /// </summary>
        public DateTime RegisterDate { set; get; }

        /// <summary>
        /// 年龄(Age)
        /// </summary>
        public int Age { set; get; }

        /// <summary>
        /// 体检类别(PE_CATEGORY)
        /// </summary>
        public string PECategory { set; get; }

        /// <summary>
        /// 单位编号(UNIT_NUMBER)
        /// </summary>
        public string UnitNumber { set; get; }

        /// <summary>
        /// 单位名称(ENTERPRISE_NAME)
        /// </summary>
        public string EnterpriseName { set; get; }

        /// <summary>
        /// 单位登记号(UNIT_RECORD_NO)
        /// </summary>
        public string UnitRecordNo { set; get; }

        /// <summary>
        /// 登记团检人数(PECount)
        /// </summary>
        public int PECount { set; get; }

        /// <summary>
        /// 团体编号(GROUP_NUMBER)
        /// </summary>
        public string GroupNumber { set; get; }

        /// <summary>
        /// 结算方式(PAYMENT_METHOD)
        /// </summary>
        public decimal PaymentMethod { set; get; }

        /// <summary>
        /// 收费时间(PAYMENT_TIME)
        /// </summary>
        public DateTime? PaymentTime { set; get; }

        /// <summary>
        /// 应收金额(AMOUNT_RECEIVABLE)
        /// </summary>
        public decimal AmountReceivable { set; get; }

        /// <summary>
        /// 折扣（DISCOUNT）
        /// </summary>
        public decimal Discount { set; get; }

        /// <summary>
        /// 优惠金额（PREFERENTIAL_AMOUNT）
        /// </summary>
        public decimal PreferentialAmount { set; get; }

        /// <summary>
        /// 实收金额（ACTUAL_AMOUNT）
        /// </summary>
        public decimal ActualAmount { set; get; }

        /// <summary>
        /// 手机号码(PhoneNumber)
        /// </summary>
        public string PhoneNumber { set; get; }

        /// <summary>
        /// 结算标志(SETTLEMENT_MARK)
        /// </summary>
        public string SettlementMark { set; get; }

        /// <summary>
        /// 结算时间(SETTLEMENT_DATE)
        /// </summary>
        public DateTime? SettlementDate { set; get; }

        /// <summary>
        /// 总检概要(Overview)
        /// </summary>
        public string Overview { set; get; }

        /// <summary>
        /// 指导建议(Proposal)
        /// </summary>
        public string Proposal { set; get; }

        /// <summary>
        /// 介绍人(Introducer)
        /// </summary>
        public string Introducer { set; get; }

        /// <summary>
        /// 开单科室(DEPARTMENT)
        /// </summary>
        public string Department { set; get; }

        /// <summary>
        /// 开单科室编码(DepartmentCode)
        /// </summary>
        public string DepartmentCode { set; get; }

        /// <summary>
        /// 总检人(CHIEF_EXAMINER)
        /// </summary>
        public string ChiefExaminer { set; get; }

        /// <summary>
        /// 总检时间(GENERAL_INSPECTION_DATE)
        /// </summary>
        public DateTime? GeneralInspectionDate { set; get; }

        /// <summary>
        /// 审核时间(FILING_DATE)
        /// </summary>
        public DateTime? FilingDate { set; get; }

        /// <summary>
        /// 审核医生(FILING_DOCTOR)
        /// </summary>
        public string FilingDoctor { set; get; }

        /// <summary>
        /// 预约编号(APPOINTMENT_NUMBER)
        /// </summary>
        public string AppointmentNumber { set; get; }

        /// <summary>
        /// 是否选择套餐(IsSetMeal)
        /// </summary>
        public string IsSetMeal { set; get; }

        /// <summary>
        /// 套餐编号(PACKAGENUMBER)
        /// </summary>
        public string PackageNumber { set; get; }

        /// <summary>
        /// 打印标志(PrintMark)
        /// </summary>
        public string PrintMark { set; get; }

        /// <summary>
        /// 体检总结概述(A_BRIEF_OVERVIEW)
        /// </summary>
        public string ABriefOverview { set; get; }

        /// <summary>
        /// 体检建议(SIMPLE_SUGGEST)
        /// </summary>
        public string SimpleSuggest { set; get; }
        /// <summary>
        /// 是否已做调查表标记0：未做 1：已做(IsQuestionnaire)
        /// </summary>
        public string IsQuestionnaire { set; get; }

        /// <summary>
        /// 体检日期(PEDate)
        /// </summary>
        public DateTime PEDate { set; get; }

        /// <summary>
        /// 体检报告有效日期(EffectiveDate)
        /// </summary>
        public DateTime? EffectiveDate { set; get; }

        /// <summary>
        /// 团体结算金额(UnitSettlementAmount)
        /// </summary>
        public decimal UnitSettlementAmount { set; get; }

        /// <summary>
        /// 体检类型—1：V/2：A(PEType)
        /// </summary>
        public string PEType { set; get; }

        /// <summary>
        /// 操作密码(Password)
        /// </summary>
        public string Password { set; get; }

        /// <summary>
        /// 是否已签发(ReleaseLogo)
        /// </summary>
        public string ReleaseLogo { set; get; }

        /// <summary>
        /// HIS实收金额(HIS_AMOUNT_RECEIVED)
        /// </summary>
        public decimal HISAmountReceived { set; get; }

        /// <summary>
        /// HIS结算标志(HIS_SETTLEMENT_MARK)
        /// </summary>
        public string HISSettlementMark { set; get; }

        /// <summary>
        /// 医生工号(DoctorCardNumber)
        /// </summary>
        public string DoctorCardNumber { set; get; }

        /// <summary>
        /// 病历卡号(CardNumber)
        /// </summary>
        public string CardNumber { set; get; }

        /// <summary>
        /// 卡状态(CardStatus)
        /// </summary>
        public string CardStatus { set; get; }

        /// <summary>
        /// 手机短信是否发送(SMS)
        /// </summary>
        public string SMS { set; get; }

        /// <summary>
        /// 邮件是否发送(MAIL)
        /// </summary>
        public string Mail { set; get; }

        /// <summary>
        /// 是否存档PACS(是IS_PACS_INTERFACE)
        /// </summary>
        public string IsPACSInterface { set; get; }

        /// <summary>
        /// 是否存档LIS(IS_LIS_INTERFACE)
        /// </summary>
        public string IsLISInterface { set; get; }

        /// <summary>
        /// 审核医生(AUDIT_DOCTOR)
        /// </summary>
        public string AuditDoctor { set; get; }

        /// <summary>
        /// 审核日期(AUDIT_DATE)
        /// </summary>
        public DateTime? AuditDate { set; get; }

        /// <summary>
        /// 工作年限(WorkingYears)
        /// </summary>
        public string WorkingYears { set; get; }

        /// <summary>
        /// 累计危害年限(DamageWorkYears)
        /// </summary>
        public string DamageWorkYears { set; get; }

        /// <summary>
        /// 工种(WORK_TYPE)
        /// </summary>
        public string WorkType { set; get; }

        /// <summary>
        /// 工种Name(WorkTypeName)
        /// </summary>
        public string WorkTypeName { set; get; }

        /// <summary>
        /// 分包科室（ICD/ICD-PACS)(DOCTOR)
        /// </summary>
        public string Doctor { set; get; }

        /// <summary>
        /// 是否已发送(IsSendSMS)
        /// </summary>
        public string IsSendSMS { set; get; }

        /// <summary>
        /// 标本编号对应医保(FBBZ_YB)
        /// </summary>
        public string FBBZ_YB { set; get; }

        /// <summary>
        /// 验证标记(JOYHARII_FLAG)
        /// </summary>
        public string JOYHARII_FLAG { set; get; }

        /// <summary>
        /// 审核标记0、未审核，1审核(AUDIT_FLAG)
        /// </summary>
        public string AuditFlag { set; get; }

        /// <summary>
        /// 挂号收费标记0为未插入provider，1为已插入provider(TOLL_SIGN)
        /// </summary>
        public string TollSign { set; get; }

        /// <summary>
        /// 标本状态：0有效，1无效(Sign)
        /// </summary>
        public string Sign { set; get; }

        /// <summary>
        /// 是否有项目结果(IsResult)
        /// </summary>
        public string IsResult { set; get; }

        /// <summary>
        /// 0　未坐等、1　项目清单、2　已审核清单(ListofCharges)
        /// </summary>
        public string ListOfCharges { set; get; }

        /// <summary>
        /// 是否体检计费(IsCharge）
        /// </summary>
        public string IsCharge { set; get; }

        /// <summary>
        /// 现金读出标记(CASH_READOUT)
        /// </summary>
        public string CashReadout { set; get; }

        /// <summary>
        /// 是否已转账(用于防止重复转账)(IS_TRANSFER_ACCOUNTS)
        /// </summary>
        public string IsTransferAccounts { set; get; }

        /// <summary>
        /// 体检复查标记PE_MARK(*此时无接口)
        /// </summary>
        public string PEMark { set; get; }

        /// <summary>
        /// 是否已倒入B超结果(IsBUltrasonicInterface)
        /// </summary>
        public string IsBUltrasonicInterface { set; get; }

        /// <summary>
        /// 上次打印日期(LAST_PRINTED_DATE)
        /// </summary>
        public DateTime? LastPrintedDate { set; get; }

        /// <summary>
        /// 上次打印人(LAST_PRINTER)
        /// </summary>
        public string LastPrinter { set; get; }

        /// <summary>
        /// 打印次数(PRINTING_NUMBER)
        /// </summary>
        public int PrintingNumber { set; get; }

        /// <summary>
        /// 是否已备案IS_PUT_ON_RECORD(是/否)
        /// </summary>
        public string IsPutOnRecord { set; get; }

        /// <summary>
        /// 排序字段(DISPLAY_ORDER)
        /// </summary>
        public int DisplayOrder { set; get; }

        /// <summary>
        /// 预约标记(AppointmentSign)
        /// </summary>
        public int AppointmentSign { set; get; }

        /// <summary>
        /// 0：未检、1：在检、2：待总检、3：已总检、4：已审核、5：已打印(PEStatus)
        /// </summary>
        public int PEStatus { set; get; }


        /// <summary>
        /// Display text for PEStatus. Codes 0 to 4 map one to one. The default branch covers 5 and
        /// also every other value, including negatives, so an unexpected code shows as 已打印.
        /// </summary>
        public string PEStatusTxt {
            get {
                switch (PEStatus)
                {
                    case 0:
                        return "未检";
                       
                    case 1:
                        return "在检";
                      
                    case 2:
                        return "待总检";
                       
                    case 3:
                        return "已总检";
                      
                    case 4:
                        return "已审核";
                       
                    // A new status code needs its own case above default, or it will display as
                    // 已打印.
                    default://5
                        return "已打印";

                }
            }
            // Ignored, so setting PEStatusTxt never changes PEStatus.
            set { }
        }
        /// <summary>
        /// 报告单签发标记(PE_REPORT_SIGN)
        /// </summary>
        public string PEReportSign { set; get; }

        /// <summary>
        /// 报告单签发人(ISSUED_BY)
        /// </summary>
        public string IssuedBy { set; get; }

        /// <summary>
        /// 报告单签发日期(PE_REPORT_ISSUING_DATE)
        /// </summary>
        public DateTime? PEReportIssuingDate { set; get; }

        /// <summary>
        /// 导引单回收人(GUIDE_SHEET_COLLECTOR)
        /// </summary>
        public string GuideSheetCollector { set; get; }

        /// <summary>
        /// 导引单回收时间(GUIDE_SHEET_RECOVERY_DATE)
        /// </summary>
        public DateTime? GuideSheetRecoveryDate { set; get; }

        /// <summary>
        /// 报告单备注(PE_REPORT_NOTES)
        /// </summary>
        public string PEReportNotes { set; get; }

        /// <summary>
        /// 人员类别(REGISTER_TYPE2)
        /// </summary>
        public string RegisterType2 { set; get; }

        /// <summary>
        /// 人员类别Name(RegisterType2Name)
        /// </summary>
        public string RegisterType2Name { set; get; }

        /// <summary>
        /// 所属行业(INDUSTRY)
        /// </summary>
        public string Industry { set; get; }

        /// <summary>
        /// 职业工号(JOB_NUMBER)
        /// </summary>
        public string JobNumber { set; get; }

        /// <summary>
        /// 职业状态(JOB_STATE)
        /// </summary>
        public string JobState { set; get; }

        /// <summary>
        /// 职业状态Name(JobStateName)
        /// </summary>
        public string JobStateName { set; get; }

        /// <summary>
        /// 危害因素(RISK_FACTORS)
        /// </summary>
        public string RiskFactors { set; get; }

        /// <summary>
        /// 危害因素(RiskFactorsName)
        /// </summary>
        public string RiskFactorsName { set; get; }

        /// <summary>
        /// 地区(AREA)
        /// </summary>
        public string Area { set; get; }

        /// <summary>
        /// 统一社会信用代码(SOCIAL_CREDIT_CODE)
        /// </summary>
        public string SocialCreditCode { set; get; }

        /// <summary>
        /// 人群类型(CROWD_TYPE)
        /// </summary>
        public string CrowdType { set; get; }

        /// <summary>
        /// 记录体检检查类型,0：单位体检、1：个人体检、2：结核体检(PE_CHECK_TYPE)
        /// </summary>
        public string CheckType { set; get; }

        /// <summary>
        /// 随访状态,1：健康，2：综合，8：慢病，9：职业(FOLLOW_UP_STATE)
        /// </summary>
        public int FollowUpState { set; get; }

        /// <summary>
        /// 工作单位到岗时间(INCOMING_TIME)
        /// </summary>
        public DateTime? IncomingTime { set; get; }

        /// <summary>
        /// 是否删除(IS_DELETE)
        /// </summary>
        public string IsDelete { set; get; }

        /// <summary>
        /// 用人单位行政区划代码(ADMINISTRATIVE_DEPT_CODE)
        /// </summary>
        public string AdministrativeDeptCode { set; get; }

        /// <summary>
        /// 单位行政区划名称(ADMINISTRATIVE_DEPT_NAME)
        /// </summary>
        public string AdministrativeDeptName { set; get; }

        /// <summary>
        /// 保密级别(SECRECY_LEVEL)
        /// </summary>
        public string SecrecyLevel { set; get; }

        /// <summary>
        /// 导引单打印标记，0为否，1为是(GUIDE_SHEET_PRINT_FLAG)
        /// </summary>
        public string GuideSheetPrintFlag { set; get; }

        /// <summary>
        /// 是否审阅(IS_REVIEWING)
        /// </summary>
        public int IsReviewing { set; get; }

        /// <summary>
        /// 审阅日期(REVIEW_DATE)
        /// </summary>
        public DateTime? ReviewDate { set; get; }

        /// <summary>
        /// 审阅医生姓名(REVIEW_DOCTOR_NAME)
        /// </summary>
        public string ReviewDoctorName { set; get; }

        /// <summary>
        /// 审阅医生(REVIEW_DOCTOR_CODE)
        /// </summary>
        public string ReviewDoctorCode { set; get; }

        /// <summary>
        /// 是否需要一般检查(是否有科室项目)(IS_GENERAL_INSPECTION)
        /// </summary>
        public string IsGeneralInspection { set; get; } = "0";

        /// <summary>
        /// 健康证标记(HDC_ISSUE_FLAG)
        /// </summary>
        public string HDC_ISSUE_FLAG { set; get; } = "0";

        /// <summary>
        /// CS回写标记(HDC_JoyharII_Flag)
        /// </summary>
        public string HDC_JoyharII_Flag { set; get; } = "0";

        /// <summary>
        /// 导引单回收标志,0表示未回收,1表示已回收(GuideSheetRecyclingSign)
        /// </summary>
        public string GuideSheetRecyclingSign { set; get; } = "0";

        /// <summary>
        /// 结算方式
        /// </summary>
        public string ChargeType { set; get; } = "1";
    }
}
