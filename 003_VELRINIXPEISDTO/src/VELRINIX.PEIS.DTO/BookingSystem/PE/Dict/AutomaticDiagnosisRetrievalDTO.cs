using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;

namespace VELRINIX.PEIS.DTO.BookingSystem.PE.Dict
{
    /// <summary>
    /// 自动诊断项目查询DTO
    /// <summary>
    public class AutomaticDiagnosisRetrievalDTO
    {
        public string AutoNumbering { get; set; }
        /// <summary>
        /// 名称
        /// <summary>
        public string Name { get; set; }
        /// <summary>
        /// 基本码
        /// <summary>
        public string BasicNumber { get; set; }
        /// <summary>
        /// 最小年龄
        /// <summary>
        public int MinAge { get; set; }
        /// <summary>
        /// 最大年龄
        /// <summary>
        public int MaxAge { get; set; }
        /// <summary>
        /// 性别
        /// <summary>
        public int Sex { get; set; }
        /// <summary>
        /// Derived from Sex: 1 gives 男, 2 gives 女, and 0 or any other value gives 通用.
        /// </summary>
        public string SexTxt { get {
                if (Sex == 1)
                {
                    return "男";
                }
                else if (Sex == 2)
                {
                    return "女";

                }
                else
                {
                    return "通用";
                }
            }
            // The empty setter lets SexTxt be assigned without effect; the text always follows
            // Sex.
            set { }
        }
        /// <summary>
        /// 专业
        /// <summary>
        public int Profession { get; set; }
        /// <summary>
        /// 启用状态
        /// <summary>
        public int Status { get; set; }
        /// <summary>
        /// 拼音简码
        /// <summary>
        public string PinyinShortcode { get; set; }
        /// <summary>
        /// 五笔简码
        /// <summary>
        public string WubiShortcode { get; set; }
        /// <summary>
        /// 自定义码
        /// <summary>
        public string CustomCode { get; set; }

        public string Department { get; set; }
    }
}
