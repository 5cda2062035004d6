using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using PEISServer;

namespace VELRINIX.PEIS.Tests.Support
{
    /// <summary>
    /// Starts the PEIS web API stand-in on a free loopback port, with a data folder of its own.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        private readonly WebApplication _app;
        private readonly string _dataFolder = Path.Combine(Path.GetTempPath(), "peis-tests-" + Guid.NewGuid().ToString("N"));

        public ServerFixture()
        {
            // Port 0 lets the OS pick a free port. The data folder is new for each fixture, so the
            // classes never share a store.
            _app = PeisServer.Build(new[] { "--urls", "http://127.0.0.1:0", "--DataFolder", _dataFolder });
            _app.StartAsync().GetAwaiter().GetResult();
            // Read after start, because the actual port is known only once the server is
            // listening.
            Url = _app.Urls.First();
        }

        public string Url { get; }

        public void Dispose()
        {
            _app.StopAsync().GetAwaiter().GetResult();
            // The folder may never have been created, so check before deleting it with everything
            // inside.
            if (Directory.Exists(_dataFolder))
            {
                Directory.Delete(_dataFolder, true);
            }
        }
    }
}
