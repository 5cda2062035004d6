/*
 * Takes one person from registration through results entry and the final review, using the same
 * register, summary and detail client services throughout. Register saves a person with two groups
 * and three details. EnterResults fills in one group's results and summary, then asks the server
 * to recompute the status. The two facts chain these helpers and then read everything back. The
 * constructor writes the shared AppSettings key SystemUrl, which is why the class sits in the
 * AppSettings collection, whose classes xUnit runs one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.Calculate;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HR;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.MedicalArchive;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PatientRegister;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.System;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.Tests.Support;
using Xunit;

namespace VELRINIX.PEIS.Tests.ClientServices
{
    /// <summary>
    /// 结果录入 and 总检诊台 from a person registered as the registration screen saves them, through the client
    /// services in the order DiagnosticTableViewModel and GeneralInspectionViewModel call them.
    /// </summary>
    [Collection("AppSettings")]
    public class ResultsEntryAndFinalReviewTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// One helper and one logger per test instance, passed to every client service built here,
        /// including those created inline in the facts.
        /// </summary>
        private readonly IHttpHelper _http = new HttpHelper();
        private readonly ILogUtil _log = new NlogUtil();
        private readonly PatientRegisterClientServices _registers;
        private readonly MedicalSummaryClientServices _summaries;
        private readonly MedicalRecordDetailClientServices _details;

        public ResultsEntryAndFinalReviewTests(ServerFixture server)
        {
            // Points the client services at the fixture's server before any of them is used.
            AppSettings.Set("SystemUrl", server.Url);
            _registers = new PatientRegisterClientServices(_http, _log);
            _summaries = new MedicalSummaryClientServices(_http, _log);
            _details = new MedicalRecordDetailClientServices(_http, _log);
        }

        /// <summary>
        /// Registers a person with the groups 一般检查 (2001: 身高 1001, 体重 1002) and 血常规 (2002: 血红蛋白 1003).
        /// </summary>
        private async Task<string> Register(string name)
        {
            // The same code is stamped on the register, every summary and every detail, so all
            // rows belong to one examination.
            var peCode = _registers.GeneratePECode();
            // Each tuple is (group, item, name, department): both 2001 items sit in department 01,
            // hemoglobin in 03.
            var items = new[] { ("2001", "1001", "身高", "01"), ("2001", "1002", "体重", "01"), ("2002", "1003", "血红蛋白", "03") };
            // DistinctBy on the group number turns the three detail tuples into two summaries,
            // 2001 and 2002, both unsettled with mark 0, while each tuple still becomes its own
            // detail row.
            await _registers.SavePatientRegister(new RegisterInfoDTO
            {
                MedicalArchiveDto = new MedicalArchiveDTO { Name = name, Sex = 1 },
                MedicalRegisterDto = new MedicalRegisterDTO { PECode = peCode, RegisterDate = DateTime.Now },
                MedicalSummaryDtos = items.Select(i => new MedicalSummaryDTO { PECode = peCode, CombinationNumber = i.Item1, DepartmentCode = i.Item4, SettlementMark = "0" })
                    .DistinctBy(s => s.CombinationNumber).ToList(),
                MedicalRecordDetailDtos = items.Select(i => new MedicalRecordDetailDTO { PECode = peCode, CombinationCode = i.Item1, ProjectNumber = i.Item2, EntryName = i.Item3, DepartmentCode = i.Item4 }).ToList()
            });
            return peCode;
        }

        /// <summary>
        /// 自动小结 of one group: its details' results and its summary are saved, then the status follows the summaries.
        /// </summary>
        private async Task EnterResults(string peCode, string combination, string summary, params (string Item, string Result)[] results)
        {
            // Single throws unless the registration produced exactly one summary for this group.
            var group = (await _summaries.GetMedicalSummaryListByIdPECode(peCode)).Single(s => s.CombinationNumber == combination);
            var details = (await _details.GetMedicalRecordDetailListByIdPECode(peCode)).Where(d => d.CombinationCode == combination).ToList();
            // Each detail must match exactly one result argument; an item given no result or given
            // twice makes Single throw.
            details.ForEach(d => d.Result = results.Single(r => r.Item == d.ProjectNumber).Result);
            // The conditions are fetched at this point in the sequence and the returned list is
            // discarded.
            await new AutomaticDiagnosisStatisticsClientServices(_http, _log).GetAutomaticDiagnosisStatistics();
            // The details are written before the summary is settled.
            await _details.UpdateMedicalRecordDetail(details);
            group.Summary = summary;
            // Mark 1 is the value the facts later treat as a summarised group; 0 is the unsettled
            // value Register began with.
            group.SettlementMark = "1";
            group.SummaryDoctor = "1";
            await _summaries.SaveMedicalSummaryDto(group);
            // Runs last so the recomputation sees this group's new mark. In the first fact the
            // status is 1 after one of two groups is settled and 2 after both.
            await _registers.PEStatusChange(peCode);
        }

        [Fact]
        public async Task ResultsEntry_TwoGroupsSummarised_ReadBackAndThePersonAwaitsTheFinalReview()
        {
            var peCode = await Register("林结果");
            // Doctor 1's permitted departments are what the not-inspected search below is limited
            // by.
            var doctor = await new EmployeeClientServices(_http, _log).GetEmployeeDto("1");
            var depts = await new UserPowerDeptClientServices(_http, _log).GetUserPowerDept(doctor.EmployeeJobNumber);
            // The end of the range is tomorrow's midnight minus one second, so the search covers
            // the whole of today, 00:00:00 to 23:59:59.
            var todays = await _registers.GetNotInspectedRegisterInfoSearchsDto(new RegisterInfoDTO { UserPowerDeptDtos = depts, StartDateTime = DateTime.Today, EndDateTime = DateTime.Today.AddDays(1).AddSeconds(-1) });
            Assert.Contains(todays, r => r.PECode == peCode);
            Assert.Equal("林结果", (await _registers.GetRegisterInfoRecordDto(peCode)).MedicalArchiveDto.Name);
            var conditions = new AutomaticDiagnosisStatisticsClientServices(_http, _log);
            // The condition is written through Operator and Reference, but the final assertion
            // reads it back through ResultJudgmentMark and Result.
            await conditions.SaveAutomaticDiagnosisStatistics(new List<AutomaticDiagnosisStatisticsDTO>
                { new() { AutomaticNumber = "9001", ItemNumber = "1003", EntryName = "血红蛋白", Operator = ">", Reference = "130", Sort = 1 } });

            await EnterResults(peCode, "2001", "身高：170cm ；体重：65kg ；", ("1001", "170"), ("1002", "65"));
            // Captured between the two groups to prove the status only reaches 2 once both are
            // settled.
            var midway = (await _registers.GetMedicalRegisterByIdPECode(peCode)).PEStatus;
            await EnterResults(peCode, "2002", "未见异常", ("1003", "135"));

            // Sorting by item number gives a fixed order for the sequence comparison, whatever
            // order the server returns.
            Assert.Equal(new[] { ("1001", "170"), ("1002", "65"), ("1003", "135") },
                (await _details.GetMedicalRecordDetailListByIdPECode(peCode)).Select(d => (d.ProjectNumber, d.Result)).OrderBy(d => d.ProjectNumber));
            // Only summaries with mark 1 are compared, so any unsettled summary is left out.
            Assert.Equal(new[] { ("2001", "身高：170cm ；体重：65kg ；"), ("2002", "未见异常") },
                (await _summaries.GetMedicalSummaryListByIdPECode(peCode)).Where(s => s.SettlementMark == "1").Select(s => (s.CombinationNumber, s.Summary)).OrderBy(s => s.CombinationNumber));
            Assert.Equal((1, 2), (midway, (await _registers.GetMedicalRegisterByIdPECode(peCode)).PEStatus));
            var hemoglobin = (await _details.GetMedicalRecordDetailListByIdPECode(peCode)).Single(d => d.ProjectNumber == "1003");
            // If the condition comes back as ">" and "130", the formula is "135 > 130", which the
            // calculator evaluates to true.
            Assert.Contains(await conditions.GetAutomaticDiagnosisStatistics(), q => q.EntryName == hemoglobin.EntryName
                && Calculator.FormulaCalculate(hemoglobin.Result + " " + q.ResultJudgmentMark + " " + q.Result) is true);
        }

        [Fact]
        public async Task FinalReview_SavedAndCompleted_ReadBackAndLeavesTheAwaitingList()
        {
            var peCode = await Register("林总检");
            // Both groups are settled, so the status computed after the second call is expected to
            // be 2.
            await EnterResults(peCode, "2001", "未见异常", ("1001", "170"), ("1002", "65"));
            await EnterResults(peCode, "2002", "未见异常", ("1003", "135"));
            // An empty archive filter plus this PE code and today's range narrow the search to
            // this one person.
            var search = new RegisterInfoDTO
            {
                MedicalArchiveDto = new MedicalArchiveDTO(),
                MedicalRegisterDto = new MedicalRegisterDTO { PECode = peCode },
                StartDateTime = DateTime.Today,
                EndDateTime = DateTime.Today.AddDays(1).AddSeconds(-1)
            };
            // Assert.Single also fails if the search returns anyone else.
            Assert.Equal(2, Assert.Single(await _registers.GetRegisterInfoSearchsDto(search)).PEStatus);

            var register = await _registers.GetMedicalRegisterByIdPECode(peCode);
            var archive = await new MedicalArchiveClientServices(_http, _log).GetMedicalArchiveByIdArchiveCode(register.ArchiveCode);
            var extendServices = new MedicalRegisterExtendClientServices(_http, _log);
            var extend = await extendServices.GetMedicalRegisterExtend(peCode);
            register.Overview = "未见明显异常";
            // The final assertion expects exactly this text, so Proposal must start out empty or
            // null; concatenating onto null yields just the appended text.
            register.Proposal += "[超重]\n控制饮食\n\n";
            // The extension record is saved back unchanged.
            await extendServices.UpdateMedicalRegisterExtend(extend);
            // The first update stores the overview and proposal while the status is still 2.
            var saved = await _registers.UpdatePatientRegister(register);
            // Completion follows only once no group remains with mark 0.
            Assert.DoesNotContain(await _summaries.GetMedicalSummaryListByIdPECode(peCode), s => s.SettlementMark == "0");
            register.PEStatus = 3;
            register.IsGeneralInspection = "9";
            register.ChiefExaminer = "1";
            // A second update writes status 3 together with the general-inspection flag 9 and
            // chief examiner 1.
            await _registers.UpdatePatientRegister(register);

            // The same search as before, now expected to report status 3.
            var found = Assert.Single(await _registers.GetRegisterInfoSearchsDto(search));
            var readBack = await _registers.GetMedicalRegisterByIdPECode(peCode);
            Assert.Equal("林总检", archive.Name);
            Assert.True(saved.Success);
            Assert.Equal((3, "未见明显异常", "[超重]\n控制饮食\n\n", "9", "1"),
                (found.PEStatus, readBack.Overview, readBack.Proposal, readBack.IsGeneralInspection, readBack.ChiefExaminer));
        }
    }
}
