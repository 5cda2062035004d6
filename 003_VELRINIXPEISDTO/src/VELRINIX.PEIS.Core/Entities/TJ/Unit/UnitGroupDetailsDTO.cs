using System;

namespace VELRINIX.PEIS.Core.Entities.TJ.Unit
{
    public class UnitGroupDetailsDTO 
    {
        //分检编号
        public string FollowUpNumber { get; set; }
        //单位编号
        public string UnitNumber { get; set; }
        //体检项目主键
        public string PEItems { get; set; }
        //体检项目
        public string ProjectType { get; set; }
        //科室id
        public string DepartmentNumber { get; set; }
        //录入人
        public string EntryName { get; set; }
        //签到
        public string Sign { get; set; }
        /// <summary>
        /// Only "0" counts as 有效. Any other value, including null or empty, gives 无效.
        /// </summary>
        public string SignTxt { 
            get {
                if (Sign == "0")
                {
                    return "有效";
                }
                else
                {
                    return "无效";
                }
            }
            // The setter discards what is assigned, so SignTxt always follows Sign.
            set { }
        }
        //类别
        public string Classification { get; set; } = "1";
    }


    public class UnitGroupDTO 
    {
        //单位编号
        public string UnitNumber { get; set; }
        //分组编号
        public string GroupNumber { get; set; }
        //单位登记编号
        public string UnitRecordNo { get; set; }
        //分组名称
        public string GroupName { get; set; }
        //性别
        public string Sex { get; set; }
        // 将性别视图渲染Text
        public string SexTxt
        {
            get
            {
                // Only "1" and "2" are mapped. Null, empty or any other code shows 未知.
                if (Sex == "1")
                {
                    return "男";
                }
                else if (Sex == "2")
                {
                    return "女";
                }
                else { 
                    return "未知";
                }
            }
            // Assignments are ignored, so SexTxt cannot drift from Sex.
            set { }
        }
        // 婚   育
        public string MaritalStatus { get; set; }
        /// <summary>
        /// Both age limits default to 0. MaxAge gets 0 from the int default rather than an explicit
        /// initializer.
        /// </summary>
        public int MinAge { get; set; } = 0;
        //最小预警年龄
        public string MinimumWarningAge { get; set; }
        public int MaxAge { get; set; }
        //最大预警年龄
        public string MaximumAlertAge { get; set; }
        //挂号费
        public decimal Register { get; set; }
        //诊金费
        public decimal Position { get; set; } = 0;
        //参考估价
        public decimal ReferencePrice { get; set; } = 0;
        //参考估价
        public decimal ConsultPrice { get; set; } = 0;
        // 备  注
        public string Remarks { get; set; }
        // 最后修改人
        public string LastReviser { get; set; }
        //最后修改时间
        public DateTime LastModifiedDate { get; set; }
        /// <summary>
        /// 单位名拼音首字母
        /// </summary>
        public string PinyinAbbreviation { get; set; }
        /// <summary>
        /// 是否返回结果
        /// </summary>
        public int IsReturnResult { get; set; }
        /// <summary>
        /// 是否终检
        /// </summary>
        public int IsFinalCheck { get; set; }
        /// <summary>
        /// 质控医师id
        /// </summary>
        public string RegisterType2 { get; set; }
        /// <summary>
        /// 状态（1 启用，0 停用）
        /// </summary>
        public string Status { get; set; } = "1";
        /// <summary>
        /// 批次号（单位登记编号，n/a 为不分批次）
        /// </summary>
        public string BatchNumber { get; set; } = "n/a";

    }
  
    public class UnitStatementDTO 
    {
        /// <summary>
        /// 结算编号
        /// </summary>
        public string SettlementNo { get; set; }
        /// <summary>
        /// 结算日期
        /// </summary>
        public DateTime SettlementDate { get; set; }
        /// <summary>
        /// 单位编号
        /// </summary>
        public string UnitNumber { get; set; }
        /// <summary>
        /// 单位登记编号
        /// </summary>
        public string UnitRecordNo { get; set; }
        /// <summary>
        /// 记入账金额
        /// </summary>
        public decimal BookkeepingAmount { get; set; }
        /// <summary>
        /// 优惠率（打折）
        /// </summary>
        public decimal Discount { get; set; }
        /// <summary>
        /// 优惠额
        /// </summary>
        public decimal PreferentialAmount { get; set; }
        /// <summary>
        /// 实收金额
        /// </summary>
        public decimal AmountActuallyReceived { get; set; }

        /// <summary>
        /// 结算人
        /// </summary>
        public string ClearingPerson { get; set; }
        /// <summary>
        /// 单位记账人
        /// </summary>
        public string UnitBookkeeper { get; set; }

        /// <summary>
        /// 记账调账状态
        /// </summary>
        public char BookkeepingStatus { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks { get; set; }


        /// <summary>
        /// 支付方式
        /// </summary>
        public decimal PaymentMethod { get; set; }
        /// <summary>
        /// 收费方式  体检单位权限
        /// </summary>
        public char ChargingMode { get; set; }

        /// <summary>
        /// 结算类型
        /// </summary>
        public char SettlementType { get; set; }

        /// <summary>
        /// Like the other char fields here, this defaults to '\0' when nothing is assigned.
        /// </summary>
        public char SettlementNotes { get; set; }
        /// <summary>
        /// HIS结算人
        /// </summary>
        public string HISClearingPerson { get; set; }
        /// <summary>
        /// HIS结算日期
        /// </summary>
        public DateTime? HISSettlementDate { get; set; }
        /// <summary>
        /// HIS结算单号
        /// </summary>
        public string HISSettlementNumber { get; set; }
        /// <summary>
        /// HIS实收金额
        /// </summary>
        public decimal HISAmountActuallyReceived { get; set; }
        /// <summary>
        /// HIS结算标记
        /// </summary>
        public char HISSettlementMark { get; set; }

        /// <summary>
        /// 个检结算自付占比
        /// </summary>
        public decimal PaidInRatio { get; set; } = 0;
        /// <summary>
        /// 发票号
        /// </summary>
        public string InvoiceNumber { get; set; }
        /// <summary>
        /// 缴费时间
        /// </summary>
        public DateTime? PaymentDate { get; set; }
        /// <summary>
        /// 诊疗卡号
        /// </summary>
        public string DiagnosisAndTreatmentCardNumber { get; set; }

        /// <summary>
        /// Defaults to 0 for a new statement.
        /// </summary>
        public int IsUpload { get; set; } = 0;
    }

    public class UnitRecordDTO 
    {
        //单位登记编号
        public string UnitRecordNo { get; set; }
        //单位编号
        public string UnitNumber { get; set; }
        //体检次数
        public int TimesOfPhysicalExamination { get; set; }
        //体检开始时间
        public DateTime StartTime { get; set; }
        //体检结束时间
        public DateTime? EndTime { get; set; }
        //结束状态
        public int CompletionNotes { get; set; }
        // 结束状态显示字段
        public string CompletionNotesTxt { 
            get {
                // Only 0 shows 开始. Every other number, negative ones included, shows 结束.
                if (CompletionNotes == 0)
                {
                    return "开始";
                }
                else
                {
                    return "结束";
                }
            }
            // The setter ignores its value, so the text always follows CompletionNotes.
            set { }
        }
        //负责人
        public string PersonInCharge { get; set; }
    }
}
