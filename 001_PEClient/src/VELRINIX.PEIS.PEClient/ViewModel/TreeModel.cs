/*
 * Wraps a flat list of code-dictionary entries linked by ParentId. It can return the direct
 * children of an entry found by pinyin code. It can also build a nested tree from a given set of
 * entries, recursing through ParentId.
 */
using VELRINIX.PEIS.ClientInfrastructure;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.PEClient.Model.Dict;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using VELRINIX.PEIS.PEClient.Model.Menu;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.WindowsUI;
using System.Windows;
using NLog;
using DevExpress.Mvvm;
using VELRINIX.PEIS.PEClient.View;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.Extensions;


namespace VELRINIX.PEIS.PEClient.ViewModel
{
    public class TreeModel : BaseViewModel
    {

        private PECodeDictClientServices _codeDictClientServices;
        private List<PECodeDictDTO> _codeDictList = new List<PECodeDictDTO>();
        public TreeModel(List<PECodeDictDTO> codeDictList)
        {
            CodeDictList = codeDictList;
        }
        public List<PECodeDictDTO> GetPECodeDictDtoByPidPinyin(string pinyin)
        {
            // Takes the first entry with this pinyin code; later duplicates are ignored.
            var entry = CodeDictList.Where(q =>q.PinyinCode == pinyin).FirstOrDefault();
            if (entry == null)
            {
                // An unknown pinyin code yields an empty list, not null.
                return new List<PECodeDictDTO>();
            }
            string q1 = entry.Id.ToInt().ToString();
            // Returns the entries whose ParentId equals the found entry's Id, converted through
            // ToInt and long.Parse.
            return CodeDictList.Where(q => q.ParentId == long.Parse(q1)).ToList();
        }
        //递归树
        public ObservableCollection<CodeDictTreeModel> treeSelects(List<PECodeDictDTO> query)
        {
            ObservableCollection<CodeDictTreeModel> treeModels = new ObservableCollection<CodeDictTreeModel>();
            for (int i = 0; i < query.Count; i++)
            {
                List<PECodeDictDTO> list = new List<PECodeDictDTO>();
                CodeDictTreeModel codeDictTreeModel = new CodeDictTreeModel();

                // Scans the whole CodeDictList for each node, so the work grows with list size
                // times node count.
                list = CodeDictList.Where(q => q.ParentId == query[i].Id).ToList();

                codeDictTreeModel.Id = query[i].Id;
                codeDictTreeModel.Name = query[i].DictName;
                codeDictTreeModel.DictCode = query[i].DictCode;
                codeDictTreeModel.ParentId = query[i].ParentId;

                if (list.Count != 0)
                {
                    codeDictTreeModel.Children = treeSelects(list);
                }
                else
                {
                    // Leaf nodes get null Children rather than an empty collection.
                    codeDictTreeModel.Children = null;
                }
                treeModels.Add(codeDictTreeModel);
            }
            return treeModels;
        }

        public virtual List<PECodeDictDTO> CodeDictList
        {
            get { return _codeDictList; }
            set { _codeDictList = value; RaisePropertyChanged("CodeDictList"); }
        }
    }
}
