/*
 * Holds one row of the health-certificate statistics: examinee, age, registration date and
 * examination conclusion. SexTxt gives a display label for the numeric Sex code.
 */
using System;

namespace VELRINIX.PEIS.DTO.BookingSystem.PE.Statistics
{
    /// <summary>
    /// 健康证件统计DTO
    /// </summary>
    public class HealthCertificateStatisticsDTO
    {
        /// <summary>
        /// 体检编号
        /// </summary>
        public string PECode { get; set; }
        /// <summary>
        /// 体检人姓名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 性别
        /// </summary>
        public int Sex { get; set; }

        /// <summary>
        /// This mapping has three outcomes: 1 gives 男, 2 gives 女, and 0 or any other value gives
        /// 未知. It differs from RegisterInfoSearchDTO, which shows every non-1 code as 女.
        /// </summary>
        public string SexTxt
        {
            get
            {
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
                    return "未知";
                }
            }
            // The empty setter ignores assignments, so the label always follows Sex.
            set { }
        }

        /// <summary>
        /// 年龄
        /// </summary>
        public int Age { get; set; }
        /// <summary>
        /// 登记日期
        /// </summary>
        public DateTime RegisterDate { get; set; }
        /// <summary>
        /// 体检结论
        /// </summary>
        public string Result { get; set; }
    }
}
