using System.Collections.Generic;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// IsEnable is a bool here, while DisplayEquipmentDTO holds it as an int, so mapping between
    /// the two needs a conversion. Display and call targets are kept in separate department and
    /// room lists.
    /// </summary>
    public class BasicDisplayEquipmentDTO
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
		/// 在线状态
		/// </summary>				
		public string Message
		{ get; set; }

		/// <summary>
		/// 是否启用
		/// </summary>				
		public bool IsEnable
		{ get; set; }

		/// <summary>
		/// 分院
		/// </summary>				
		public string HospitalBranch
		{ get; set; }

        /// <summary>
        /// 显示科室
        /// </summary>	
        public List<DeptDTO> DisplayDepartments { get;set; }

        /// <summary>
        /// 呼叫科室
        /// </summary>	
        public List<DeptDTO> CallDepartments { get; set; }

        /// <summary>
        /// 显示诊室
        /// </summary>	
        public List<RoomDTO> DisplayRooms { get; set; }

        /// <summary>
        /// 呼叫诊室
        /// </summary>	
        public List<RoomDTO> CallRooms { get; set; }
    }
}
