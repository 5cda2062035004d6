using System;

namespace VELRINIX.PEIS.DTO.BookingSystem.PE.Dict
{
    /// <summary>
    /// 科室信息DTO
    /// <summary>
    public class BasicDeptDTO
    {
        /// <summary>
        /// CreateDate defaults to the local DateTime.Now at construction, so a new instance already
        /// has a creation time; ModifiedDate has no default and stays DateTime.MinValue until set.
        /// IsDel is a byte here, unlike the int in BasicRoomDTO.
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// 科室编号
        /// <summary>
        public string DeptNo { get; set; }
        /// <summary>
        /// 科室名称
        /// <summary>
        public string DeptName { get; set; }
        /// <summary>
        /// 排序号
        /// <summary>
        public int Sort { get; set; }
        /// <summary>
        /// 是否启用0未启用1启用
        /// <summary>
        public int IsEnable { get; set; }
        /// <summary>
        /// 是否删除：0是1否
        /// <summary>
        public byte IsDel { get; set; }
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
        public DateTime CreateDate { get; set; } = DateTime.Now;
        /// <summary>
        /// 修改人
        /// <summary>
        public string ModifiedBy { get; set; }
        /// <summary>
        /// 修改时间
        /// <summary>
        public DateTime ModifiedDate { get; set; }
        /// <summary>
        /// 医院Id
        /// </summary>
        public long HospitalId { get; set; }


    }
}
