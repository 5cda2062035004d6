using System;

namespace VELRINIX.PEIS.PEClient.Model.BookingSystem.Dict
{
    /// <summary>
    /// 团体预约登记的保存条件
    /// </summary>
    public class GroupSaveModel
    {
        /// <summary>
        /// 体检单位编号
        /// </summary>
        public string PhysicalExaminationUnit { get; set; }
        /// <summary>
        /// 批次（单位登记编号）
        /// </summary>
        public string Batch { get; set; }
        /// <summary>
        /// 分组
        /// </summary>
        public string GroupName { get; set; }
        public string Department { get; set; }
        public string DepartmentCode { get; set; }
        public DateTime DatePhysicalExamination { get; set; }
        public string RegisterType2 { get; set; }
        public string SecrecyLevel { get; set; }
    }
}
