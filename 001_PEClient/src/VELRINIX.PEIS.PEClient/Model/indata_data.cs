/*
 * String fields for the organization, operator, business type, district and office, sent with an
 * electronic health card decode request.
 */
namespace VELRINIX.PEIS.PEClient.Model
{
    /// <summary>
    /// 电子健康卡解码请求的机构与操作员
    /// </summary>
    public class indata_data
    {
        public string orgId { get; set; }
        public string operatorId { get; set; }
        public string operatorName { get; set; }
        public string businessType { get; set; }
        public string districtNo { get; set; }
        public string officeId { get; set; }
        public string officeName { get; set; }
    }
}
