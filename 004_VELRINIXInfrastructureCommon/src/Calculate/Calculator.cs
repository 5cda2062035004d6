/*
 * Evaluates a formula string with the DataTable.Compute expression engine from System.Data.
 * FormulaCalculate trims the text and strips any trailing connectors. NormalizeOperators then
 * rewrites operators outside single quotes into the engine's syntax. The engine's result is
 * returned as is, except that DBNull becomes null.
 */
using System;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;

namespace VELRINIX.Infrastructure.Common.Calculate
{
    /// <summary>
    /// 公式计算
    /// </summary>
    public static class Calculator
    {
        /// <summary>
        /// 末尾多余的连接符（拼接条件时最后一项后面的 and / or）
        /// </summary>
        private static readonly Regex TrailingRelation = new Regex(@"\s*(\band\b|\bor\b|&&|\|\|)\s*$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// 计算表达式的值，如 "( 120 > 100 ) and '阳性' like '%阳%'" 得到 true，"(1 + 2) * 3" 得到 9
        /// 支持 + - * / %、比较（= &lt;&gt; != == &gt; &gt;= &lt; &lt;=）、and / or / not（也可写 &amp;&amp; / ||）、like（% 或 * 通配）、in；
        /// 末尾多余的 and / or 会被忽略；表达式为空时返回 false
        /// </summary>
        public static object FormulaCalculate(string formula)
        {
            // Null, empty or blank input returns false, not null.
            if (string.IsNullOrWhiteSpace(formula))
            {
                return false;
            }
            string expression = formula.Trim();
            string previous;
            // A single pass removes only the last connector, so this loops until a pass changes
            // nothing, e.g. "a > 1 and or" becomes "a > 1 and" and then "a > 1".
            do
            {
                previous = expression;
                expression = TrailingRelation.Replace(expression, string.Empty);
            }
            while (expression != previous);

            expression = NormalizeOperators(expression);
            using (var table = new DataTable())
            {
                // Errors that Compute raises for a malformed expression are not caught here and
                // reach the caller.
                object result = table.Compute(expression, string.Empty);
                return result is DBNull ? null : result;
            }
        }

        /// <summary>
        /// 把 C# 风格的运算符（&amp;&amp; || != ==）及 ＞ ＜ ≤ ≥ ＝ 换成表达式引擎的写法，单引号内的文字不动
        /// </summary>
        private static string NormalizeOperators(string expression)
        {
            var builder = new StringBuilder(expression.Length + 8);
            // The flag flips on every single quote, so a doubled quote inside a literal, as in
            // 'it''s', flips twice and the scan stays inside the literal.
            bool inQuote = false;
            for (int i = 0; i < expression.Length; i++)
            {
                char c = expression[i];
                // At the last character next is '\0', so a lone trailing '&', '|', '!' or '='
                // matches no pair and is copied unchanged.
                char next = i + 1 < expression.Length ? expression[i + 1] : '\0';
                if (c == '\'')
                {
                    inQuote = !inQuote;
                }
                else if (!inQuote && c == '&' && next == '&')
                {
                    // The spaces keep the keyword apart from its operands, e.g. "a&&b" becomes "a
                    // AND b".
                    builder.Append(" AND ");
                    // Skips the second character of the pair, which has been consumed together
                    // with the first.
                    i++;
                    continue;
                }
                else if (!inQuote && c == '|' && next == '|')
                {
                    builder.Append(" OR ");
                    i++;
                    continue;
                }
                else if (!inQuote && c == '!' && next == '=')
                {
                    builder.Append("<>");
                    i++;
                    continue;
                }
                else if (!inQuote && c == '=' && next == '=')
                {
                    builder.Append('=');
                    i++;
                    continue;
                }
                else if (!inQuote && "＞＜≤≥＝".IndexOf(c) >= 0)
                {
                    // The character's position in the full-width string selects the same position
                    // in the array, e.g. '≤' is at index 2 and maps to "<=".
                    builder.Append(new[] { ">", "<", "<=", ">=", "=" }["＞＜≤≥＝".IndexOf(c)]);
                    continue;
                }
                builder.Append(c);
            }
            return builder.ToString();
        }
    }
}
