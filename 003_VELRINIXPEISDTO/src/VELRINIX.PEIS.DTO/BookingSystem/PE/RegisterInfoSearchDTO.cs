/*
 * Shapes one row of the registration search list: raw codes from storage plus read-only text
 * properties that turn them into display labels and marks. Every derived property is recomputed
 * from its source code on each read. Each has an empty setter, so an assigned value is ignored and
 * the text cannot drift from the code. The fallback branch in each getter decides how an
 * unexpected code is shown, as traced on each property below.
 */
using System;

namespace VELRINIX.PEIS.DTO.BookingSystem.PE
{
    /// <summary>
    /// 登记查询页列表
    /// </summary>
    public class RegisterInfoSearchDTO
    {
        /// <summary>
        /// 档案编码
        /// </summary>
        public string ArchiveCode { get; set; }
        /// <summary>
        /// 体检人姓名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 性别：1男2女
        /// </summary>
        public int Sex { get; set; }

        /// <summary>
        /// Only a Sex of 1 gives 男. A 2, an unset 0, or any other number gives 女.
        /// </summary>
        public string SexTxt
        {
            get
            {
                if (Sex==1)
                {
                    return "男";
                }
                return "女";
            }
            // Assigning SexTxt changes nothing. To change the label, set Sex.
            set { }
        }
        
        /// <summary>
        /// 身份证号
        /// </summary>
        public string IdCardNo { get; set; }
        /// <summary>
        /// 0 未知 1未婚 2已婚 3离婚 4丧偶
        /// </summary>
        public int MaritalStatus { get; set; }

        /// <summary>
        /// Codes 1 to 4 get their own labels. The documented 0 (unknown) and any out-of-range value
        /// fall through to 其他, e.g. 7 gives 其他.
        /// </summary>
        public string MaritalStatusTxt
        {
            get
            {
                if (MaritalStatus==1)
                {
                    return "未婚";
                }
                else if (MaritalStatus == 2)
                {
                    return "已婚";
                }
                else if (MaritalStatus == 3)
                {
                    return "离婚";
                }
                else if (MaritalStatus == 4)
                {
                    return "丧偶";
                }
                else
                {
                    return "其他";
                }

                
            }
            set { }
        }
        
        /// <summary>
        /// 体检编号
        /// </summary>
        public string PECode { get; set; }
        /// <summary>
        /// 体检日期
        /// </summary>
        public DateTime PEDate { get; set; }
        /// <summary>
        /// 等级日期
        /// </summary>
        public DateTime RegisterDate { get; set; }
        /// <summary>
        /// 年龄
        /// </summary>
        public int Age { get; set; }
        /// <summary>
        /// 单位编号
        /// </summary>
        public string UnitNumber { get; set; }
        /// <summary>
        /// 单位名称
        /// </summary>
        public string UnitName { get; set; }
        /// <summary>
        /// Derived from UnitNumber alone: null or the exact string 99999 means 个人. Any other value,
        /// including an empty string or 099999, means 团体.
        /// </summary>
        public string UnitType
        {
            get {
                // String == compares by value and handles null without throwing, so the order of
                // the two checks does not matter.
                if (UnitNumber=="99999"||UnitNumber==null)
                {
                    return "个人";
                }
                else
                {
                    return "团体";
                }
                
            }

            set { }
        }
        /// <summary>
        /// 打印标记 
        /// </summary>
        public string PrintMark { get; set; }
        /// <summary>
        /// Only the string 1 shows √. Null, 0, empty or any other text shows -.
        /// </summary>
        public string PrintMarkTxt
        {
            get {
                if (PrintMark=="1")
                {
                    return "√";
                }
                return "-";
            }
            set { }
        }
        
        /// <summary>
        /// 最后打印时间
        /// </summary>
        public DateTime? LastPrintedDate { get; set; }
        /// <summary>
        /// 最后打印者
        /// </summary>
        public string LastPrinter { get; set; }
        /// <summary>
        /// 打印次数（总共）
        /// </summary>
        public int PrintingNumber { get; set; }
        /// <summary>
        /// 分组编号
        /// </summary>
        public string GroupNumber { get; set; }
        /// <summary>
        /// 分组名称
        /// </summary>
        public string GroupName { get; set; }
        /// <summary>
        /// //0、未检1、在检2、待登记总检3、已总检4、已审核
        /// </summary>
        public int PEStatus { get; set; }
        /// <summary>
        /// Codes 0 to 4 map to their own labels. A 5 and any other value, negatives included, show
        /// 已打印, e.g. -1 gives 已打印.
        /// </summary>
        public string PEStatusTxt
        {
            get {
                if (PEStatus==0)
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
            set { }
        }
        /// <summary>
        /// Clamps the status to a colour index: values below 4 pass through unchanged, so negatives
        /// stay negative, and 4 or more become 4. E.g. 2 gives 2 and 5 gives 4.
        /// </summary>
        public int PEStatusColor
        {
            get
            {
                if (PEStatus<4)
                {
                    return PEStatus;
                }
                else
                {
                    return 4;
                }

            }
            set { }
        }
        /// <summary>
        /// 编制/调查表编号
        /// </summary>
        public string UnitRecordNo { get; set; }
        /// <summary>
        /// 登记人
        /// </summary>
        public string Registrant { get; set; }
        /// <summary>
        /// 手机号码
        /// </summary>
        public string PhoneNumber { get; set; }
        /// <summary>
        /// 联系电话
        /// </summary>
        public string ContactNumber { get; set; }
        /// <summary>
        /// 工作单位
        /// </summary>
        public string ProjectNumber { get; set; }
        /// <summary>
        /// 部门
        /// </summary>
        public string Department { get; set; }

        public string RegisterType2 { get; set; }
        public string RegisterType2Name { get; set; }

        /// <summary>
        /// Kept as a string, so GuideSheetRecyclingSignTxt compares it against text, not a number.
        /// </summary>
        public string GuideSheetRecyclingSign { get; set; }

        /// <summary>
        /// Only the string 0 shows 否. Null, empty or any other value shows 是, so a missing sign
        /// displays as 是.
        /// </summary>
        public string GuideSheetRecyclingSignTxt
        {
            get
            {
                if (GuideSheetRecyclingSign == "0")
                {
                    return "否";
                }
                return "是";
            }
            set { }
        }



        /// <summary>
        /// Nullable, so a row with no recovery yet can carry null instead of a placeholder date.
        /// </summary>
        public DateTime? GuideSheetRecoveryDate { get; set; }

        /// <summary>
        /// 是否总检
        /// </summary>
        public string IsGeneralInspection { get; set; }
        /// <summary>
        /// //总检
        /// </summary>
        public string GeneralInspection { get; set; }
        /// <summary>
        /// 总检日期
        /// </summary>
        public DateTime? GeneralInspectionDate { get; set; }
        /// <summary>
        /// 审核标志;
        /// </summary>
        public bool IsChecked { get; set; }

        public string GuideSheetPrintFlag { get; set; }

        /// <summary>
        /// Follows the same rule as PrintMarkTxt but reads GuideSheetPrintFlag: only 1 shows √,
        /// anything else shows -.
        /// </summary>
        public string GuideSheetPrintFlagTxt
        {
            get
            {
                if (GuideSheetPrintFlag == "1")
                {
                    return "√";
                }
                return "-";
            }
            set { }
        }

        
    }
}
