/*
 * Bundles the data that one HIS order request carries: the registration record, HIS contrast
 * entries, charge details, department codes, medical summaries both as a list and as a single
 * item, kept project codes, the acting user's name and code, and the exam type flag.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;

namespace VELRINIX.PEIS.DTO.BookingSystem
{
    /// <summary>
    /// HIS 申请单（开单、撤销、恢复）
    /// </summary>
    public class OrderDTO
    {
        public RegisterInfoDTO RegisterInfoRecordDto { get; set; }
        public List<HISContrastDTO> HISContrastList { get; set; }
        public List<ChargeDetailedDTO> ChargeDetailedDtos { get; set; }
        /// <summary>
        /// This property is independent of ChargeDetailedDtos; setting one does not fill the other.
        /// </summary>
        public IEnumerable<ChargeDetailedDTO> chargeDetailedList { get; set; }
        public List<DepartmentCodeDTO> DepartmentCodeList { get; set; }
        public List<MedicalSummaryDTO> medicalSummaryList { get; set; }
        public MedicalSummaryDTO medicalSummary { get; set; }
        public ObservableCollection<PEItemCodeDTO> ProjectCodeKeepList { get; set; }
        public string UserName { get; set; }
        public string UserCode { get; set; }
        /// <summary>
        /// 体检类型：1 个人，2 团体
        /// </summary>
        public int PEType { get; set; }
    }
}
