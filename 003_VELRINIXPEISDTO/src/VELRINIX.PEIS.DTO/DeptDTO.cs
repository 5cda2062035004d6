using System;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// 科室信息类
    /// </summary>
    public class DeptDTO : ICloneable
    {
        public string Id { get; set; }

        /// <summary>
        /// 科室名称
        /// </summary>
        public string DeptName { get; set; }
        /// <summary>
        /// 科室编码
        /// </summary>
        public string DeptCode { get; set; }
        /// <summary>
        /// 父类Id
        /// </summary>
        public string ParentId { get; set; }
        /// <summary>
        /// 序号
        /// </summary>
        public int SortNo { get; set; }
        /// <summary>
        /// 启用
        /// </summary>
        public int IsEnable { get; set; }
        /// <summary>
        /// 所属院区
        /// </summary>
        public string HospitalId { get; set; }
        /// <summary>
        /// 是否有子科室
        /// </summary>
        public bool haveChild { get; set; }

        /// <summary>
        /// 所属人群类型
        /// </summary>
        public string CrowdTypesId { get; set; }

        /// <summary>
        /// CrowdType is an object reference kept alongside CrowdTypesId, and nothing in this type
        /// keeps the two in step.
        /// </summary>
        public CrowdTypeDTO CrowdType { get; set; }

        /// <summary>
        /// 检查编号前缀
        /// </summary>
        public string StartCode { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateBy { get; set; }
        /// <summary>
        /// 创建日期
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
        /// 删除
        /// </summary>
        public int IsDel { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 项目是否选中
        /// </summary>
        public bool LAY_CHECKED { get; set; }

        /// <summary>
        /// MemberwiseClone is shallow. The copy shares the same CrowdType instance, so editing the
        /// clone's CrowdType changes the original's too. Strings and value members behave as
        /// independent copies.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

    }
}
