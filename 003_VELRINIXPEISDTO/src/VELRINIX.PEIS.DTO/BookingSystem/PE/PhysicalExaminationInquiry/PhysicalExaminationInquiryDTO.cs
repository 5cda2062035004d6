using VELRINIX.PEIS.DTO.BookingSystem.PE.System;
using System;
using System.Collections.Generic;

namespace VELRINIX.PEIS.DTO.BookingSystem.PE.PhysicalExaminationInquiry
{
   /// <summary>
   /// AllPrice and the item money fields are strings, so totals must be parsed before arithmetic.
   /// Age is an int here, while Sex is a string.
   /// </summary>
   public class PhysicalExaminationInquiryDTO
    {
        /// <summary>
        /// 科室
        /// </summary>
        public string DeptCode { get; set; }
        /// <summary>
        /// 体检编号
        /// </summary>
        public string PECode { get; set; }
        /// <summary>
        /// 档案编号
        /// </summary>
        public string ArchiveCode { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 性别
        /// </summary>
        public string Sex { get; set; }
        /// <summary>
        /// 年龄
        /// </summary>
        public int Age { get; set; }
        /// <summary>
        /// 团体名称
        /// </summary>
        public string Groups { get; set; }
        /// <summary>
        /// 未检查/未完成项目
        /// </summary>
        public string Unaccomplished { get; set; }
        /// <summary>
        /// 总检状态
        /// </summary>
        public int PEStatus { get; set; }
        /// <summary>
        /// 总检状态
        /// </summary>
        public string PEStatusTxt {
            get {
                // Unlike ReportInformationDTO, the values 0 to 2, negatives and anything above 5
                // all read as 未总检, and both 4 and 5 read as 已审核.
                if (PEStatus == 3)
                {
                    return "已总检";
                }
                else if (PEStatus == 4)
                {
                    return "已审核";
                }
                else if (PEStatus == 5)
                {
                    return "已审核";
                }
                else
                {
                    return "未总检";
                }
            }
            // Assignments are ignored, so the text always follows PEStatus.
            set { }
        }
        /// <summary>
        /// 球后MRI检查
        /// </summary>
        public string Inspection { get; set; }
        /// <summary>
        /// 总金额
        /// </summary>
        public string AllPrice { get; set; }
        /// <summary>
        /// 体检日期
        /// </summary>
        public DateTime PEDate { get; set; }
        /// <summary>
        /// 登记日期
        /// </summary>
        public DateTime RegisterDate { get; set; }

        /// <summary>
        /// Has no initializer, so it is null until assigned; check before iterating. The same holds
        /// for physicalExaminationInquiryItemDto.
        /// </summary>
        public List<MedicalSummaryDTO> MedicalSummaryDtos { get; set; }

        /// <summary>
        /// 已检查项目
        /// </summary>
        public string AlreadyInspectItem { get; set; }
        /// <summary>
        /// 未检查项目
        /// </summary>
        public string NoInspectItem { get; set; }
        /// <summary>
        /// 已检查项目计费
        /// </summary>
        public string AlreadyInspectItemMoney { get; set; }
        /// <summary>
        /// 未检查项目计费
        /// </summary>
        public string NoInspectItemMoney { get; set; }


        /// <summary>
        /// 开单者姓名
        /// </summary>
        public string DrawBillDoctor { get; set; }
        /// <summary>
        /// 项目费用明细DTO集合
        /// </summary>
        public List<PhysicalExaminationInquiryItemDTO> physicalExaminationInquiryItemDto { get; set; }
    }
}
