using System;

namespace VELRINIX.PEIS.DTO.BookingSystem.PE.FollowUp
{
  /// <summary>
  /// Sex and Age are already strings here, unlike the int fields in ReportInformationDTO, so no
  /// text mapping is applied to them.
  /// </summary>
  public  class FollowUpStatisticsDTO
    {
        /// <summary>
        /// 主检内容
        /// </summary>
        public string GeneralInspectionContent { get; set; }
        /// <summary>
        /// 体检编号
        /// </summary>
        public string PECode { get; set; }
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
        public string Age { get; set; }
        /// <summary>
        /// 联系方式
        /// </summary>
        public string ContactNumber { get; set; }
        /// <summary>
        /// 登记日期
        /// </summary>
        public DateTime RegisterDate { get; set; }
        /// <summary>
        /// 是否已随访
        /// </summary>
        public int FollowUpState { get; set; }
        public string FollowUpStateTxt
        {
            get
            {
                // Only FollowUpState 1 reads as 已随访; 0, 2 or any other value reads as 未随访.
                // Assigned text is discarded.
                if (FollowUpState == 1)
                {
                    return "已随访";

                }
                return "未随访";
            }
            set { }
        }
        /// <summary>
        /// 单位编号
        /// </summary>
        public string UnitNumber { get; set; }
        /// <summary>
        /// 体检类型2
        /// </summary>
        public string RegisterType2 { get; set; }
        /// <summary>
        /// 登记类型--体检类型1
        /// </summary>
        public string PEType { get; set; }
    }
}
