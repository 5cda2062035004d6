/*
 * Saves two occupational registrations with hazard factor codes, then three conclusions, and reads
 * back the factor and conclusions of the first examination. Z1 stores its factor as a bare code
 * and Z2 stores it with a trailing comma. The reads are per examination code, so Z2's conclusion
 * must not show up for Z1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HR;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.OccupationalDiseases;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.OccupationalDiseases;
using VELRINIX.PEIS.Tests.Support;
using VELRINIX.PEIS.WebFramework.Enums;
using Xunit;

namespace VELRINIX.PEIS.Tests.ClientServices
{
    /// <summary>
    /// The results, final-review and occupational-history screens' loaders against the PEIS web API stand-in.
    /// </summary>
    [Collection("AppSettings")]
    public class ResultsRoundTripTests : IClassFixture<ServerFixture>
    {
        private readonly IHttpHelper _http = new HttpHelper();
        private readonly ILogUtil _log = new NlogUtil();

        public ResultsRoundTripTests(ServerFixture server)
        {
            // Points the client services at the fixture's server before any fact runs.
            AppSettings.Set("SystemUrl", server.Url);
        }

        [Fact]
        public async Task OccupationalConclusions_AreSavedAndReadPerExamination_WithTheFactorsOfTheRegistration()
        {
            var badrsns = new BadrsnsClientServices(_http, _log);
            var results = new BadrsnsResultClientServices(_http, _log);
            // Each tuple is (PE code, factor string), in the two shapes the registration screens
            // write.
            foreach (var (peCode, factors) in new[] { ("Z1", "1001"), ("Z2", "1001,") })
            {
                // the hazard factors as 职业病登记 (codes) and 团体预约登记 (codes, each ending with a comma) save them on the registration
                var register = Register(peCode, "职业" + peCode, CheckTypeEnum.Normal);
                register.MedicalRegisterDto.RiskFactors = factors;
                await new PatientRegisterClientServices(_http, _log).SavePatientRegister(register);
            }
            // Ids are explicit. Two rows belong to Z1 and one to Z2. CodeType is the enum member's
            // integer as a string, whether built through EnumToInt or a cast.
            await results.Save(new List<BadrsnsResultDTO>
            {
                new BadrsnsResultDTO { Id = 11, TJBH = "Z1", ZYB_BADRSNS_ID = 1, RiskFactorsName = "矽尘", CodeType = BadrsnsResultType.禁忌.EnumToInt().ToString(), Remark = "741" },
                new BadrsnsResultDTO { Id = 12, TJBH = "Z1", ZYB_BADRSNS_ID = 1, RiskFactorsName = "矽尘", CodeType = ((int)BadrsnsResultType.Review).ToString() },
                new BadrsnsResultDTO { Id = 13, TJBH = "Z2", ZYB_BADRSNS_ID = 2, RiskFactorsName = "噪声", CodeType = ((int)BadrsnsResultType.NoAbnormalityWasFound).ToString() }
            });

            // Single fails unless Z1 resolves to exactly one factor.
            var factor = Assert.Single(await badrsns.GetBadrsns("Z1"));
            var conclusions = await results.GetBadrsnsResult("Z1");

            // The name is expected to come back as 矽尘, paired with the code 1001 saved on Z1's
            // registration.
            Assert.Equal(("矽尘", "1001"), (factor.RiskFactorsName, factor.RiskFactorsCode));
            // Only Z1's two rows are expected. Their CodeType strings, sorted ordinally, must
            // equal the integers of the two enum members used for them.
            Assert.Equal(new[] { "12002", "12004" }, conclusions.Select(c => c.CodeType).OrderBy(c => c));
        }

        /// <summary>
        /// Builds a minimal registration; CheckType is stored as the enum's value string through
        /// EnumValueToString.
        /// </summary>
        private static RegisterInfoDTO Register(string peCode, string name, CheckTypeEnum checkType)
        {
            return new RegisterInfoDTO
            {
                MedicalArchiveDto = new MedicalArchiveDTO { Name = name },
                MedicalRegisterDto = new MedicalRegisterDTO { PECode = peCode, CheckType = checkType.EnumValueToString(), RegisterDate = DateTime.Now }
            };
        }
    }
}
