using System.Collections.ObjectModel;

namespace VELRINIX.PEIS.PEClient.Model.Dict
{
    /// <summary>
    /// 字典树节点
    /// </summary>
    public class CodeDictTreeModel
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string DictCode { get; set; }
        public long ParentId { get; set; }
        public string Value { get; set; }
        public string ControlType { get; set; }
        public string DataSource { get; set; }
        public bool IsChecked { get; set; }
        public bool IsCheckBox { get; set; }
        public ObservableCollection<CodeDictTreeModel> Children { get; set; }
    }
}
