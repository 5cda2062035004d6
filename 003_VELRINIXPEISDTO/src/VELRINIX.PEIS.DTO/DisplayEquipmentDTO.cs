using System;
using System.Collections.Generic;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// DeptDtos and RoomDtos hold the departments and rooms themselves, while the RelaDtos lists
    /// hold the link rows with their own Sort, LAY_CHECKED and IsSelected. IsEnable is an int here
    /// but a bool in BasicDisplayEquipmentDTO. Every list is null until assigned, and Dept is a
    /// list even though it describes the current department.
    /// </summary>
    public class DisplayEquipmentDTO
	{
		/// <summary>
		/// Id
		/// </summary>				
		public string Id
		{ get; set; }

		/// <summary>
		/// 类型名
		/// </summary>				
		public string Name
		{ get; set; }

		/// <summary>
		/// 设备编码
		/// </summary>				
		public string DisplayCode
		{ get; set; }

		/// <summary>
		/// 定位信息
		/// </summary>				
		public string Position
		{ get; set; }

		/// <summary>
		/// 服务器传送的消息
		/// </summary>				
		public string Message
		{ get; set; }

		/// <summary>
		/// 是否启用
		/// </summary>				
		public int IsEnable
		{ get; set; }

		/// <summary>
		/// 分院
		/// </summary>				
		public string HospitalBranch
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

        /// <summary>
        /// 显示科室信息
        /// </summary>
        public List<DeptDTO> DisplayDeptDtos { get; set; }

        /// <summary>
        /// 呼叫科室信息
        /// </summary>
        public List<DeptDTO> CallDeptDtos { get; set; }

        /// <summary>
        /// 诊室列表信息
        /// </summary>
        public List<RoomDTO> RoomDtos { get; set; }

        /// <summary>
        /// 显示科室编辑信息
        /// </summary>
        public List<DisplayEquipmentDepartmentRelaDTO> DisplayEquipmentDepartmentRelaDtos { get; set; }


        /// <summary>
        /// 呼叫科室编辑信息
        /// </summary>
        public List<CallEquipmentDepartmentRelaDTO> CallDisplayEquipmentDepartmentRelaDtos { get; set; }

        /// <summary>
        /// 显示诊室编辑信息
        /// </summary>
        public List<RoomDisplayRelaDTO> RoomDisplayEquipmentDepartmentRelaDtos { get; set; }

        /// <summary>
        /// 当前客户端所在科室
        /// </summary>
        public List<DeptDTO> Dept { get; set; }


    }
}
