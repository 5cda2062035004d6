/*
 * Checks how the client services build request URLs from AppSettings and read the answer back,
 * with a recording HTTP helper in place of the network. Each test sets a canned Answer, calls one
 * service method, then inspects the recorded request: its verb, URL, body and content type. GET
 * routes sit under api/, while posts go under TJ/api/ of SystemUrl when BusinessApi is unset.
 */
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BasicSettings;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.EFrom;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.Tests.Support;
using Xunit;

namespace VELRINIX.PEIS.Tests.ClientInfrastructure
{
    /// <summary>
    /// AppSettings is shared static state, and xUnit runs the tests of one collection one after
    /// another, so no other test in this collection can change the URLs while a test runs.
    /// </summary>
    [Collection("AppSettings")]
    public class InterfaceBaseTests
    {
        private const string Server = "http://localhost:5999/";
        private readonly RecordingHttpHelper _http = new RecordingHttpHelper();

        public InterfaceBaseTests()
        {
            AppSettings.Set("SystemUrl", Server);
            // Cleared each time so the base URL always comes from SystemUrl.
            AppSettings.Set("BusinessApi", null);
        }

        [Fact]
        public void Get_WithParameter_FormsServiceRouteAndEncodedQuery_AndReadsTheAnswer()
        {
            _http.Answer = "[{\"Name\":\"B超室\"}]";
            var service = new RoomClientServices(_http, new NlogUtil());

            // The space and the ampersand must be percent-encoded, or the & would start a second
            // query parameter.
            var rooms = service.GetRoomsByDeptId("D 1&2");

            Assert.Equal(("GET", "http://localhost:5999/api/Room/GetRoomsByDeptId?deptId=D%201%262"), (_http.Requests[0].Verb, _http.Requests[0].Url));
            Assert.Equal("B超室", Assert.Single(rooms).Name);
        }

        [Fact]
        public async Task PostJson_OnTheTJRoute_SendsTheDtoAsJsonBody()
        {
            _http.Answer = "{\"Success\":true,\"Code\":1}";
            var service = new UnitClientServices(_http, new NlogUtil());

            var result = await service.SaveUnit(new UnitCodeDTO { UnitNumber = "10001", UnitName = "单位" });

            var request = Assert.Single(_http.Requests);
            Assert.Equal("http://localhost:5999/TJ/api/Unit/SaveUnit", request.Url);
            Assert.Contains("\"UnitNumber\":\"10001\"", request.Body);
            Assert.Equal("application/json", request.ContentType);
            Assert.True(result.Success);
        }

        [Fact]
        public async Task PostByParam_SendsFormParameters()
        {
            _http.Answer = "true";
            var service = new SysUserClientServices(_http, new NlogUtil());

            var reset = await service.ResetAllUserPassword("u1");

            var request = Assert.Single(_http.Requests);
            // The string argument travels as userId=u1 in a form body, not in the query string.
            Assert.Equal(("http://localhost:5999/TJ/api/SysUser/ResetAllUserPassword", "userId=u1", "application/x-www-form-urlencoded"), (request.Url, request.Body, request.ContentType));
            Assert.True(reset);
        }

        [Fact]
        public async Task BusinessApi_WhenNotSet_FallsBackToSystemUrl()
        {
            _http.Answer = "[]";
            var service = new EFormTemplateClientServices(_http, new NlogUtil());

            await service.GetTemplateList();

            Assert.StartsWith("http://localhost:5999/TJ/api/EFormTemplate/", Assert.Single(_http.Requests).Url);
        }
    }
}
