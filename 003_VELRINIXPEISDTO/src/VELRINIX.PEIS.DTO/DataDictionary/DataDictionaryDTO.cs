using System;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// Data dictionary entry. ParentId points at another entry's Id, which turns the entries into a
    /// tree. Sort is a string, so ordering by it is textual: "10" sorts before "9". IsChecked and
    /// IsSelect are selection flags, and IsDelete is an int delete marker.
    /// PersonalHistoryDictionariesDTO also uses this type for DataSourceList items.
    /// </summary>
    public class PECodeDictDTO
    {
        /// <summary>
        /// 唯一编号
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string DictName { get; set; }

        /// <summary>
        /// 字典值Code
        /// </summary>
        public string DictCode { get; set; }

        /// <summary>
        /// 父Id
        /// </summary>
        public long ParentId { get; set; }

        /// <summary>
        /// 拼音码
        /// </summary>
        public string PinyinCode { get; set; }

        /// <summary>
        /// 排序序号
        /// </summary>
        public string Sort { get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked { get; set; }

        /// <summary>
        /// 是否删除
        /// </summary>
        public int IsDelete { get; set; }


        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 创建人编号
        /// </summary>
        public string CreatorId { get; set; }

        /// <summary>
        /// 创建人姓名
        /// </summary>
        public string CreatorName { get; set; }

        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// 修改人编号
        /// </summary>
        public string UpdatorId { get; set; }


        /// <summary>
        /// 是否下拉选择
        /// </summary>
        public bool IsSelect { get; set; }
    }
}
