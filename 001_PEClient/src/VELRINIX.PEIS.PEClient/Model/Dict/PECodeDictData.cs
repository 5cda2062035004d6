/*
 * Returns the dictionary items one level below a parent that is found by its pinyin code.
 */
using System.Collections.Generic;
using System.Linq;
using VELRINIX.PEIS.DTO;

namespace VELRINIX.PEIS.PEClient.Model.Dict
{
    /// <summary>
    /// 体检字典数据
    /// </summary>
    public static class PECodeDictData
    {
        /// <summary>
        /// 按父节点拼音码取其下的字典项
        /// </summary>
        public static List<PECodeDictDTO> GetPECodeDictDtoByPidPinyin(string pinyin, List<PECodeDictDTO> codeDictList)
        {
            // The first match wins when several items share the pinyin code. No match gives an
            // empty list, never null.
            var parent = codeDictList.FirstOrDefault(q => q.PinyinCode == pinyin);
            if (parent == null)
            {
                return new List<PECodeDictDTO>();
            }
            // Only direct children: with parent Id 5, items whose ParentId is 5 are returned, but
            // not their descendants.
            return codeDictList.Where(q => q.ParentId == parent.Id).ToList();
        }
    }
}
