/*
 * Data holder for one EMR document import: hospital, patient and visit identifiers, the document
 * body as DocFormat/DocContent plus XmlFormat/XmlContent, the inputting user and a Token. All
 * sixteen properties are strings, VisitTime included, so no date parsing or validation happens
 * here.
 */
namespace VELRINIX.PEIS.ClientInfrastructure.Model.Models
{
    /// <summary>
    /// 导入EMR模板数据
    /// </summary>
    public class ImportEMRModel
    {
        public string HospitalID { get; set; }
        public string PatientID { get; set; }
        public string VisitNo { get; set; }
        public string VisitType { get; set; }
        public string EMRType { get; set; }
        public string EMRName { get; set; }
        public string ExtProperty { get; set; }
        public string DocFormat { get; set; }
        public string DocContent { get; set; }
        public string XmlFormat { get; set; }
        public string XmlContent { get; set; }
        public string DataSource { get; set; }
        public string InputUserID { get; set; }
        public string InputUserName { get; set; }
        public string Token { get; set; }
        public string VisitTime { get; set; }
    }
}
