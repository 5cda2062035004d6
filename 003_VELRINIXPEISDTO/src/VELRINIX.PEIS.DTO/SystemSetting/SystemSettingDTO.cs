using System;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// 系统配置数据传输对象
    /// </summary>
    public class SystemSettingDTO
    {
        /// <summary>
        /// 主键
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 设置区域名称（英文）
        /// </summary>
        public string NameEn { get; set; }
        /// <summary>
        /// 设置区域名称（中文）
        /// </summary>
        public string NameCn { get; set; }
        /// <summary>
        /// 设置区域Value值
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// 是否启用
        /// </summary>
        public int IsEnable { get; set; }
        /// <summary>
        /// 医院Id
        /// </summary>
        public string HospitalId { get; set; }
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
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }
}
