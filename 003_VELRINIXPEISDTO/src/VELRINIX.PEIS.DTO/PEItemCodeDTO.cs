/*
 * Describes one exam entry, which Combination marks as an item, a combination or a package. It
 * holds the entry's name, pinyin abbreviation, unit, display order, price, applicable sex, default
 * result, reference category and limits, department, room, and last change. Sign holds the
 * validity flag and defaults to "0", which means valid.
 */
using System;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// 体检项目（项目、组合、套餐）
    /// </summary>
    public class PEItemCodeDTO
    {
        /// <summary>
        /// 项目编号
        /// </summary>
        public string ItemNumber { get; set; }
        public string EntryName { get; set; }
        public string PinyinAbbreviation { get; set; }
        public string ProjectUnit { get; set; }
        public int DisplayOrder { get; set; }
        /// <summary>
        /// 适用性别
        /// </summary>
        public string Sex { get; set; }
        public decimal UnitPrice { get; set; }
        /// <summary>
        /// 有效标志：0 有效
        /// </summary>
        public string Sign { get; set; } = "0";

        /// <summary>
        /// Derived from Sign: "0" gives 有效, and any other value, including null, gives 无效. The
        /// empty setter discards any assigned value, so this text always follows Sign.
        /// </summary>
        public string SignTxt
        {
            get { return Sign == "0" ? "有效" : "无效"; }
            set { }
        }

        public string DefaultResults { get; set; }
        public string ReferenceCategory { get; set; }
        /// <summary>
        /// The limits are plain decimals, so an entry that has no range carries 0 for both.
        /// </summary>
        public decimal ReferenceUpperLimit { get; set; }
        public decimal ReferenceLowerLimit { get; set; }
        public string DepartmentCode { get; set; }
        public string DepartmentName { get; set; }
        /// <summary>
        /// 0 项目，1 组合，2 套餐
        /// </summary>
        public string Combination { get; set; }
        /// <summary>
        /// 项目分类（自选、分组、套餐）
        /// </summary>
        public string ProjectType { get; set; }
        public long DeptId { get; set; }
        public string DeptName { get; set; }
        public long RoomId { get; set; }
        public string RoomName { get; set; }
        public string LastReviser { get; set; }
        public DateTime LastModifiedDate { get; set; }
        /// <summary>
        /// A plain auto-property, so changing it raises no change notification.
        /// </summary>
        public bool IsChecked { get; set; }
    }
}
