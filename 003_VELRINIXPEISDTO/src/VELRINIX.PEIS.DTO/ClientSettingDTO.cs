using System;
using System.Collections.Generic;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// Value, StartRange and EndRange are all strings, so a numeric setting has to be parsed before
    /// it is checked against its range. IsEnable and IsDel are ints. DataSourceList stays null
    /// unless filled, even when DataSource is set. Unset dates read DateTime.MinValue.
    /// </summary>
    public class ClientSettingDTO
    {
		/// <summary>
		/// Id
		/// </summary>				
		public string Id
		{ get; set; }

		/// <summary>
		/// 设置名称
		/// </summary>				
		public string Name
		{ get; set; }

		/// <summary>
		/// 设置值
		/// </summary>				
		public string Value
		{ get; set; }

		/// <summary>
		/// 分组名称
		/// </summary>				
		public string GroupName
		{ get; set; }

		/// <summary>
		/// 输入值唯一编码
		/// </summary>				
		public string Code
		{ get; set; }

		/// <summary>
		/// 客户端Id
		/// </summary>				
		public string ClientId
		{ get; set; }

		/// <summary>
		/// 数据类型
		/// </summary>				
		public string DataType
		{ get; set; }

		/// <summary>
		/// 描述
		/// </summary>				
		public string Describe
		{ get; set; }

		/// <summary>
		/// 是否启用
		/// </summary>				
		public int IsEnable
		{ get; set; }

		/// <summary>
		/// 前端页面控件类型
		/// </summary>				
		public string ControlType
		{ get; set; }

		/// <summary>
		/// 前端数据显示方式
		/// </summary>				
		public string DataSource
		{ get; set; }

		/// <summary>
		/// 数据源列表
		/// </summary>				
		public List<DataSourcesDTO> DataSourceList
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
		/// 数值型的开始范围
		/// </summary>				
		public string StartRange
		{ get; set; } 

		/// <summary>
		/// 数值型的结束范围
		/// </summary>				
		public string EndRange
		{ get; set; } 

		/// <summary>
		/// 备注
		/// </summary>				
		public string Remark
		{ get; set; } 

    }
}
