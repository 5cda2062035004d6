/*
 * Plain data holder for a patient record from HIS. Birthdate is a non-nullable DateTime, so it
 * stays DateTime.MinValue unless set. PoliclinicCashBala is a decimal that defaults to zero, and
 * the other properties are strings that stay null until assigned.
 */
using System;

namespace VELRINIX.PEIS.PEClient.Model.HIS
{
    /// <summary>
    /// 病人基本信息
    /// </summary>
    public class SickBasicInfo
    {
        public string SickId { get; set; }
        public string SickName { get; set; }
        public string SpellCode { get; set; }
        public string Sex { get; set; }
        public DateTime Birthdate { get; set; }
        public string IdCardNo { get; set; }
        public string RateType { get; set; }
        public string IcCardId { get; set; }
        public string IcCardStatus { get; set; }
        public string CommunicateAddress { get; set; }
        public string CorrespondenceZipCode { get; set; }
        public string FamilyPhone { get; set; }
        public decimal PoliclinicCashBala { get; set; }
        public string CprNo { get; set; }
        /// <summary>
        /// 证件类型（HIS 编码）
        /// </summary>
        public string CertificatesType { get; set; }
    }
}
