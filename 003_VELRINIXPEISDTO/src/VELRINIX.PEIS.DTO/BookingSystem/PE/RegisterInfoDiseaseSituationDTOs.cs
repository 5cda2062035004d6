using System.Collections.Generic;

namespace VELRINIX.PEIS.DTO.BookingSystem.PE
{
    /// <summary>
    /// 团检疾病情况统计结果
    /// </summary>
    public class RegisterInfoDiseaseSituationDTOs
    {
        /// <summary>
        /// 汇总（每个体检人一条）
        /// </summary>
        public List<RegisterInfoDiseaseSituationDTO> SummaryDiseaseSituationDTO { get; set; }
        /// <summary>
        /// 明细（每个体检人每个疾病一条）
        /// </summary>
        public List<RegisterInfoDiseaseSituationDTO> DetailedDiseaseSituationDTO { get; set; }
        /// <summary>
        /// 按疾病分组的饼图数据
        /// </summary>
        public List<PieSeries> PieSeries { get; set; }
    }
}
