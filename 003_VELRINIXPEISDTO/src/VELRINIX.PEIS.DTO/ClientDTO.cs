using System;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// One client machine. PhysicalAddress and IP4Address are single strings, while
    /// ClientSettingEditDTO reports several interfaces, each with an address array, so storing one
    /// means picking from that list.
    /// </summary>
    public class ClientDTO
    {
		/// <summary>
		/// Id
		/// </summary>				
		public string Id
		{ get; set; }

		/// <summary>
		/// 客户端名称
		/// </summary>				
		public string ComputerName
		{ get; set; }

		/// <summary>
		/// 客户端编码
		/// </summary>				
		public string Code
		{ get; set; }

		/// <summary>
		/// 物理地址
		/// </summary>				
		public string PhysicalAddress
		{ get; set; }

		/// <summary>
		/// IP地址
		/// </summary>				
		public string IP4Address
		{ get; set; }

		/// <summary>
		/// 所属院区
		/// </summary>				
		public string HospitalId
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
