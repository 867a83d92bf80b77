/*
 * Checks three ways a DawnSession gets its state. Its configuration comes from the served
 * config.json, and when nothing listens at the server address the session ends with a null Config.
 * A repair takes its install path from the product's registry key.
 */
using Microsoft.Win32;
using System.Linq;
using Xunit;

namespace Dawn.Tests
{
    public class DawnSessionTests
    {
        [Fact]
        public void TheConfigComesFromTheServer()
        {
            using (var world = new SetupWorld())
            {
                // The session fetches config.json while it is built. Reading Config here gives the
                // parsed result, which the served file sets to gestalt 2 and the world's
                // application list.
                var config = world.Session(DawnController.Action.Install).Config;

                Assert.Equal(2, config.Gestalt);
                Assert.Equal(SetupWorld.Applications, config.Applications.Select(app => app.CanonicalName));
                Assert.Equal(config.RequiredFiles.Sum(file => file.FileSize), config.TotalDownloadSize);
                // Only config.json was requested, so building a session fetches the configuration
                // and no setup file.
                Assert.Equal(new[] { "config.json" }, world.Server.Requests);
            }
        }

        [Fact]
        public void AnUnreachableServerLeavesTheConfigNull()
        {
            // A port from FreePort has nothing listening on it, so the configuration fetch fails
            // instead of reaching a SetupWorld server.
            Settings.ServerAddress = $"http://127.0.0.1:{FileServer.FreePort()}/";
            var session = new DawnSession(Flags.Parse(new string[0]), DawnController.Action.Install);

            // AwaitConfig returns even though the fetch failed; the failure shows only as a null
            // Config.
            session.AwaitConfig();

            Assert.Null(session.Config);
        }

        [Fact]
        public void AnExistingInstallIsFoundThroughTheRegistry()
        {
            using (var world = new SetupWorld())
            using (var hk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                // The product key goes into the 64-bit view of HKLM, and its Base value is what a
                // repair session reads back as InstallPath.
                using (var key = hk.CreateSubKey(Daybreak.Core.Constants.ProductRegistryKey))
                {
                    key.SetValue("Base", world.InstallPath);
                }
                try
                {
                    var session = new DawnSession(Flags.Parse(new[] { "/repair" }), DawnController.Action.Repair);

                    Assert.Equal(world.InstallPath, session.InstallPath);
                    // Support paths are built as InstallPath/Support/package/file.
                    Assert.Equal(System.IO.Path.Combine(world.InstallPath, "Support", "oculus-client", "OculusClient.exe"), session.GetSupportPath("oculus-client", "OculusClient.exe"));
                }
                finally
                {
                    // The finally removes the product key even when an assertion fails, so later
                    // sessions find no install left behind.
                    hk.DeleteSubKeyTree(Daybreak.Core.Constants.ProductRegistryKey);
                }
            }
        }
    }
}
