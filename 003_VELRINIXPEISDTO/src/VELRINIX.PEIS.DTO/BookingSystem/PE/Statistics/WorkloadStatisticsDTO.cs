using VELRINIX.PEIS.DTO.BookingSystem.PE.PhysicalExaminationInquiry;
using System;
using System.Collections.Generic;

namespace VELRINIX.PEIS.DTO.BookingSystem.PE.Statistics
{
    /// <summary>
    /// Price, Quantity and TotalPrice are strings, and IsRecheck is a string flag here, unlike the
    /// int IsRecheck in RegisterInfoDTO. Parse them before arithmetic.
    /// </summary>
    public class WorkloadStatisticsDTO
    {
        /// <summary>
        /// 体检编号
        /// </summary>
        public string PECode { get; set; }
        /// <summary>
        /// 制证时间
        /// </summary>
        public DateTime ResultDate { get; set; }
        /// <summary>
        /// 项目编码
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 单价
        /// </summary>
        public string Price { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public string Quantity { get; set; }
        /// <summary>
        /// 总和
        /// </summary>
        public string TotalPrice { get; set; }
        /// <summary>
        /// 开单人编码
        /// </summary>
        public string DrawBillDoctorCode { get; set; }
        /// <summary>
        /// 开单人
        /// </summary>
        public string DrawBillDoctor { get; set; }

        /// <summary>
        /// 执行科室
        /// </summary>
        public string ExecutiveDepartment { get; set; }
        /// <summary>
        /// 是否复检
        /// </summary>
        public string IsRecheck { get; set; }

        /// <summary>
        /// Has no initializer, so it is null until assigned. It reuses
        /// PhysicalExaminationInquiryItemDTO, so that type's EndFlagTxt mapping applies here too.
        /// </summary>
        public List<PhysicalExaminationInquiryItemDTO> workloadStatisticsItemDtos { get; set; }

    }
}
