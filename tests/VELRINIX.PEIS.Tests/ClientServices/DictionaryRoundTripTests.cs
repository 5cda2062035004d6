/*
 * Exercises the dictionary and staff client services against the test server by saving records,
 * reading them back by a code and deleting them by their owner. Each test checks two things: that
 * the chosen key selects its own rows, and that rows under other keys are untouched. Some of those
 * other rows were never saved by the test, such as the details of combination 2001 or plan 01, so
 * they must already be on the server.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HR;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Picture;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.System;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using VELRINIX.PEIS.DTO.BookingSystem.PE.System;
using VELRINIX.PEIS.DTO.BookingSystem.Picture;
using VELRINIX.PEIS.PEClient.Model.HIS;
using VELRINIX.PEIS.Tests.Support;
using Xunit;

namespace VELRINIX.PEIS.Tests.ClientServices
{
    /// <summary>
    /// The client services of the dictionary and staff screens against the PEIS web API stand-in:
    /// each read selects the records by the field its parameter stands for, each delete removes what its save wrote.
    /// </summary>
    [Collection("AppSettings")]
    public class DictionaryRoundTripTests : IClassFixture<ServerFixture>
    {
        private readonly IHttpHelper _http = new HttpHelper();
        private readonly ILogUtil _log = new NlogUtil();

        public DictionaryRoundTripTests(ServerFixture server)
        {
            AppSettings.Set("SystemUrl", server.Url);
        }

        [Fact]
        public async Task UnitBatches_AreListedPerUnit_AndTheOpenBatchIsTheUncompletedOne()
        {
            var batches = new UnitRecordClientServices(_http, _log);
            // Unit 20001 gets one batch with CompletionNotes 1 and one with 0, and unit 20002 gets
            // a single batch with 0, so the per-unit list and the open-batch lookup can be told
            // apart.
            await batches.SaveUnitRecordCode(new UnitRecordDTO { UnitRecordNo = "20001001", UnitNumber = "20001", CompletionNotes = 1, TimesOfPhysicalExamination = 1 });
            await batches.SaveUnitRecordCode(new UnitRecordDTO { UnitRecordNo = "20001002", UnitNumber = "20001", CompletionNotes = 0, TimesOfPhysicalExamination = 2 });
            await batches.SaveUnitRecordCode(new UnitRecordDTO { UnitRecordNo = "20002001", UnitNumber = "20002", CompletionNotes = 0, TimesOfPhysicalExamination = 1 });

            var listed = await batches.GetUnitRecordCodes("20001");
            // GetUnitRecordCode is expected to return the uncompleted batch, here 20001002.
            // Setting its CompletionNotes to 1 and saving closes it, after which the same lookup
            // yields an object with a null number rather than null.
            var open = await batches.GetUnitRecordCode("20001");
            open.CompletionNotes = 1;
            await batches.SaveUnitRecordCode(open);

            // The list is sorted before comparing because its order is not part of what is tested.
            Assert.Equal(new[] { "20001001", "20001002" }, listed.Select(b => b.UnitRecordNo).OrderBy(n => n));
            Assert.Equal("20001002", open.UnitRecordNo);
            Assert.Null((await batches.GetUnitRecordCode("20001")).UnitRecordNo);
            Assert.Equal("20002001", (await batches.GetUnitRecordCode("20002")).UnitRecordNo);
        }

        [Fact]
        public async Task UnitGroupDetails_AreListedPerGroup_AndTwoGroupsMayHoldOneItem()
        {
            var details = new UnitGroupDetailsClientServices(_http, _log);

            // Item 2001 appears in both groups 20001001 and 20001002, so saving must not treat the
            // item number as a unique key.
            await details.SaveUnitGroupDetails(new List<UnitGroupDetailsDTO>
            {
                new UnitGroupDetailsDTO { FollowUpNumber = "20001001", UnitNumber = "20001", PEItems = "2001" },
                new UnitGroupDetailsDTO { FollowUpNumber = "20001001", UnitNumber = "20001", PEItems = "2002" },
                new UnitGroupDetailsDTO { FollowUpNumber = "20001002", UnitNumber = "20001", PEItems = "2001" }
            });

            Assert.Equal(new[] { "2001", "2002" }, (await details.GetAllUnitGroupDetails("20001001")).Select(d => d.PEItems).OrderBy(i => i));
            Assert.Equal("2001", Assert.Single(await details.GetAllUnitGroupDetails("20001002")).PEItems);
            // An empty group number is expected to match nothing rather than every row.
            Assert.Empty(await details.GetAllUnitGroupDetails(""));
        }

        [Fact]
        public async Task CombinationDetails_AreReadAndDeletedPerCombination_AndTheCombinationStays()
        {
            var items = new MedicalPlanClientServices(_http, _log);
            var relations = new PEItemGroupRelaClientServices(_http, _log);
            // The code is saved with Combination set to "1", and it is later expected in the
            // result of GetAllCombinationListDto.
            var combination = new PEItemCodeDTO { ItemNumber = "2901", EntryName = "测试组合", DepartmentCode = "01", Combination = "1", Sign = "0" };
            await items.SaveProjectCodeDto(combination);
            await relations.SaveCombinationDetails(new List<PEItemGroupRelaDTO>
            {
                new PEItemGroupRelaDTO { CombinationNumber = "2901", ProjectNumber = "1001" },
                new PEItemGroupRelaDTO { CombinationNumber = "2901", ProjectNumber = "1002" }
            });

            // GetCombinationDetails is synchronous. Its result is captured before the delete so
            // the rows can be compared before and after.
            var read = relations.GetCombinationDetails("2901");
            // DelCombinationDetails takes the whole combination DTO, yet only its relation rows
            // are expected to go. The details of 2001, which this test never saved, must remain,
            // and the combination itself still appears in the combination list.
            await relations.DelCombinationDetails(combination);

            Assert.Equal(new[] { "1001", "1002" }, read.Select(r => r.ProjectNumber).OrderBy(n => n));
            Assert.Empty(relations.GetCombinationDetails("2901"));
            Assert.Equal(new[] { "1001", "1002" }, relations.GetCombinationDetails("2001").Select(r => r.ProjectNumber).OrderBy(n => n));
            Assert.Contains(items.GetAllCombinationListDto(), c => c.ItemNumber == "2901");
            // Department 03 is expected to return exactly items 1003 and 2002, so the new
            // combination in department 01 must not show up there.
            Assert.Equal(new[] { "1003", "2002" }, (await items.GetProjectCodeDtoList("03")).Select(i => i.ItemNumber).OrderBy(n => n));
        }

        [Fact]
        public async Task PlanDetails_AreReadAndDeletedPerPlan_AndThePlanStays()
        {
            var plans = new MedicalPlanClientServices(_http, _log);
            var plan = new MedicalPlanTypeDTO { MedicalPlanCode = "P09", MedicalPlanName = "测试套餐", DisplayOrder = 2 };
            await plans.SaveMedicalPlans(plan);
            await plans.SaveMedicalPlanDetails(new List<MedicalPlanDetailsDTO>
            {
                new MedicalPlanDetailsDTO { Code = "P09", ItemCode = "2001", DepartmentCode = "01", DisplayOrder = 2 },
                new MedicalPlanDetailsDTO { Code = "P09", ItemCode = "2002", DepartmentCode = "03", DisplayOrder = 1 }
            });

            // As with combinations, the plan details are read synchronously before
            // DelMedicalPlanDetails is given the plan. Only P09's details should go, plan 01 keeps
            // its two rows, and P09 stays in the plan list.
            var read = plans.GetProductByMedicalPlanCode("P09");
            await plans.DelMedicalPlanDetails(plan);

            Assert.Equal(new[] { "2001", "2002" }, read.Select(d => d.ItemCode).OrderBy(c => c));
            Assert.Empty(plans.GetProductByMedicalPlanCode("P09"));
            Assert.Equal(2, plans.GetProductByMedicalPlanCode("01").Count);
            Assert.Contains(plans.GetMedicalPlanList(), p => p.MedicalPlanCode == "P09");
        }

        [Fact]
        public async Task HisAndLisContrasts_AreReadByTheItem_HisCombinationsByName_AndTheExecutingDeptByChargeItem()
        {
            var his = new HISContrastClientServices(_http, _log);
            var lis = new LISContrastClientServices(_http, _log);
            // One HIS mapping (item 2002 to charge item H01, executing department 03) and one LIS
            // mapping (item 1003 to HGB) drive all the lookups below.
            await his.SaveHISContrast(new HISContrastDTO { ProjectNumber = "2002", ChargeItemCode = "H01", ExecDeptCode = "03" });
            await lis.SaveLisContrast(new LisContrastDTO { PEItemCode = "1003", LisItemCode = "HGB" });

            var hisDictionary = new HISBasicDicClientServices(_http, _log);
            // GetHisCombinationList returns JSON text, which is deserialized here into ClinicInfo.
            // The search text is expected to match exactly one HIS combination, the one with
            // charge item H01.
            var combinations = JsonConvert.DeserializeObject<List<ClinicInfo>>(await hisDictionary.GetHisCombinationList("血"));

            Assert.Equal("H01", (await his.GetHISContrast("2002")).ChargeItemCode);
            // A code with no mapping yields an empty object rather than null, so the test checks
            // its key field for null.
            Assert.Null((await his.GetHISContrast("2001")).ProjectNumber);
            Assert.Equal("HGB", (await lis.GetLisContrast("1003")).LisItemCode);
            Assert.Null((await lis.GetLisContrast("1001")).PEItemCode);
            Assert.Equal("H01", Assert.Single(combinations).ItemCode);
            Assert.Equal("03", await hisDictionary.GetDeptInfo("H01"));
            Assert.Contains(await his.GetHISContrasts(), c => c.ChargeItemCode == "H01");
        }

        [Fact]
        public async Task Advices_NewOnesGetANumber_AreListedPerDepartment_AndSavedAgainInPlace()
        {
            var advices = new MedicalAdvicesClientServices(_http, _log);
            // The advices are saved without a Number, and the server is expected to assign one.
            // Saving the same DTO again with its number updates the row in place instead of adding
            // another.
            await advices.SaveMedicalAdvices(new MedicalAdviceDTO { Name = "高血压", DepartmentCode = "02" });
            await advices.SaveMedicalAdvices(new MedicalAdviceDTO { Name = "心律不齐", DepartmentCode = "02" });
            await advices.SaveMedicalAdvices(new MedicalAdviceDTO { Name = "贫血", DepartmentCode = "03" });

            var internal1 = await advices.GetMedicalAdvicesByDeptCode("02");
            var first = internal1.Single(a => a.Name == "高血压");
            first.Name = "高血压病";
            await advices.SaveMedicalAdvices(first);
            await advices.DelMedicalAdvices(internal1.Single(a => a.Name == "心律不齐"));

            // Counting distinct positive numbers checks that both department 02 advices got a
            // number of their own.
            Assert.Equal(2, internal1.Select(a => a.Number).Where(n => n > 0).Distinct().Count());
            Assert.Equal("高血压病", Assert.Single(await advices.GetMedicalAdvicesByDeptCode("02")).Name);
            Assert.Equal("贫血", Assert.Single(await advices.GetMedicalAdvicesByDeptCode("03")).Name);
        }

        [Fact]
        public async Task AutomaticDiagnosis_RetrievalsArePerDepartment_AndTheirConditionsPerRetrieval()
        {
            var retrievals = new AutomaticDiagnosisRetrievalClientServices(_http, _log);
            var conditions = new AutomaticDiagnosisStatisticsClientServices(_http, _log);
            await retrievals.SaveAutomaticDiagnosisRetrieval(new AutomaticDiagnosisRetrievalDTO { Name = "超重", Department = "01", Status = 1, MaxAge = 100 });
            await retrievals.SaveAutomaticDiagnosisRetrieval(new AutomaticDiagnosisRetrievalDTO { Name = "贫血", Department = "03", Status = 1, MaxAge = 100 });

            // The retrieval is saved without AutoNumbering. The one read back carries the
            // generated value, which keys the conditions saved next.
            var overweight = Assert.Single(await retrievals.GetAutomaticDiagnosisRetrievalList("01"));
            await conditions.SaveAutomaticDiagnosisStatistics(new List<AutomaticDiagnosisStatisticsDTO>
            {
                new AutomaticDiagnosisStatisticsDTO { AutomaticNumber = overweight.AutoNumbering, ItemNumber = "1002", Operator = ">", Reference = "80" },
                new AutomaticDiagnosisStatisticsDTO { AutomaticNumber = overweight.AutoNumbering, ItemNumber = "1001", Operator = "<", Reference = "160", Relationship = "and" }
            });

            Assert.Equal("超重", overweight.Name);
            Assert.False(string.IsNullOrEmpty(overweight.AutoNumbering));
            Assert.Equal(new[] { "1001", "1002" }, (await conditions.GetAutomaticDiagnosisStatisticsByAutoNumbering(overweight.AutoNumbering)).Select(c => c.ItemNumber).OrderBy(n => n));
            // The department 03 retrieval has no conditions, so reading by its number must give an
            // empty list, not the conditions of the other retrieval.
            Assert.Empty(await conditions.GetAutomaticDiagnosisStatisticsByAutoNumbering(Assert.Single(await retrievals.GetAutomaticDiagnosisRetrievalList("03")).AutoNumbering));
        }

        [Fact]
        public async Task Employee_DeletingRemovesTheEmployeeTheirDepartmentsAndTheirSignature()
        {
            var employees = new EmployeeClientServices(_http, _log);
            var departments = new UserPowerDeptClientServices(_http, _log);
            var signatures = new EmployeeAutographClientServices(_http, _log);
            await employees.SaveEmployeeDto(new HREmployeeDTO { EmployeeJobNumber = "E09", EmployeeName = "王医生" });
            await departments.SaveUserPowerDept(new List<UserPowerDeptDTO>
            {
                new UserPowerDeptDTO { EmployeeJobNumber = "E09", DeptCode = "01" },
                new UserPowerDeptDTO { EmployeeJobNumber = "E09", DeptCode = "02" }
            });
            await signatures.SaveEmployeeAutographDto(new EmployeeAutographDTO { EmployeeJobNumber = "E09", Picture = new byte[] { 1, 2, 3 } });
            var savedDepartments = await departments.GetUserPowerDept("E09");
            var savedSignature = await signatures.GetEmployeeAutographDto("E09");

            // The employee, the departments and the signature are deleted through three separate
            // calls, each by job number, and the assertions check that each call removed its own
            // records.
            await employees.DelEmployeeDto("E09");
            await departments.DelUserPowerDept("E09");
            await signatures.DelEmployeeAutographDto("E09");

            Assert.Equal(2, savedDepartments.Count);
            Assert.Equal(new byte[] { 1, 2, 3 }, savedSignature.Picture);
            Assert.DoesNotContain(await employees.GetEmployee(), e => e.EmployeeJobNumber == "E09");
            Assert.Empty(await departments.GetUserPowerDept("E09"));
            // The null-conditional covers both a null result and an object with no picture after
            // the delete.
            Assert.Null((await signatures.GetEmployeeAutographDto("E09"))?.Picture);
        }
    }
}
