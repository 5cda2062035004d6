using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.Tests.Support;
using Xunit;

namespace VELRINIX.PEIS.Tests.ClientServices
{
    /// <summary>
    /// The lookups of the registration screens (category registration, abandoned registration, centralized
    /// management) against the PEIS web API stand-in: each finds the records of the code it is given, though
    /// the code is stored under a field of another name.
    /// </summary>
    [Collection("AppSettings")]
    public class CategoryRegistrationRoundTripTests : IClassFixture<ServerFixture>
    {
        private readonly IHttpHelper _http = new HttpHelper();
        private readonly ILogUtil _log = new NlogUtil();

        public CategoryRegistrationRoundTripTests(ServerFixture server)
        {
            AppSettings.Set("SystemUrl", server.Url);
        }

        [Fact]
        public async Task GroupItems_AreReadPerGroup_AndPlanItemsPerPlan()
        {
            var groupDetails = new UnitGroupDetailsClientServices(_http, _log);
            await groupDetails.SaveUnitGroupDetails(new List<UnitGroupDetailsDTO>
            {
                new UnitGroupDetailsDTO { FollowUpNumber = "G1", UnitNumber = "30001", PEItems = "2001" },
                new UnitGroupDetailsDTO { FollowUpNumber = "G1", UnitNumber = "30001", PEItems = "2002" },
                new UnitGroupDetailsDTO { FollowUpNumber = "G2", UnitNumber = "30001", PEItems = "2003" }
            });
            var plans = new MedicalPlanClientServices(_http, _log);
            await plans.SaveMedicalPlanDetails(new List<MedicalPlanDetailsDTO>
            {
                new MedicalPlanDetailsDTO { Code = "P31", ItemCode = "2001" },
                new MedicalPlanDetailsDTO { Code = "P32", ItemCode = "2002" },
                new MedicalPlanDetailsDTO { Code = "P32", ItemCode = "2003" }
            });

            Assert.Equal(new[] { "2001", "2002" }, (await groupDetails.GetAllUnitGroupDetails("G1")).Select(d => d.PEItems).OrderBy(i => i));
            Assert.Equal("2003", Assert.Single(await groupDetails.GetAllUnitGroupDetails("G2")).PEItems);
            Assert.Equal(new[] { "2002", "2003" }, plans.GetProductByMedicalPlanCode("P32").Select(d => d.ItemCode).OrderBy(i => i));
            Assert.Equal("2001", Assert.Single(plans.GetProductByMedicalPlanCode("P31")).ItemCode);
        }

        [Fact]
        public async Task UnitBatch_AndHisExecutingDepartment_AreFoundByTheirCodes()
        {
            var unitRecords = new UnitRecordClientServices(_http, _log);
            await unitRecords.SaveUnitRecordCode(new UnitRecordDTO { UnitRecordNo = "B301", UnitNumber = "30001" });
            await unitRecords.SaveUnitRecordCode(new UnitRecordDTO { UnitRecordNo = "B302", UnitNumber = "30002" });
            var contrasts = new HISContrastClientServices(_http, _log);
            await contrasts.SaveHISContrast(new HISContrastDTO { ProjectNumber = "2001", ChargeItemCode = "H31", ExecDeptCode = "D31" });
            await contrasts.SaveHISContrast(new HISContrastDTO { ProjectNumber = "2002", ChargeItemCode = "H32", ExecDeptCode = "D32" });
            var his = new HISBasicDicClientServices(_http, _log);

            Assert.Equal("B302", (await unitRecords.GetUnitRecordCode("30002")).UnitRecordNo);
            Assert.Equal("B301", (await unitRecords.GetUnitRecordCode("30001")).UnitRecordNo);
            Assert.Equal("D32", await his.GetDeptInfo("H32"));
            Assert.Equal("D31", await his.GetDeptInfo("H31"));
        }

        [Fact]
        public async Task ItemsOfSummaries_AreAnsweredOnePerSummaryInItsOrder()
        {
            var items = await new PEItemCodeClientServices(_http, _log).GetProjectCodes(new List<MedicalSummaryDTO>
            {
                new MedicalSummaryDTO { PECode = "R31", CombinationNumber = "2002" },
                new MedicalSummaryDTO { PECode = "R31", CombinationNumber = "2001" }
            });

            Assert.Equal(new[] { "血常规", "一般检查" }, items.Select(i => i.EntryName));
        }

        [Fact]
        public async Task PaidRegistration_IsFoundByTheDaySearchOfTheScreens()
        {
            var registers = new PatientRegisterClientServices(_http, _log);
            var peCode = registers.GeneratePECode();
            await registers.SavePatientRegister(new RegisterInfoDTO
            {
                MedicalArchiveDto = new MedicalArchiveDTO { Name = "王五" },
                MedicalRegisterDto = new MedicalRegisterDTO { PECode = peCode, RegisterDate = DateTime.Now, AmountReceivable = 300, ActualAmount = 300 }
            });

            // the search that the registration screens send: today's dates, an empty archive and register
            var found = await registers.GetRegisterInfoSearchsDto(new RegisterInfoDTO
            {
                MedicalArchiveDto = new MedicalArchiveDTO(),
                MedicalRegisterDto = new MedicalRegisterDTO(),
                StartDateTime = DateTime.Today,
                EndDateTime = DateTime.Today.AddDays(1)
            });

            Assert.Contains(found, r => r.PECode == peCode);
        }

        [Fact]
        public async Task RegistrationsOfTheGivenCodes_AreDeleted_OthersStay()
        {
            var registers = new PatientRegisterClientServices(_http, _log);
            var codes = new List<string>();
            for (var i = 0; i < 3; i++)
            {
                codes.Add(registers.GeneratePECode());
                await registers.SavePatientRegister(new RegisterInfoDTO
                {
                    MedicalArchiveDto = new MedicalArchiveDTO { Name = "赵六" },
                    MedicalRegisterDto = new MedicalRegisterDTO { PECode = codes[i], RegisterDate = DateTime.Now }
                });
            }

            var deleted = await registers.AllDelete(new List<string> { codes[0], codes[2] });

            Assert.True(deleted.Success);
            Assert.Equal("赵六", (await registers.GetRegisterInfoRecordDto(codes[1])).MedicalArchiveDto.Name);
            Assert.Null((await registers.GetRegisterInfoRecordDto(codes[0])).MedicalArchiveDto);
            Assert.Null((await registers.GetRegisterInfoRecordDto(codes[2])).MedicalArchiveDto);
        }

        [Fact]
        public async Task UnitGroups_AreEnabledAndOfNoBatch_UnlessTheySayOtherwise()
        {
            var groups = new UnitGroupClientServices(_http, _log);
            await groups.SaveUnitGroup(new UnitGroupDTO { UnitNumber = "30003", GroupNumber = "G31", GroupName = "男组" });
            await groups.SaveUnitGroup(new UnitGroupDTO { UnitNumber = "30003", GroupNumber = "G32", GroupName = "女组", Status = "0", BatchNumber = "B303" });

            var saved = (await groups.GetAllUnitGroup("30003")).OrderBy(g => g.GroupNumber).ToList();

            Assert.Equal(new[] { "1", "0" }, saved.Select(g => g.Status));
            Assert.Equal(new[] { "n/a", "B303" }, saved.Select(g => g.BatchNumber));
        }
    }
}
