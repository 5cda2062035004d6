namespace VELRINIX.PEIS.DTO
{
	/// <summary>
	/// A separate type from DataSourcesDTO; the two are not interchangeable despite their similar
	/// shape.
	/// </summary>
	public class GetDataSourceDTO
	{
		/// <summary>
		/// 数据源名称
		/// </summary>

		public string Name { get; set; }

		/// <summary>
		/// 数据源编码
		/// </summary>

		public string Code { get; set; }
	}
}
