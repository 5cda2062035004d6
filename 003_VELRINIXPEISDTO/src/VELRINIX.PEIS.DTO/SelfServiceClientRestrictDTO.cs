/*
 * Groups an age range, a time window and a branch for a client. The nullable fields let either end
 * of each range be left unset, and MinMoney defaults to 50.
 */
using System;

namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// 自助机(失智老人筛查)客户端筛选
    /// </summary>
    public class SelfServiceClientRestrictDTO
    {
        public AgeRestrictDTO AgeRestrict { get; set; }

        public TimeRestrictDTO TimeRestrict { get; set; }

        public string Branch { get; set; }

        /// <summary>
        /// 可视化客户端检查项目起步价
        /// </summary>
        public float MinMoney { get; set; } = 50;

        /// <summary>
        /// The nested types have no contract attributes and are serialized through their public
        /// properties.
        /// </summary>
        public class AgeRestrictDTO
        {
            public int? MinAge { get; set; }

            public int? MaxAge { get; set; }
        }

        /// <summary>
        /// The Mesg string travels alongside the two optional time bounds.
        /// </summary>
        public class TimeRestrictDTO
        {
            public TimeSpan? BeginTime { get; set; }

            public TimeSpan? EndTime { get; set; }

            public string Mesg { get; set; }
        }
    }
}
