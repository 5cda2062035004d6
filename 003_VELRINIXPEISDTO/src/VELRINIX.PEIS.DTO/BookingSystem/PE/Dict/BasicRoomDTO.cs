using System;

namespace VELRINIX.PEIS.DTO.BookingSystem.PE.Dict
{
    /// <summary>
    /// DTO
    /// <summary>
    public class BasicRoomDTO
    {

        /// <summary>
        /// Unlike BasicDeptDTO, CreateDate has no default here, so it stays DateTime.MinValue
        /// unless the caller sets it. IsEnable and IsDel are int flags.
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// 检查诊室名称
        /// <summary>
        public string Name { get; set; }
        /// <summary>
        /// 排序
        /// <summary>
        public int Sort { get; set; }
        /// <summary>
        /// 是否启用
        /// <summary>
        public int IsEnable { get; set; }
        /// <summary>
        /// 是否删除：0是1否
        /// <summary>
        public int IsDel { get; set; }
        /// <summary>
        /// 医嘱
        /// <summary>
        public string Message { get; set; }
        /// <summary>
        /// 备注
        /// <summary>
        public string Remark { get; set; }
        /// <summary>
        /// 创建人
        /// <summary>
        public string CreateBy { get; set; }
        /// <summary>
        /// 创建时间
        /// <summary>
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// 修改人
        /// <summary>
        public string ModifiedBy { get; set; }
        /// <summary>
        /// 修改时间
        /// <summary>
        public DateTime ModifiedDate { get; set; }
    }
}
