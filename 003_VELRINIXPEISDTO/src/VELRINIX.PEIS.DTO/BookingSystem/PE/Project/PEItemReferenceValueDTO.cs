/*
 * Holds one reference-range row for the examination item ItemNumber, narrowed by Sex and an age
 * band. It has an upper/lower limit pair and a separate max/min pair, plus enable, soft-delete and
 * audit fields.
 */
using VELRINIX.PEIS.DTO.BookingSystem.PE.System;
using System;

namespace VELRINIX.PEIS.DTO.BookingSystem.PE.Project
{
    public class PEItemReferenceValueDTO
    {
        public long Id { set; get; }
        public string ItemNumber { set; get; }
        public int Sex { set; get; }
        /// <summary>
        /// Both age bounds are plain ints that default to 0 when unset, which leaves a band of 0 to
        /// 0.
        /// </summary>
        public int UpperLimitAge { set; get; }
        public int LowerLimitAge { set; get; }
        /// <summary>
        /// The limits are decimal, so a value such as 3.5 keeps its exact decimal digits.
        /// </summary>
        public decimal UpperLimitValue { set; get; }
        public decimal LowerLimitValue { set; get; }
        public decimal MaxValue { set; get; }
        public decimal MinValue { set; get; }
        public int Sort { set; get; }
        public int IsEnable { set; get; }
        public string Tips { set; get; }
        public int IsDelete { set; get; }
        public DateTime CreateTime { set; get; }
        public string CreatorId { set; get; }
        public string CreatorName { set; get; }
        public DateTime UpdateTime { set; get; }
        public string UpdatorId { set; get; }
        public string UpdatorName { set; get; }
    }
}
