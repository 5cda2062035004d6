/*
 * Replays a personal registration end to end. The test loads plans, combinations, items and
 * combination-item relations, then builds a RegisterInfoDTO by choosing a plan and one extra
 * combination. It saves the registration and reads it back through the management and result-entry
 * queries. Choose does the shared work of adding summary and detail rows for each chosen
 * combination, so the saved details hold every combination plus the items it groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.MedicalArchive;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PatientRegister;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using VELRINIX.PEIS.Tests.Support;
using VELRINIX.PEIS.WebFramework.Enums;
using Xunit;

namespace VELRINIX.PEIS.Tests.ClientServices
{
    /// <summary>
    /// 个人登记 as its view model runs it: load the package and item lists, tick a package and an extra item,
    /// save, then read the registration back as 集中管理 and 结果录入 do.
    /// </summary>
    [Collection("AppSettings")]
    public class RegistrationJobTests : IClassFixture<ServerFixture>
    {
        private readonly IHttpHelper _http = new HttpHelper();
        private readonly ILogUtil _log = new NlogUtil();

        public RegistrationJobTests(ServerFixture server)
        {
            AppSettings.Set("SystemUrl", server.Url);
        }

        [Fact]
        public async Task RegistrationWithPackageAndExtraItem_IsFoundWithItsItemsByManagementAndResultEntry()
        {
            var plans = new MedicalPlanClientServices(_http, _log);
            var registers = new PatientRegisterClientServices(_http, _log);
            var summaries = new MedicalSummaryClientServices(_http, _log);
            var details = new MedicalRecordDetailClientServices(_http, _log);
            var archives = new MedicalArchiveClientServices(_http, _log);
            await plans.SaveMedicalPlans(new MedicalPlanTypeDTO { MedicalPlanCode = "P41", MedicalPlanName = "一般套餐", Sign = "0" });
            // Plan P41 holds only combination 2001, so the extra 2002 is what tells plan items
            // apart from added ones.
            await plans.SaveMedicalPlanDetails(new List<MedicalPlanDetailsDTO> { new MedicalPlanDetailsDTO { Code = "P41", ItemCode = "2001" } });

            // 新增: a new code and the lists; 选择套餐 and 选择项目 as ChoiceMedicalPlan / ChoiceProjectCode build them
            var peCode = registers.GeneratePECode();
            // Takes the plan from the server's list rather than from the locally built DTO, so the
            // plan attached to the registration is the one the server returns.
            var plan = plans.GetMedicalPlanList().Single(p => p.MedicalPlanCode == "P41");
            var combinations = plans.GetAllCombinationListDto();
            var items = plans.GetAllProjectCodeDtoList();
            var relations = new PEItemGroupRelaClientServices(_http, _log).GetAllCombinationDetails();
            var register = new RegisterInfoDTO
            {
                IsRecheck = 1,
                RecheckPECode = "202601010001",
                MedicalArchiveDto = new MedicalArchiveDTO { Name = "陈小红", CertificatesType = "01", CertificatesNo = "350203198506010021", Sex = 2, ContactNumber = "13800000000" },
                MedicalRegisterDto = new MedicalRegisterDTO { PECode = peCode, RegisterDate = DateTime.Now, PEDate = DateTime.Now, UnitNumber = "99999", RegisterType = RegisterTypeEnum.进入医检.EnumToInt() },
                MedicalPlanTypeDto = plan,
                MedicalSummaryDtos = new List<MedicalSummaryDTO>(),
                MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>(),
                SelectedProjectCodes = new List<PEItemCodeDTO>()
            };
            // Each plan item is mapped to its combination through ItemCode. Single throws if the
            // combination list has no combination with that number, or more than one.
            foreach (var planItem in plans.GetProductByMedicalPlanCode(plan.MedicalPlanCode))
            {
                Choose(register, combinations.Single(c => c.ItemNumber == planItem.ItemCode), items, relations);
            }
            var extra = combinations.Single(c => c.ItemNumber == "2002");
            // The extra combination goes into SelectedProjectCodes as well as through Choose. The
            // plan's combination goes only through Choose.
            register.SelectedProjectCodes.Add(extra);
            Choose(register, extra, items, relations);

            // 保存 (SaveChargeDetailedDtos)
            Assert.Empty(await summaries.GetMedicalSummaryListByIdPECode(peCode));
            // Before saving, the new code must have no summaries, details or charge rows, so
            // whatever is read later comes from this save alone.
            Assert.Empty(await details.GetMedicalRecordDetailListByIdPECode(peCode));
            Assert.Empty(await new ChargeDetailedClientServices(_http, _log).GetChargeDetaileds(peCode));
            register.MedicalRegisterDto.CheckType = CheckTypeEnum.FirstExamination.EnumValueToString();
            // The identity number must be unknown before saving. An unknown number gives an
            // archive object with a null name rather than null.
            Assert.Null((await archives.GetMedicalArchiveByIdCardNo("350203198506010021")).Name);
            Assert.True((await registers.SavePatientRegister(register)).Success);
            var saved = await registers.GetMedicalRegisterByIdPECode(peCode);
            // The saved register carries an archive code that links it to the archive written from
            // MedicalArchiveDto.
            Assert.Equal("陈小红", (await archives.GetMedicalArchiveByIdArchiveCode(saved.ArchiveCode)).Name);
            var extend = await new MedicalRegisterExtendClientServices(_http, _log).GetMedicalRegisterExtend(peCode);
            // IsRecheck 1 and RecheckPECode on the DTO are expected to appear in the register
            // extension as the strings IsReexamination and OriginalPECode.
            Assert.Equal(("1", "202601010001"), (extend.IsReexamination, extend.OriginalPECode));

            // 集中管理: the day's list, then a double-click on the person (DetailedAsync)
            var day = new RegisterInfoDTO { MedicalArchiveDto = new MedicalArchiveDTO(), MedicalRegisterDto = new MedicalRegisterDTO(), StartDateTime = DateTime.Today, EndDateTime = DateTime.Today.AddDays(1).AddSeconds(-1) };
            // The day runs from midnight to one second before the next midnight. The search DTO
            // carries empty archive and register objects.
            Assert.Contains(await registers.GetRegisterInfoSearchsDto(day), r => r.PECode == peCode && r.Name == "陈小红");
            var savedDetails = await details.GetMedicalRecordDetailListByIdPECode(peCode);
            var savedSummaries = await summaries.GetMedicalSummaryListByIdPECode(peCode);
            // Five detail rows are expected: combinations 2001 and 2002 and the items 1001, 1002
            // and 1003 that their relations group, as Choose built them.
            Assert.Equal(new[] { "1001", "1002", "1003", "2001", "2002" }, savedDetails.Select(d => d.ProjectNumber).OrderBy(n => n));
            Assert.Equal(new[] { "一般检查", "血常规" }, (await new PEItemCodeClientServices(_http, _log).GetProjectCodes(savedSummaries)).Select(i => i.EntryName).OrderBy(n => n));
            Assert.Equal("P41", (await registers.GetRegisterInfoRecordDto(peCode)).MedicalPlanTypeDto.MedicalPlanCode);

            // 结果录入: today's list of those to examine, then the items of the first combination (GteItem)
            var resultDay = new RegisterInfoDTO { StartDateTime = DateTime.Today, EndDateTime = DateTime.Today.AddDays(1).AddSeconds(-1) };
            Assert.Contains(await registers.GetNotInspectedRegisterInfoSearchsDto(resultDay), r => r.PECode == peCode);
            var first = savedSummaries.Single(s => s.CombinationNumber == "2001");
            // A combination's own row has ProjectNumber equal to its CombinationCode, so excluding
            // that row leaves only the items grouped under 2001.
            Assert.Equal(new[] { "1001", "1002" }, savedDetails.Where(d => d.CombinationCode == first.CombinationNumber && d.ProjectNumber != first.CombinationNumber).Select(d => d.ProjectNumber).OrderBy(n => n));
        }

        /// <summary>
        /// What ChoiceMedicalPlan and ChoiceProjectCode add for one chosen combination: its summary, its own
        /// detail row and the rows of the items it groups.
        /// </summary>
        private static void Choose(RegisterInfoDTO register, PEItemCodeDTO combination, List<PEItemCodeDTO> items, List<PEItemGroupRelaDTO> relations)
        {
            var peCode = register.MedicalRegisterDto.PECode;
            // One summary per combination, keyed by the PE code and combination number, with
            // SettlementMark "0" and the NoFinalDiagnosis picture status.
            register.MedicalSummaryDtos.Add(new MedicalSummaryDTO { PECode = peCode, SettlementMark = "0", PictureStatus = PictureStatusEnum.NoFinalDiagnosis.EnumValueToString(), CombinationNumber = combination.ItemNumber, DepartmentCode = combination.DepartmentCode });
            // The combination's own detail row names itself as CombinationCode and has
            // IsCombination "1".
            register.MedicalRecordDetailDtos.Add(new MedicalRecordDetailDTO { PECode = peCode, ProjectNumber = combination.ItemNumber, CombinationCode = combination.ItemNumber, EntryName = combination.EntryName, DepartmentCode = combination.DepartmentCode, IsCombination = "1" });
            // relations holds the rows of every combination, so it is filtered here. Single throws
            // if a related item number is absent from items or appears more than once.
            foreach (var relation in relations.Where(r => r.CombinationNumber == combination.ItemNumber))
            {
                var item = items.Single(i => i.ItemNumber == relation.ProjectNumber);
                // Grouped item rows copy IsCombination from the item's own Combination value
                // rather than fixing it.
                register.MedicalRecordDetailDtos.Add(new MedicalRecordDetailDTO { PECode = peCode, ProjectNumber = item.ItemNumber, CombinationCode = combination.ItemNumber, EntryName = item.EntryName, ProjectUnit = item.ProjectUnit, IsCombination = item.Combination, DisplayOrder = item.DisplayOrder, DepartmentCode = item.DepartmentCode });
            }
        }
    }
}
