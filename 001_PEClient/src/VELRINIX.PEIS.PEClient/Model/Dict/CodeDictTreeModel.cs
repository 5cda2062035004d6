/*
 * A dictionary tree node whose Children hold the next level down. Only IsChecked notifies bindings
 * when it changes.
 */
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;

namespace VELRINIX.PEIS.PEClient.Model.Dict
{
    /// <summary>
    /// 字典树节点（勾选变化通知界面）
    /// </summary>
    public class CodeDictTreeModel : ObservableObject
    {
        private bool _isChecked;

        /// <summary>
        /// Plain auto-properties: changes made after binding are not announced to bound controls.
        /// </summary>
        public long Id { get; set; }
        public string Name { get; set; }
        public string DictCode { get; set; }
        public long ParentId { get; set; }
        public string Value { get; set; }
        public string ControlType { get; set; }
        public string DataSource { get; set; }
        public bool IsChecked
        {
            get { return _isChecked; }
            set { _isChecked = value; RaisePropertyChanged(); }
        }
        public bool IsCheckBox { get; set; }
        /// <summary>
        /// Not created here, so it stays null until a caller assigns a collection.
        /// </summary>
        public ObservableCollection<CodeDictTreeModel> Children { get; set; }
    }
}
