using System;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// Menu node. ParentId holds another menu's string Id, which turns the nodes into a tree.
    /// haveChild is a stored flag, not computed from children. Sort is an int, so ordering is
    /// numeric, unlike PECodeDictDTO.Sort. IsChecked and LAY_CHECKED are separate selection flags.
    /// </summary>
    public class SysMenuDTO
    {
        /// <summary>
        /// 主键
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 菜单名称
        /// </summary>
        public string MenuName { get; set; }
        /// <summary>
        /// 父菜单
        /// </summary>
        public string ParentId { get; set; }
        /// <summary>
        /// 菜单跳转地址
        /// </summary>
        public string MenuUrl { get; set; }
        /// <summary>
        /// 是否启用
        /// </summary>
        public int IsEnable { get; set; }
        /// <summary>
        /// 菜单图标名称
        /// </summary>
        public string MenuIcon { get; set; }
        /// <summary>
        /// 菜单顺序
        /// </summary>
        public int Sort { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public byte Status { get; set; }
        /// <summary>
        /// 菜单类型
        /// </summary>
        public string MenuType { get; set; }
        /// <summary>
        /// 是否被选中
        /// </summary>
        public bool IsChecked { get; set; }
        /// <summary>
        /// 是否有子元素
        /// </summary>
        public bool haveChild { get; set; }
        /// <summary>
        /// 是否删除
        /// </summary>
        public int IsDel { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateBy { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// 修改人
        /// </summary>
        public string ModifiedBy { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool LAY_CHECKED { get; set; }
    }
}
