/*
 * Drives the registration lookups against the test server. Each test saves records or relies on
 * ones the server already holds, calls the service method under test, and asserts on what comes
 * back. The constructor sets the SystemUrl setting before any test body runs. The shared
 * AppSettings collection keeps test classes that change this global from running at the same time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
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

        /// <summary>
        /// xUnit builds a new instance for every test, so the URL is set again before each one.
        /// </summary>
        public CategoryRegistrationRoundTripTests(ServerFixture server)
        {
            AppSettings.Set("SystemUrl", server.Url);
        }

        [Fact]
        public async Task ItemsOfSummaries_AreAnsweredOnePerSummaryInItsOrder()
        {
            // Both summaries share one PE code. The expected names come back in the order of the
            // summaries, 2002 before 2001, not sorted by number.
            var items = await new PEItemCodeClientServices(_http, _log).GetProjectCodes(new List<MedicalSummaryDTO>
            {
                new MedicalSummaryDTO { PECode = "R31", CombinationNumber = "2002" },
                new MedicalSummaryDTO { PECode = "R31", CombinationNumber = "2001" }
            });

            Assert.Equal(new[] { "血常规", "一般检查" }, items.Select(i => i.EntryName));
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

            // Deletes the first and third of three registrations. The middle one must still read
            // back. The deleted ones return a record whose archive is null, not a null record.
            var deleted = await registers.AllDelete(new List<string> { codes[0], codes[2] });

            Assert.True(deleted.Success);
            Assert.Equal("赵六", (await registers.GetRegisterInfoRecordDto(codes[1])).MedicalArchiveDto.Name);
            Assert.Null((await registers.GetRegisterInfoRecordDto(codes[0])).MedicalArchiveDto);
            Assert.Null((await registers.GetRegisterInfoRecordDto(codes[2])).MedicalArchiveDto);
        }
    }
}
