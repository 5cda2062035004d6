using System;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// Age bounds are ints with no checks here, so MinAge above MaxAge is not rejected. IsEnable
    /// and IsDel are ints, and unset dates read DateTime.MinValue.
    /// </summary>
    public class CrowdTypeDTO
    {
		/// <summary>
		/// Id
		/// </summary>				
		public string Id
		{ get; set; }

		/// <summary>
		/// 人群类型名
		/// </summary>				
		public string Name
		{ get; set; }

		/// <summary>
		/// 最小年龄
		/// </summary>				
		public int MinAge
		{ get; set; }

		/// <summary>
		/// 最大年龄
		/// </summary>				
		public int MaxAge
		{ get; set; }

		/// <summary>
		/// 是否启用
		/// </summary>				
		public int IsEnable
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
