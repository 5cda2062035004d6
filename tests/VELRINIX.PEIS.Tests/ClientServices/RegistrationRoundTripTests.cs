using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.PEClient.Model.HIS;
using VELRINIX.PEIS.Tests.Support;
using Xunit;

namespace VELRINIX.PEIS.Tests.ClientServices
{
    /// <summary>
    /// The loaders of the registration screens (个人登记, 职业病登记, 多开登记) against the PEIS web API stand-in:
    /// each asks by its own parameter name and gets the records whose field of another name holds that value.
    /// </summary>
    [Collection("AppSettings")]
    public class RegistrationRoundTripTests : IClassFixture<ServerFixture>
    {
        private readonly IHttpHelper _http = new HttpHelper();
        private readonly ILogUtil _log = new NlogUtil();

        public RegistrationRoundTripTests(ServerFixture server)
        {
            AppSettings.Set("SystemUrl", server.Url);
        }

        [Fact]
        public async Task UnitBatchAndGroupItems_AreReadPerUnitAndPerGroup()
        {
            var records = new UnitRecordClientServices(_http, _log);
            var details = new UnitGroupDetailsClientServices(_http, _log);
            await records.SaveUnitRecordCode(new UnitRecordDTO { UnitRecordNo = "B1", UnitNumber = "10001" });
            await records.SaveUnitRecordCode(new UnitRecordDTO { UnitRecordNo = "B2", UnitNumber = "10002" });
            await details.SaveUnitGroupDetails(new List<UnitGroupDetailsDTO>
            {
                new UnitGroupDetailsDTO { UnitNumber = "10001", FollowUpNumber = "G1", PEItems = "2001" },
                new UnitGroupDetailsDTO { UnitNumber = "10001", FollowUpNumber = "G2", PEItems = "2001" },
                new UnitGroupDetailsDTO { UnitNumber = "10001", FollowUpNumber = "G2", PEItems = "2002" }
            });

            Assert.Equal("B2", (await records.GetUnitRecordCode("10002")).UnitRecordNo);
            Assert.Null((await records.GetUnitRecordCode("10003")).UnitRecordNo);
            Assert.Equal(new[] { "2001" }, (await details.GetAllUnitGroupDetails("G1")).Select(d => d.PEItems));
            Assert.Equal(new[] { "2001", "2002" }, (await details.GetAllUnitGroupDetails("G2")).Select(d => d.PEItems).OrderBy(i => i));
            Assert.Empty(await details.GetAllUnitGroupDetails(""));
        }

        [Fact]
        public async Task PlanItemsAndHisDepartment_AreReadByPlanCodeAndChargeItemCode()
        {
            var plans = new MedicalPlanClientServices(_http, _log);
            var his = new HISContrastClientServices(_http, _log);
            await plans.SaveMedicalPlanDetails(new List<MedicalPlanDetailsDTO> { new MedicalPlanDetailsDTO { Code = "P02", ItemCode = "3001" } });
            await his.SaveHISContrast(new HISContrastDTO { ProjectNumber = "2001", ChargeItemCode = "H01", ExecDeptCode = "171" });
            await his.SaveHISContrast(new HISContrastDTO { ProjectNumber = "2002", ChargeItemCode = "H02", ExecDeptCode = "172" });
            var hisDictionary = new HISBasicDicClientServices(_http, _log);

            Assert.Equal("3001", Assert.Single(plans.GetProductByMedicalPlanCode("P02")).ItemCode);
            Assert.DoesNotContain(plans.GetProductByMedicalPlanCode("P01"), d => d.ItemCode == "3001");
            Assert.Empty(plans.GetProductByMedicalPlanCode(null));
            Assert.Equal("172", await hisDictionary.GetDeptInfo("H02"));
        }

        [Fact]
        public async Task HisPatient_IsFoundByTheHealthCardNumber_AndAnUnknownCardFindsNone()
        {
            var hisDictionary = new HISBasicDicClientServices(_http, _log);

            var patient = JsonConvert.DeserializeObject<SickBasicInfo>((await hisDictionary.GetSickBasicInfoByIcCardNo("350200123456")).ToString());

            Assert.Equal(("陈小红", "350203198506010021"), (patient.SickName, patient.IdCardNo));
            Assert.Null(JsonConvert.DeserializeObject<SickBasicInfo>((await hisDictionary.GetSickBasicInfoByIcCardNo("350200000000")).ToString()));
        }
    }
}
