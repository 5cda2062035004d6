namespace VELRINIX.PEIS.DTO.BookingSystem.PE.Dict
{
   /// <summary>
   /// One condition of an automatic diagnosis rule, built from brackets, item, operator, reference
   /// and relationship. Result and ResultJudgmentMark only mirror Reference and Operator and cannot
   /// be set on their own.
   /// </summary>
   public class AutomaticDiagnosisStatisticsDTO
    {
        /// <summary>
        /// ID
        /// </summary>
        public decimal ID { get; set; }
        /// <summary>
        /// 自动诊断编号
        /// </summary>
        public string AutomaticNumber { get; set; }
        /// <summary>
        /// 左括号
        /// </summary>
        public string OpeningBracket { get; set; }
        /// <summary>
        /// 项目编号
        /// </summary>
        public string ItemNumber { get; set; }
        /// <summary>
        /// 运算符：＞＜≤≥。。。=
        /// </summary>
        public string Operator { get; set; }
        /// <summary>
        /// 参考值
        /// </summary>
        public string Reference { get; set; }
        /// <summary>
        /// 右括号
        /// </summary>
        public string TrailingBracket { get; set; }
        /// <summary>
        /// 关系：和with或and;或or
        /// </summary>
        public string Relationship { get; set; }
        /// <summary>
        /// 排序号
        /// </summary>
        public int Sort { get; set; }
        /// <summary>
        /// 项目名称（自动诊断选择项目时写入）
        /// </summary>
        public string EntryName { get; set; }
        /// <summary>
        /// 结果：自动诊断保存的参考值
        /// </summary>
        public string Result => Reference;
        /// <summary>
        /// 结果判断符：自动诊断保存的运算符
        /// </summary>
        public string ResultJudgmentMark => Operator;
    }
}
