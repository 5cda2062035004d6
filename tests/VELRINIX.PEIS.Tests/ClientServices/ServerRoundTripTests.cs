using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BasicSettings;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.EFrom;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.OccupationalDiseases;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Statistics;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.EFrom;
using VELRINIX.PEIS.DTO.BookingSystem.MedicalHistory;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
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

            var right = await users.UserLogin(new LoginInMessage { UserCode = "admin", UserPassword = "123456" });
            var wrong = await users.UserLogin(new LoginInMessage { UserCode = "admin", UserPassword = "654321" });
            var spaced = await users.UserLogin(new LoginInMessage { UserCode = "admin", UserPassword = "123456 " });
            var none = await users.UserLogin(new LoginInMessage { UserCode = "admin" });

            Assert.True(right.Success);
            Assert.Contains("管理员", right.Data.ToString());
            Assert.False(wrong.Success || spaced.Success || none.Success);
        }

        [Fact]
        public void Menus_AreATreeOfClientMenusWhoseLeavesOpenViews()
        {
            var menus = new SysMenuClientServices(_http, _log).GetMenus();

            var tops = menus.Where(m => m.MenuType == "clientmenu" && m.ParentId == "").ToList();
            Assert.NotEmpty(tops);
            Assert.All(tops, top => Assert.Contains(menus, leaf => leaf.ParentId == top.Id && leaf.MenuUrl.EndsWith(".xaml")));
        }

        [Fact]
        public async Task Dictionary_SaveListDelete()
        {
            var departments = new DepartmentCodeClientServices(_http, _log);

            await departments.SaveDeptCode(new DepartmentCodeDTO { DeptCode = "T1", DeptName = "测试科" });
            await departments.SaveDeptCode(new DepartmentCodeDTO { DeptCode = "T1", DeptName = "测试科室" });
            var saved = (await departments.GetAllDepartmentCode()).Where(d => d.DeptCode == "T1").ToList();
            var deleted = await departments.DelDeptCode(new DepartmentCodeDTO { DeptCode = "T1" });

            Assert.Equal("测试科室", Assert.Single(saved).DeptName);
            Assert.True(deleted.Success);
            Assert.DoesNotContain(await departments.GetAllDepartmentCode(), d => d.DeptCode == "T1");
        }

        [Fact]
        public async Task Registration_SaveThenSearchByNameAndReadByCode_AndCountByRegisterType()
        {
            var registers = new PatientRegisterClientServices(_http, _log);
            var peCode = registers.GeneratePECode();
            await registers.SavePatientRegister(Register(peCode, "张三丰", 1));
            await registers.SavePatientRegister(Register(registers.GeneratePECode(), "李四", 2));

            var found = await registers.GetRegisterInfoSearchsDto(new RegisterInfoDTO { MedicalArchiveDto = new MedicalArchiveDTO { Name = "张三" } });
            var record = await registers.GetRegisterInfoRecordDto(peCode);
            var byType = await new RegistrationTypeStatisticsClientServices(_http, _log).GetRegistrationTypeStatistics(new RegisterInfoDTO());

            Assert.StartsWith(DateTime.Now.ToString("yyyyMMdd"), peCode);
            Assert.Equal(peCode, Assert.Single(found).PECode);
            Assert.Equal("张三丰", record.MedicalArchiveDto.Name);
            Assert.Equal(new[] { "1", "2" }, byType.Select(t => t.RegistrationTypeName).OrderBy(n => n));
        }

        [Fact]
        public async Task ResultsAndSummary_AreSavedAndReadPerExamination()
        {
            var details = new MedicalRecordDetailClientServices(_http, _log);
            var summaries = new MedicalSummaryClientServices(_http, _log);

            await details.UpdateMedicalRecordDetail(new List<MedicalRecordDetailDTO>
            {
                new MedicalRecordDetailDTO { PECode = "R1", ProjectNumber = "1001", Result = "170" },
                new MedicalRecordDetailDTO { PECode = "R1", ProjectNumber = "1002", Result = "60" },
                new MedicalRecordDetailDTO { PECode = "R2", ProjectNumber = "1001", Result = "180" }
            });
            await summaries.SaveMedicalSummaryDto(new MedicalSummaryDTO { PECode = "R1", CombinationNumber = "2001", Summary = "未见异常" });

            Assert.Equal(new[] { "170", "60" }, (await details.GetMedicalRecordDetailListByIdPECode("R1")).Select(d => d.Result));
            Assert.Equal("未见异常", Assert.Single(await summaries.GetMedicalSummaryListByIdPECode("R1")).Summary);
        }

        [Fact]
        public async Task EFormTemplates_AndOccupationalHistory_AreSavedAndListed()
        {
            var templates = new EFormTemplateClientServices(_http, _log);
            var history = new WorkHistoryClientServices(_http, _log);

            var saved = await templates.SaveTemplate(new EFormTemplateDTO { Name = "问卷" });
            await history.SaveWorkHistoryRecord(new WorkHistoryRecordDTO { ArchiveCode = "A1", WorkUnit = "工厂" });

            Assert.Contains(await templates.GetTemplateList(), t => t.Name == "问卷" && t.Id == saved.Data.ToString());
            Assert.Equal("工厂", Assert.Single(await history.GetWorkHistoryRecordByIdArchiveCode("A1")).WorkUnit);
        }

        [Fact]
        public async Task UnitsGroupsPlansAndHisContrast_AreSavedAndListed()
        {
            await new UnitGroupClientServices(_http, _log).SaveUnitGroup(new UnitGroupDTO { UnitNumber = "10001", GroupNumber = "G1", GroupName = "男组" });
            var plans = new MedicalPlanClientServices(_http, _log);
            await plans.SaveMedicalPlans(new MedicalPlanTypeDTO { MedicalPlanCode = "P02", MedicalPlanName = "套餐二" });
            var his = new HISContrastClientServices(_http, _log);
            await his.SaveHISContrast(new HISContrastDTO { ProjectNumber = "2001", ChargeItemCode = "H01" });

            Assert.Equal("男组", Assert.Single(await new UnitGroupClientServices(_http, _log).GetAllUnitGroup("10001")).GroupName);
            Assert.Contains(plans.GetMedicalPlanList(), p => p.MedicalPlanCode == "P02");
            Assert.Contains(await his.GetHISContrasts(), c => c.ChargeItemCode == "H01");
        }

        [Fact]
        public async Task ServerDown_ListsThatSwallowTheErrorAreEmpty_OthersThrow()
        {
            AppSettings.Set("SystemUrl", "http://127.0.0.1:1/");

            Assert.Empty(await new UnitClientServices(_http, _log).GetAllUnitCodes());
            await Assert.ThrowsAsync<HttpRequestException>(() => new DepartmentCodeClientServices(_http, _log).GetAllDepartmentCode());
        }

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
