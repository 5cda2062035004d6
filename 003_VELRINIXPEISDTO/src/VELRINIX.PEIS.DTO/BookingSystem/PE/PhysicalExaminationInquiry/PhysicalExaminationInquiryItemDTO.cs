/*
 * Describes one item row on the examination inquiry page: display name, price as text, department,
 * and an end flag that EndFlagTxt turns into a label.
 */
using VELRINIX.PEIS.DTO.BookingSystem.PE.System;

namespace VELRINIX.PEIS.DTO.BookingSystem.PE.PhysicalExaminationInquiry
{
    /// <summary>
    /// 体检查询页项目价格
    /// </summary>
   public class PhysicalExaminationInquiryItemDTO
    {
        /// <summary>
        /// 项目（显示名称）
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        public string Price { get; set; }
        /// <summary>
        /// 科室
        /// </summary>
        public string Dept { get; set; }
        /// <summary>
        /// //结束标志（1为已完成2为中止）
        /// </summary>
        public string EndFlag { get; set; }
        /// <summary>
        /// //结束标志（1为已完成2为中止）
        /// </summary>
        public string EndFlagTxt {
            // Compares EndFlag as an exact string: "1" gives 已小结 and "2" gives 弃检. Null, empty or
            // any other value gives 未小结.
            get {
                if (EndFlag == "1")
                {
                    return "已小结";
                }
                else if (EndFlag == "2")
                {
                    return "弃检";
                }
                else
                {
                    return "未小结";
                }
            }
            // The empty setter accepts and drops any assigned value, so the label always comes
            // from EndFlag.
            set
            { }
        }

    }
}
