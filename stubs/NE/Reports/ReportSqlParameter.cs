// Stand-in for NE.Reports' report parameter: a named value for the report's queries.
namespace NE.Reports
{
    public class ReportSqlParameter
    {
        /// <summary>
        /// The parameter's name in the report template (e.g. "tjbh", the examination number).
        /// </summary>
        public string Name { get; set; }

        public object Value { get; set; }

        /// <summary>
        /// True: the value replaces the parameter's text in the template's query; false: it is bound as a value.
        /// </summary>
        public bool ReplaceString { get; set; }
    }
}
