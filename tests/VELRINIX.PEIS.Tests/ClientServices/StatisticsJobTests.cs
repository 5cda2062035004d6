/*
 * Saves two registrations with charges in two different ways, then checks the workload and
 * per-item statistics for today. 王一 is an ordinary registration whose two charge lines carry its
 * PE code and are saved directly. 王二 is a recheck of another register type whose single line has
 * no PE code and is sent through the HIS order together with the registration. The queries then
 * filter by register type, by no type, and by the recheck flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Statistics;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.Tests.Support;
using VELRINIX.PEIS.WebFramework.Enums;
using Xunit;

namespace VELRINIX.PEIS.Tests.ClientServices
{
    /// <summary>
    /// 工作量统计 as its view model runs it, on two registrations of two register types: one with its charges saved as 个人登记
    /// saves them, the other a 复查 whose charges 团体预约登记 orders (the group's charge lines, without a PE code).
    /// </summary>
    [Collection("AppSettings")]
    public class StatisticsJobTests : IClassFixture<ServerFixture>
    {
        private readonly IHttpHelper _http = new HttpHelper();
        private readonly ILogUtil _log = new NlogUtil();

        public StatisticsJobTests(ServerFixture server)
        {
            // Points the client services at the fixture's server before the fact runs.
            AppSettings.Set("SystemUrl", server.Url);
        }

        [Fact]
        public async Task Workload_CountsAndSumsTheChargesOfTheChosenRegisterType()
        {
            var registers = new PatientRegisterClientServices(_http, _log);
            var charges = new ChargeDetailedClientServices(_http, _log);
            // Each tuple is (name, register type, item codes, group flag); the group flag also
            // sets IsRecheck and chooses how the charges are saved.
            foreach (var (name, type, codes, group) in new[] { ("王一", RegisterTypeEnum.Normal, new[] { "2001", "2002" }, false), ("王二", RegisterTypeEnum.zybDetection, new[] { "2002" }, true) })
            {
                var register = new RegisterInfoDTO
                {
                    IsRecheck = group ? 1 : 0,
                    MedicalArchiveDto = new MedicalArchiveDTO { Name = name, Sex = 1 },
                    MedicalRegisterDto = new MedicalRegisterDTO { PECode = registers.GeneratePECode(), RegisterDate = DateTime.Now, RegisterType = type.EnumToInt(), Registrant = "admin" }
                };
                await registers.SavePatientRegister(register);
                // Item 2001 is charged to department 01 and every other item to 03. Group lines
                // leave PECode null.
                var lines = codes.Select(item => new ChargeDetailedDTO { PECode = group ? null : register.MedicalRegisterDto.PECode, ItemCode = item, DeptCode = item == "2001" ? "01" : "03" }).ToList();
                // The conditional picks one of the two tasks, which is then awaited.
                await (group ? new HisApplyClientServices(_http, _log).Order(new OrderDTO { RegisterInfoRecordDto = register, ChargeDetailedDtos = lines, PEType = 2 }) : charges.SaveChargeDetaileds(lines));
            }
            var workload = new WorkloadStatisticsClientServices(_http, _log);

            // The fifth argument is "0" in the first two queries and "1" in the recheck query,
            // matching the IsRecheck values set above.
            var normal = await workload.GetWorkloadStatistics(DateTime.Now, DateTime.Now, RegisterTypeEnum.Normal.EnumValueToString(), " ", "0", "");
            var items = await workload.GetItemStatisticsDtos(DateTime.Now, DateTime.Now, " ", " ", "0", "");
            var recheck = await workload.GetWorkloadStatistics(DateTime.Now, DateTime.Now, " ", " ", "1", "");

            // Only 王一's two lines are counted.
            Assert.Equal(2, normal.Sum(q => q.Quantity.ToInt()));
            Assert.Equal("50.00", normal.Sum(q => q.TotalPrice.ToDouble(0d)).ToString("0.00"));
            Assert.All(normal, q => Assert.Equal("管理员", q.DrawBillDoctor));
            var blood = items.Single(q => q.ItemName == "血常规");
            // The 血常规 row counts both persons' lines: two at 30.00 make 60.00.
            Assert.Equal(("2", "60.00", "检验科"), (blood.Quantity, blood.TotalPrice, blood.ExecutiveDepartment));
            // The recheck query returns only 王二's single line.
            Assert.Equal(("2002", "30.00"), (Assert.Single(recheck).ItemCode, recheck[0].TotalPrice));
        }
    }
}
