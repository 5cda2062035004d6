/*
 * Checks store rules through the client services. An edited record saved again stays one record,
 * while records without a key accumulate. The next PE code follows the highest code still present
 * for the day. A delete with an empty key leaves data untouched. The status recomputation counts
 * settlement mark 2 like a finished group, and each print call raises the print count.
 * Registration builds the minimal registration these facts save.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.EFrom;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HR;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.EFrom;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.Tests.Support;
using Xunit;

namespace VELRINIX.PEIS.Tests.ClientServices
{
    /// <summary>
    /// The rules of the web API stand-in's store that the screens rest on, through the client services:
    /// record identity, the next PE code, the writes that move a registration, and a delete that selects nothing.
    /// </summary>
    [Collection("AppSettings")]
    public class StoreRulesTests : IClassFixture<ServerFixture>
    {
        private readonly IHttpHelper _http = new HttpHelper();
        private readonly ILogUtil _log = new NlogUtil();

        public StoreRulesTests(ServerFixture server)
        {
            // Points the client services at the fixture's server before any fact runs.
            AppSettings.Set("SystemUrl", server.Url);
        }

        private static RegisterInfoDTO Registration(string peCode, string name, params string[] combinations)
        {
            // The ID number is a fixed prefix plus the PE code's last two characters, so it varies
            // between persons. Each group number gives one unsettled summary and one detail that
            // uses the group number as its item number.
            return new RegisterInfoDTO
            {
                MedicalArchiveDto = new MedicalArchiveDTO { Name = name, IdCardNo = "3502031985060100" + peCode[^2..] },
                MedicalRegisterDto = new MedicalRegisterDTO { PECode = peCode },
                MedicalSummaryDtos = combinations.Select(c => new MedicalSummaryDTO { PECode = peCode, CombinationNumber = c, SettlementMark = "0" }).ToList(),
                MedicalRecordDetailDtos = combinations.Select(c => new MedicalRecordDetailDTO { PECode = peCode, ProjectNumber = c }).ToList()
            };
        }

        [Fact]
        public async Task Identity_AnEditedRecordStaysOne_AndNewRecordsWithoutKeyAreAdded()
        {
            var his = new HISContrastClientServices(_http, _log);
            var results = new ProjectResultsClientServices(_http, _log);
            // The contrast is saved, read back, edited and saved again; the assertion expects one
            // row holding the edit.
            await his.SaveHISContrast(new HISContrastDTO { ProjectNumber = "2101", ChargeItemCode = "H01" });
            var contrast = await his.GetHISContrast("2101");
            contrast.ExecDeptCode = "03";
            await his.SaveHISContrast(contrast);
            // Project results have no key set, so both saves are expected to be kept, in save
            // order.
            await results.SaveProjectResult(new ProjectResultsDTO { ProjectNumber = "2101", Result = "正常" });
            await results.SaveProjectResult(new ProjectResultsDTO { ProjectNumber = "2101", Result = "偏高" });

            Assert.Equal("03", Assert.Single(await his.GetHISContrasts(), c => c.ProjectNumber == "2101").ExecDeptCode);
            Assert.Equal(new[] { "正常", "偏高" }, (await results.GetProjectResults("2101")).Select(r => r.Result));
        }

        [Fact]
        public async Task PECode_FollowsTheHighestOfTheDay_AfterADeletion()
        {
            var registers = new PatientRegisterClientServices(_http, _log);
            var charges = new ChargeDetailedClientServices(_http, _log);
            var first = registers.GeneratePECode();
            await registers.SavePatientRegister(Registration(first, "王一"));
            var second = registers.GeneratePECode();
            await registers.SavePatientRegister(Registration(second, "王二", "2001"));
            // A charge line tied to the second code, to show that deleting the registration takes
            // its charges with it.
            await charges.SaveChargeDetaileds(new List<ChargeDetailedDTO> { new ChargeDetailedDTO { PECode = second, ItemCode = "2001" } });

            // the day's last code deleted: the next person gets it again, without the deleted person's charges
            await registers.DeleteByPECode(second);
            // With the second code deleted, the first is the highest left for the day, so the code
            // after it, the same as second, is handed out again.
            var next = registers.GeneratePECode();
            await registers.SavePatientRegister(Registration(next, "王三"));
            // Deleting first leaves next as the highest remaining code.
            await registers.DeleteByPECode(first);

            Assert.Equal(second, next);
            Assert.Empty(await charges.GetChargeDetaileds(next));
            // The code generated after next must compare ordinally greater than next.
            Assert.True(string.CompareOrdinal(registers.GeneratePECode(), next) > 0);
        }

        [Fact]
        public async Task ADeleteThatSelectsNothing_RemovesNothing()
        {
            var employees = new EmployeeClientServices(_http, _log);
            var templates = new EFormTemplateClientServices(_http, _log);
            await templates.SaveTemplate(new EFormTemplateDTO { Name = "问卷" });

            // 员工维护's 删除 with the job number cleared; 模板's 删除 with the blank record that 新增 leaves
            await employees.DelEmployeeDto("");
            // A blank DTO must not select the template saved above, which stays the only one.
            await templates.DelTemplate(new EFormTemplateDTO());

            Assert.Contains(await employees.GetEmployee(), e => e.EmployeeJobNumber == "1");
            Assert.Single(await templates.GetTemplateList());
        }

        [Fact]
        public async Task StatusCountsAbandonedItemsAsDone_AndPrintingCountsUp()
        {
            var registers = new PatientRegisterClientServices(_http, _log);
            var summaries = new MedicalSummaryClientServices(_http, _log);
            var peCode = registers.GeneratePECode();
            await registers.SavePatientRegister(Registration(peCode, "陈一", "2001", "2002"));
            // Group 2001 is settled with mark 1 and group 2002 with mark 2.
            await summaries.SaveMedicalSummaryDto(new MedicalSummaryDTO { PECode = peCode, CombinationNumber = "2001", SettlementMark = "1" });
            await summaries.SaveMedicalSummaryDto(new MedicalSummaryDTO { PECode = peCode, CombinationNumber = "2002", SettlementMark = "2" });

            // Status 2 after this call shows mark 2 counted as done.
            await registers.PEStatusChange(peCode);
            // Two calls are expected to give a print count of 2 and print mark "1".
            await registers.UpdatePrintingNumber(peCode);
            await registers.UpdatePrintingNumber(peCode);

            var register = await registers.GetMedicalRegisterByIdPECode(peCode);
            Assert.Equal((2, 2, "1"), (register.PEStatus, register.PrintingNumber, register.PrintMark));
            // Mark 2 does not appear among the unfinished summaries either.
            Assert.Empty(await summaries.GetNotFinishedMedicalSummaryDto(peCode));
        }
    }
}
