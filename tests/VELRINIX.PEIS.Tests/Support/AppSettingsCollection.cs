using Xunit;

namespace VELRINIX.PEIS.Tests.Support
{
    /// <summary>
    /// Tests that write the shared appSettings run one after another.
    /// </summary>
    [CollectionDefinition("AppSettings", DisableParallelization = true)]
    public class AppSettingsCollection
    {
    }
}
