using VELRINIX.PEIS.ClientInfrastructure.ReadCard;
using Xunit;

namespace VELRINIX.PEIS.Tests.ClientInfrastructure
{
    public class HealthCardReaderMgrTests
    {
        [Theory]
        [InlineData("厦门ykt", "XMYKTCardReadWriter")]
        [InlineData("厦门174", "XMYKTCardReadWriter_174")]
        [InlineData("漳州ykt", "FJYKTCardReadWriter")]
        [InlineData("漳浦ykt", "YKTZPCardReadWriter")]
        [InlineData("漳平ykt", "YKTZPSCardReadWriter")]
        public void CreateCardReader_ChoosesTheReaderOfTheAreaKey(string areaKey, string readerName)
        {
            var reader = HealthCardReaderMgr.CreateCardReader(areaKey, "H01");

            Assert.Equal(readerName, reader.GetType().Name);
        }

        [Fact]
        public void CreateCardReader_UnknownAreaKey_GivesNoReader()
        {
            Assert.Null(HealthCardReaderMgr.CreateCardReader("unknown", "H01"));
        }
    }
}
