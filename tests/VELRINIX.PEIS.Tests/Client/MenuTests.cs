using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text.Json.Nodes;
using Xunit;

namespace VELRINIX.PEIS.Tests.Client
{
    public class MenuTests
    {
        /// <summary>
        /// Each leaf of the stand-in's menu tree opens a view compiled into the client (MainWindow.GenerateTabPage
        /// navigates a Frame to the leaf's MenuUrl), and the screens that the client opens by menu name are there.
        /// </summary>
        [Fact]
        public void EveryMenuLeafOpensAViewOfTheClientAssembly()
        {
            var menus = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")))["SysMenuDTO"].AsArray();
            var leaves = menus.Where(m => (string)m["ParentId"] != "").ToList();
            var views = ClientResources();

            // WPF stores each compiled XAML page in the g.resources as lowercased BAML, so a
            // MenuUrl of "Views/Foo.xaml" must appear as "views/foo.baml".
            Assert.All(leaves, leaf => Assert.Contains(((string)leaf["MenuUrl"]).ToLowerInvariant().Replace(".xaml", ".baml"), views));
            Assert.All(new[] { "总检诊台", "体检登记", "职业病登记" }, name => Assert.Contains(leaves, leaf => (string)leaf["MenuName"] == name));
        }

        private static string[] ClientResources()
        {
            var bin = new DirectoryInfo(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory));
            // The folder above the test output is taken as the build configuration
            // (bin/Debug/net10.0 gives Debug), so the client is loaded from the same
            // configuration.
            var configuration = bin.Parent.Name;
            var root = bin;
            // The search climbs to the first folder holding PEIS.sln. If there is none, Parent
            // becomes null and the loop throws.
            while (!File.Exists(Path.Combine(root.FullName, "PEIS.sln")))
            {
                root = root.Parent;
            }
            var client = Assembly.LoadFile(Path.Combine(root.FullName, "001_PEClient", "bin", configuration, "net10.0-windows", "VELRINIX.PEIS.PEClient.dll"));
            using (var reader = new ResourceReader(client.GetManifestResourceStream("VELRINIX.PEIS.PEClient.g.resources")))
            {
                return reader.Cast<DictionaryEntry>().Select(e => (string)e.Key).ToArray();
            }
        }
    }
}
