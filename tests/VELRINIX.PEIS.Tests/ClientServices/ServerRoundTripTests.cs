/*
 * Runs one round trip per area through the client services against the fixture's server: login,
 * the department dictionary, registration search and type statistics, occupational work history,
 * and behavior when no server answers. Each fact builds its own services on the shared helper and
 * logger. xUnit creates a new instance for each fact, so the constructor restores the fixture URL
 * after the last fact redirects it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BasicSettings;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.OccupationalDiseases;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Statistics;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.MedicalHistory;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.Tests.Support;
using Xunit;

namespace VELRINIX.PEIS.Tests.ClientServices
{
    /// <summary>
    /// The client services against the PEIS web API stand-in, one round trip for each area that a screen rests on.
    /// </summary>
    [Collection("AppSettings")]
    public class ServerRoundTripTests : IClassFixture<ServerFixture>
    {
        private readonly IHttpHelper _http = new HttpHelper();
        private readonly ILogUtil _log = new NlogUtil();

        public ServerRoundTripTests(ServerFixture server)
        {
            AppSettings.Set("SystemUrl", server.Url);
        }

        [Fact]
        public async Task Login_AcceptsTheStoredPassword_AndRefusesAWrongOne()
        {
            var users = new SysUserClientServices(_http, _log);

            // Four attempts: the right password, a wrong one, the right one with a trailing space,
            // and no password at all.
            var right = await users.UserLogin(new LoginInMessage { UserCode = "admin", UserPassword = "123456" });
            var wrong = await users.UserLogin(new LoginInMessage { UserCode = "admin", UserPassword = "654321" });
            var spaced = await users.UserLogin(new LoginInMessage { UserCode = "admin", UserPassword = "123456 " });
            var none = await users.UserLogin(new LoginInMessage { UserCode = "admin" });

            Assert.True(right.Success);
            // The returned data, taken as text, must contain 管理员.
            Assert.Contains("管理员", right.Data.ToString());
            // All three other attempts must be refused, so a trailing space is not ignored.
            Assert.False(wrong.Success || spaced.Success || none.Success);
        }

        [Fact]
        public async Task Dictionary_SaveListDelete()
        {
            var departments = new DepartmentCodeClientServices(_http, _log);

            // The same code is saved twice with different names; the read below expects one row
            // carrying the second name.
            await departments.SaveDeptCode(new DepartmentCodeDTO { DeptCode = "T1", DeptName = "测试科" });
            await departments.SaveDeptCode(new DepartmentCodeDTO { DeptCode = "T1", DeptName = "测试科室" });
            var saved = (await departments.GetAllDepartmentCode()).Where(d => d.DeptCode == "T1").ToList();
            // The delete is keyed by the code alone.
            var deleted = await departments.DelDeptCode(new DepartmentCodeDTO { DeptCode = "T1" });

            Assert.Equal("测试科室", Assert.Single(saved).DeptName);
            Assert.True(deleted.Success);
            Assert.DoesNotContain(await departments.GetAllDepartmentCode(), d => d.DeptCode == "T1");
        }

        [Fact]
        public async Task Registration_SearchByPartOfTheName_AndCountByRegisterType()
        {
            var registers = new PatientRegisterClientServices(_http, _log);
            // The code is kept so the search result can be matched; the second person gets a fresh
            // code.
            var peCode = registers.GeneratePECode();
            await registers.SavePatientRegister(Register(peCode, "张三丰", 1));
            await registers.SavePatientRegister(Register(registers.GeneratePECode(), "李四", 2));

            // The partial name 张三 should match only 张三丰, not 李四.
            var found = await registers.GetRegisterInfoSearchsDto(new RegisterInfoDTO { MedicalArchiveDto = new MedicalArchiveDTO { Name = "张三" } });
            // An empty filter counts every registration in the store.
            var byType = await new RegistrationTypeStatisticsClientServices(_http, _log).GetRegistrationTypeStatistics(new RegisterInfoDTO());

            Assert.Equal(peCode, Assert.Single(found).PECode);
            // Ordinal sorting gives a fixed order for comparing the two type names expected for
            // register types 1 and 2.
            Assert.Equal(new[] { "健康体检", "健康证" }, byType.Select(t => t.RegistrationTypeName).OrderBy(n => n, StringComparer.Ordinal));
        }

        [Fact]
        public async Task OccupationalHistory_IsSavedAndListedPerArchive()
        {
            var history = new WorkHistoryClientServices(_http, _log);

            // Keyed by archive code A1, which the list call below filters on.
            await history.SaveWorkHistoryRecord(new WorkHistoryRecordDTO { ArchiveCode = "A1", WorkUnit = "工厂" });

            Assert.Equal("工厂", Assert.Single(await history.GetWorkHistoryRecordByIdArchiveCode("A1")).WorkUnit);
        }

        [Fact]
        public async Task ServerDown_ListsThatSwallowTheErrorAreEmpty_OthersThrow()
        {
            // Loopback port 1, where the calls are expected to find no server.
            AppSettings.Set("SystemUrl", "http://127.0.0.1:1/");

            // The unit list absorbs the failure and returns an empty list, while the department
            // list lets the HttpRequestException through.
            Assert.Empty(await new UnitClientServices(_http, _log).GetAllUnitCodes());
            await Assert.ThrowsAsync<HttpRequestException>(() => new DepartmentCodeClientServices(_http, _log).GetAllDepartmentCode());
        }

        /// <summary>
        /// Builds a minimal registration carrying only a name, PE code, register type and the
        /// current time.
        /// </summary>
        private static RegisterInfoDTO Register(string peCode, string name, int registerType)
        {
            return new RegisterInfoDTO
            {
                MedicalArchiveDto = new MedicalArchiveDTO { Name = name },
                MedicalRegisterDto = new MedicalRegisterDTO { PECode = peCode, RegisterType = registerType, RegisterDate = DateTime.Now }
            };
        }
    }
}
