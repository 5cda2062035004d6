using System;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// IsEnable is a string here, not the int used elsewhere, so enablement checks must compare
    /// text. ConfigValue is also text and must be parsed for non-text settings. Unset dates read
    /// DateTime.MinValue.
    /// </summary>
    public class FunctionConfigsDTO
	{
		/// <summary>
		/// Id
		/// </summary>				
		public string Id
		{ get; set; }

		/// <summary>
		/// 英文名称
		/// </summary>				
		public string NameEN
		{ get; set; }

		/// <summary>
		/// 中文名称
		/// </summary>				
		public string NameCN
		{ get; set; }

		/// <summary>
		/// 配置值
		/// </summary>				
		public string ConfigValue
		{ get; set; }

		/// <summary>
		/// 是否启用
		/// </summary>				
		public string IsEnable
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
