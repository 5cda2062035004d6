using System;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// Sort and IsEnable are ints. An unset Sort reads 0, so it ties with any branch given 0. Unset
    /// dates read DateTime.MinValue.
    /// </summary>
    public class HospitalDTO
	{
		/// <summary>
		/// Id
		/// </summary>				
		public string Id
		{ get; set; }

		/// <summary>
		/// 院区名称
		/// </summary>				
		public string Name
		{ get; set; }

		/// <summary>
		/// 院区编码
		/// </summary>				
		public string Code
		{ get; set; }

		/// <summary>
		/// 是否启用
		/// </summary>				
		public int IsEnable
		{ get; set; }

		/// <summary>
		/// 院区序号
		/// </summary>				
		public int Sort
		{ get; set; }

		/// <summary>
		/// IsDel
		/// </summary>				
		public int IsDel
		{ get; set; }

		/// <summary>
		/// CreateBy
		/// </summary>				
		public string CreateBy
		{ get; set; }

		/// <summary>
		/// CreateDate
		/// </summary>				
		public DateTime CreateDate
		{ get; set; }

		/// <summary>
		/// ModifyBy
		/// </summary>				
		public string ModifiedBy
		{ get; set; }

		/// <summary>
		/// ModifyDate
		/// </summary>				
		public DateTime ModifiedDate
		{ get; set; }

		/// <summary>
		/// Remark
		/// </summary>				
		public string Remark
		{ get; set; }

    }
}
