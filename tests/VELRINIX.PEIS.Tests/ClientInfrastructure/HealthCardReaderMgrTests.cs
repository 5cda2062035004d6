/*
 * An area key that matches no region makes CreateCardReader return null rather than a reader or an
 * exception.
 */
using VELRINIX.PEIS.ClientInfrastructure.ReadCard;
using Xunit;

namespace VELRINIX.PEIS.Tests.ClientInfrastructure
{
    public class HealthCardReaderMgrTests
    {
        [Fact]
        public void CreateCardReader_UnknownAreaKey_GivesNoReader()
        {
            Assert.Null(HealthCardReaderMgr.CreateCardReader("unknown", "H01"));
        }
    }
}
