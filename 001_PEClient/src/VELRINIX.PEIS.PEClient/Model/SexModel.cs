/*
 * A dropdown option that pairs a display name with an integer value.
 */
namespace VELRINIX.PEIS.PEClient.Model
{
    /// <summary>
    /// 下拉选项（名称、值）
    /// </summary>
    public class SexModel
    {
        public string Name { get; set; }
        public int Value { get; set; }
    }
}
