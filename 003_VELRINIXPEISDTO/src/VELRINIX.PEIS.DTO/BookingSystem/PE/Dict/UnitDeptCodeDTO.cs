namespace VELRINIX.PEIS.DTO.BookingSystem.PE.Dict
{
    /// <summary>
    /// 单位科室编码DTO
    /// <summary>
    public class UnitDeptCodeDTO
    {
        /// <summary>
        /// 单位编号
        /// <summary>
        public string UnitNumber { get; set; }
        /// <summary>
        /// 科室编码
        /// <summary>
        public string DeptCode { get; set; }
        /// <summary>
        /// 科室
        /// <summary>
        public string DeptName { get; set; }
        /// <summary>
        /// 拼音简码
        /// <summary>
        public string PinyinAbbreviation { get; set; }
        /// <summary>
        /// 五笔简码
        /// <summary>
        public string FiveStrokesAbbreviation { get; set; }
    }
}
