using System;

namespace VELRINIX.PEIS.DTO.BookingSystem.PE.FollowUp
{
    /// <summary>
    /// CreatorId and UpdatorId are long here, matching WorkHistoryRecordDTO but not the string ids
    /// of the other medical history records. IsEnable and IsDelete are int flags, and Sort is an
    /// int, so ordering by it is numeric.
    /// </summary>
    public class FollowUpTemplateDTO
    {
        /// <summary>
        /// ID
        /// <summary>
        public long Id { get; set; }
        /// <summary>
        /// 模板名称
        /// <summary>
        public string TemplateName { get; set; }
        /// <summary>
        /// 模板类型
        /// <summary>
        public string TemplateType { get; set; }
        /// <summary>
        /// 内容
        /// <summary>
        public string Content { get; set; }
        /// <summary>
        /// 排序
        /// <summary>
        public int Sort { get; set; }
        /// <summary>
        /// 是否有效
        /// <summary>
        public int IsEnable { get; set; }
        /// <summary>
        /// 备注
        /// <summary>
        public string Remark { get; set; }
        /// <summary>
        /// 是否删除
        /// <summary>
        public int IsDelete { get; set; }
        /// <summary>
        /// 创建时间
        /// <summary>
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 创建人
        /// <summary>
        public long CreatorId { get; set; }
        /// <summary>
        /// 创建人姓名
        /// <summary>
        public string CreatorName { get; set; }
        /// <summary>
        /// 修改时间
        /// <summary>
        public DateTime UpdateTime { get; set; }
        /// <summary>
        /// 修改人
        /// <summary>
        public long UpdatorId { get; set; }
        /// <summary>
        /// 修改人姓名
        /// <summary>
        public string UpdatorName { get; set; }
    }
}
