namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// Places one item (ItemCode) in a plan by Code, with DisplayOrder giving the department order.
    /// </summary>
    public class MedicalPlanDetailsDTO
    {

        /// <summary>
        /// 主键编号(CODE)
        /// </summary>
        public string Code { set; get; }
        /// <summary>
        /// 项目编号(ITEM_CODE)
        /// </summary>
        public string ItemCode { set; get; }
        /// <summary>
        /// 科室编码(DEPARTMENT_CODE)
        /// </summary>
        public string DepartmentCode { set; get; }
        /// <summary>
        /// 科室排序(DISPLAY_ORDER)
        /// </summary>
        public int DisplayOrder { set; get; }
    }


}
