/*
 * Bundles what a registration needs into one object: the person's archive and register records,
 * the planned, selected and recorded item lists, summaries, plan type and the user's department
 * rights. It also carries occupational fields such as work type, risk factors and protective
 * measures. The DataAnnotations [Required] attributes mark the nine fields from StartDateTime to
 * RecheckPECode for model validation. Nothing inside the class enforces them.
 */
using VELRINIX.PEIS.DTO.BookingSystem.PE.System;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace VELRINIX.PEIS.DTO.BookingSystem.PE
{
    public class RegisterInfoDTO
    {
        /// <summary>
        /// [Required] only rejects null, so on a non-nullable DateTime it cannot fail: an omitted
        /// value still holds DateTime.MinValue. Only the string fields below can trip it.
        /// </summary>
        [Required]
        public DateTime StartDateTime { get; set; }
        [Required]
        public DateTime EndDateTime { get; set; }
        [Required]
        public string AllAgeYear { get; set; }
        [Required]
        public string AllAgeMonth { get; set; }
        [Required]
        public string ReportMonth { get; set; }
        [Required]
        public string ReportDay { get; set; }
        [Required]
        public string DamageAgeYear { get; set; }
        [Required]
        public string DamageAgeMonth { get; set; }
        /// <summary>
        /// With default settings, [Required] rejects an empty string, so RecheckPECode must be
        /// non-empty even when IsRecheck is 0.
        /// </summary>
        [Required]
        public string RecheckPECode { get; set; }
        public int IsRecheck { get; set; }
        public string RiskFactorsOtherName { get; set; }
        public string WorkTypeOtherName { get; set; }
        public string RegistrationListFiltering { get; set; }
        public string RegistrationListNotFiltering { get; set; }
        public MedicalArchiveDTO MedicalArchiveDto { get; set; }
        public MedicalRegisterDTO MedicalRegisterDto { get; set; }
        /// <summary>
        /// 计划行项目
        /// </summary>
        public List<PEItemCodeDTO> MedicalPlanProjectCodeDtos { get; set; }
        /// <summary>
        /// 体检记录行项目
        /// </summary>
        public List<MedicalRecordDetailDTO> MedicalRecordDetailDtos { get; set; }
        /// <summary>
        /// 小结项目
        /// </summary>
        public List<MedicalSummaryDTO> MedicalSummaryDtos { get; set; }
        /// <summary>
        /// 选择项目
        /// </summary>
        public List<PEItemCodeDTO> SelectedProjectCodes { get; set; }
        /// <summary>
        /// 计划类型
        /// </summary>
        public MedicalPlanTypeDTO MedicalPlanTypeDto { get; set; }
        /// <summary>
        /// 用户部门权限
        /// </summary>
        public List<UserPowerDeptDTO> UserPowerDeptDtos { get; set; }
        public string Workshop { get; set; }
        public string ProtectiveMeasures { get; set; }
        public string Symptom { get; set; }
        /// <summary>
        /// Unlike the two required dates above, IncomingTime is nullable, so an absent value stays
        /// null.
        /// </summary>
        public DateTime? IncomingTime { get; set; }
        public string WorkTypeName { get; set; }
        public string RiskFactorsName { get; set; }
        public int PEStatus { get; set; }
        public string settlementMark { get; set; }
        public bool Inspected { get; set; }
        public bool IsChecked { get; set; }
        public string DeptCode { get; set; }
        /// <summary>
        /// SelectedItems is a second PEItemCodeDTO list beside SelectedProjectCodes. The class does
        /// nothing to link the two.
        /// </summary>
        public List<PEItemCodeDTO> SelectedItems { get; set; }
    }
}
