using System;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// Same shape as CallEquipmentDepartmentRelaDTO but a separate type, so a change to one is not
    /// reflected in the other. LAY_CHECKED and IsSelected are independent flags. Unset dates read
    /// DateTime.MinValue.
    /// </summary>
    public class DisplayEquipmentDepartmentRelaDTO
	{
		/// <summary>
		/// Id
		/// </summary>				
		public string Id
		{ get; set; }

		/// <summary>
		/// 显示设备Id
		/// </summary>				
		public string EquipmentId
		{ get; set; }

		/// <summary>
		/// 科室主键
		/// </summary>				
		public string DeptId
		{ get; set; }

		/// <summary>
		/// 科室名称
		/// </summary>				
		public string DeptName
		{ get; set; }

		/// <summary>
		/// 触发分检排序
		/// </summary>				
		public int Sort
		{ get; set; }

        /// <summary>
        /// 项目是否选中
        /// </summary>

        public bool LAY_CHECKED { get; set; }

		/// <summary>
		/// 是否显示
		/// </summary>				
		public bool IsSelected
		{ get; set; }

		/// <summary>
		/// 是否删除
		/// </summary>				
		public int IsDel
		{ get; set; }

		/// <summary>
		/// 创建人Id
		/// </summary>				
		public string CreateBy
		{ get; set; }

		/// <summary>
		/// 创建时间
		/// </summary>				
		public DateTime CreateDate
		{ get; set; }

		/// <summary>
		/// 最后修改人Id
		/// </summary>				
		public string ModifiedBy
		{ get; set; }

		/// <summary>
		/// 最后修改时间
		/// </summary>				
		public DateTime ModifiedDate
		{ get; set; }

		/// <summary>
		/// 备注
		/// </summary>				
		public string Remark
		{ get; set; }

    }
}
