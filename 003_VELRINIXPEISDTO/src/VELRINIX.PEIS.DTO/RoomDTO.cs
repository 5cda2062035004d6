using System;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// 诊室科室信息
    /// </summary>
    public class RoomDTO
    {
        /// <summary>
        /// 诊室主键
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 诊室名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 序号
        /// </summary>
        public int SortNo { get; set; }
        /// <summary>
        /// 启用
        /// </summary>
        public int IsEnable { get; set; }
        /// <summary>
        /// 科室Id
        /// </summary>
        public string DepartmentId { get; set; }
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool LAY_CHECKED { get; set; }
        /// <summary>
        /// 删除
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
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }
}
