namespace VELRINIX.PEIS.DTO
{
	/// <summary>
	/// A plain name/value pair; both parts are null until set.
	/// </summary>
	public class DataSourcesDTO
	{
		/// <summary>
		/// 获取数据所需参数1
		/// </summary>

		public string Name { get; set; }

		/// <summary>
		/// 获取数据所需参数2
		/// </summary>

		public string Value { get; set; }
	}
}
