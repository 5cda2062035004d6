using System;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// Charge line for one project on a specimen (PECode). ChargeType and ProjectType start as "1",
    /// so a new row already carries those codes before any mapping. SettlementDate is nullable, so
    /// an unsettled row stays null instead of DateTime.MinValue. Each money field is stored as
    /// given, and none is computed from the others.
    /// </summary>
    public class MedicalRecordDTO
    {
        /// <summary>
        /// 记录序号(RECORD_NUMBER)
        /// </summary>
        public decimal RecordNumber { get; set; }
        /// <summary>
        /// 标本号(PECODE)
        /// </summary>
        public string PECode { get; set; }
        /// <summary>
        /// 项目编号(PROJECT_NUMBER)
        /// </summary>
        public string ProjectNumber { get; set; }
        /// <summary>
        /// 项目录入名称(ENTRY_NAME)
        /// </summary>
        public string EntryName { get; set; }
        /// <summary>
        /// 人员表编号(REGISTER)
        /// </summary>
        public decimal Register { get; set; }
        /// <summary>
        /// 开单科室(DEPARTMENT_CODE)
        /// </summary>
        public string DepartmentCode { get; set; }
        /// <summary>
        /// 项目数(NUMBER)
        /// </summary>
        public decimal Number { get; set; }
        /// <summary>
        /// 费用总计(AMOUNT_OF_MONEY)
        /// </summary>
        public decimal AmountOfMoney { get; set; }

        /// <summary>
        /// 结算方式
        /// </summary>
        public string ChargeType { get; set; } = "1";

        /// <summary>
        /// 项目类型
        /// </summary>
        public string ProjectType { get; set; } = "1";

        /// <summary>
        /// 结算方式(SETTLEMENT_TYPE)
        /// </summary>
        public string SettlementType { get; set; }
        /// <summary>
        /// 结算单号(SETTLEMENT_NO)
        /// </summary>
        public string SettlementNo { get; set; }
        /// <summary>
        /// 结算标志(SETTLEMENT_MARK)
        /// </summary>
        public string SettlementMark { get; set; }
        /// <summary>
        /// 打折(DISCOUNT)
        /// </summary>
        public decimal Discount { get; set; }
        /// <summary>
        /// 优惠额(PREFERENTIAL_AMOUNT)
        /// </summary>
        public decimal PreferentialAmount { get; set; }
        /// <summary>
        /// 实收金额(AMOUNT_ACTUALLY_RECEIVED)
        /// </summary>
        public decimal AmountActuallyReceived { get; set; }
        /// <summary>
        /// 结算时间(SETTLEMENT_DATE)
        /// </summary>
        public DateTime? SettlementDate { get; set; }
        /// <summary>
        /// 结算人(CLEARING_PERSON)
        /// </summary>
        public string ClearingPerson { get; set; }
    }
}
