/*
 * Holds one crowd level, with audit fields, and compares levels numerically. Both operators parse
 * Level as an int and return false whenever either side is null or not numeric, so equal or
 * unreadable levels are neither greater nor less.
 */
using System;

namespace VELRINIX.PEIS.DTO
{
    public class CrowdLevelDTO
    {
		/// <summary>
		/// Id
		/// </summary>				
		public string Id
		{ get; set; }

		/// <summary>
		/// 人群类型名
		/// </summary>				
		public string CrowdTypeId
		{ get; set; }

		/// <summary>
		/// 级别
		/// </summary>				
		public string Level
		{ get; set; }

		/// <summary>
		/// 颜色值
		/// </summary>				
		public string Color
		{ get; set; }

        public string LevelCN
        { get; set; }

        /// <summary>
        /// 等待时间限制
        /// </summary>				
        public int WaitTimeLimit
		{ get; set; }

		/// <summary>
		/// 是否删除
		/// </summary>				
		public int IsDel
		{ get; set; }

		/// <summary>
		/// 创建人Id
		/// </summary>				
		public string CreateBy
		{ get; set; }

		/// <summary>
		/// 创建时间
		/// </summary>				
		public DateTime CreateDate
		{ get; set; }

		/// <summary>
		/// 最后修改人Id
		/// </summary>				
		public string ModifiedBy
		{ get; set; }

		/// <summary>
		/// 最后修改时间
		/// </summary>				
		public DateTime ModifiedDate
		{ get; set; }

		/// <summary>
		/// 备注
		/// </summary>				
		public string Remark
		{ get; set; } 


        /// <summary>
        /// C# requires &gt; and &lt; to be declared as a pair. No == is overloaded, so equality
        /// stays by reference.
        /// </summary>
        public static bool operator > (CrowdLevelDTO dTO1,CrowdLevelDTO dTO2)
        {
            // A null operand gives dTO1?.Level as null, and TryParse fails on it, so the result is
            // false rather than an exception.
            if (!int.TryParse(dTO1?.Level, out int level1))
            {
                return false;
            }
            if (!int.TryParse(dTO2?.Level, out int level2))
            {
                return false;
            }

            // For example, Levels "3" and "1" return true here; "2" against "2", or "A" against
            // "1", return false.
            if (level1 > level2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This mirrors &gt; with the sides reversed; "1" &lt; "3" is true, while "1" &lt; "X" and
        /// "X" &lt; "1" are both false.
        /// </summary>
        public static bool operator <(CrowdLevelDTO dTO1, CrowdLevelDTO dTO2)
        {
            if (!int.TryParse(dTO1?.Level, out int level1))
            {
                return false;
            }
            if (!int.TryParse(dTO2?.Level, out int level2))
            {
                return false;
            }

            if (level1 < level2)
            {
                return true;
            }
            return false;
        }
    }
}
