using System;
using System.Collections.Generic;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// IsRequired is a string and IsDel an int, not bools, so callers must compare against concrete
    /// values. CreateDate and ModifiedDate are non-nullable and read DateTime.MinValue until set.
    /// </summary>
    public class BasicDictTypeDTO
    {
		public string Id
		{ get; set; }

		/// <summary>
		/// 字典代码
		/// </summary>				
		public string DictCode
		{ get; set; }

		/// <summary>
		/// 字典名
		/// </summary>				
		public string DictName
		{ get; set; }

		/// <summary>
		/// 属性名
		/// </summary>				
		public string Group
		{ get; set; }

		/// <summary>
		/// 控件类型
		/// </summary>				
		public string ControlType
		{ get; set; }

		/// <summary>
		/// 是否必填
		/// </summary>				
		public string IsRequired
		{ get; set; }

        /// <summary>
        /// 导诊患者
        /// </summary>			
        public virtual List<BasicDictParamDTO> OtherTriageItemConfigs { get; set; }

        /// <summary>
        /// 为空时表示通用项目；不为空时对应具体人群类型；
        /// </summary>
        public string CrowdTypeId { get; set; }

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
