using Dawn.Setup;
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Dawn.Tests
{
    /// <summary>
    /// Each step that can run here, through Install and Uninstall as InstallPhase calls them, with
    /// the files taken from the served folder as a source folder.
    /// </summary>
    public class SetupStepsTests : IDisposable
    {
        /// <summary>
        /// HKLM paths the steps write to: service definitions, the product's uninstall entry, and
        /// the machine-wide environment.
        /// </summary>
        private const string ServicesKey = @"SYSTEM\CurrentControlSet\Services\";
        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Oculus";
        private const string EnvironmentKey = @"SYSTEM\CurrentControlSet\Control\Session Manager\Environment";

        private readonly SetupWorld _world = new SetupWorld();
        private readonly DawnSession _session;
        private readonly InstallProgressTracker _tracker = new InstallProgressTracker();
        private readonly string _rulesFile = Path.GetTempFileName();

        static SetupStepsTests()
        {
            // The stand-in for Windows's netsh.
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs from the test binaries' folder through its parents until one holds
            // stubs/bin/netsh. If none does, GetDirectoryName eventually returns null and
            // Path.Combine throws.
            while (!File.Exists(Path.Combine(dir, "stubs", "bin", "netsh")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            Environment.SetEnvironmentVariable("PATH", Path.Combine(dir, "stubs", "bin") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        public SetupStepsTests()
        {
            Environment.SetEnvironmentVariable("NETSH_RULES_FILE", _rulesFile);
            // /source makes every step take its files from the served folder, so no step downloads
            // anything.
            _session = _world.Session(DawnController.Action.Install, "/source", _world.Server.Folder);
        }

        public void Dispose()
        {
            // Runs the full uninstall for this test's session before the world and the rules file
            // are deleted, removing whatever any step installed.
            InstallPhase.RunUninstall(_session, CancellationToken.None);
            _world.Dispose();
            File.Delete(_rulesFile);
        }

        private T Step<T>(DawnSession session = null) where T : SetupStep
        {
            // Steps are made by reflection with a (session, token, tracker) constructor; a step
            // type without one fails here at run time. With no session given, the install session
            // is used.
            return (T)Activator.CreateInstance(typeof(T), session ?? _session, CancellationToken.None, _tracker);
        }

        private bool Install(SetupStep step)
        {
            step.OnStart();
            return step.Install();
        }

        private static RegistryKey OpenLocalMachine(string key)
        {
            // Opens the 64-bit view of HKLM and returns null for a missing key, which several
            // tests assert.
            return RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(key);
        }

        /// <summary>
        /// A program of a package that records how it was run.
        /// </summary>
        private string PlaceProgram(string package, string file)
        {
            var path = _session.GetSupportPath(package, file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The script appends its arguments as one line to a file named after itself plus .ran,
            // so each run adds one line.
            File.WriteAllText(path, "#!/bin/sh\necho \"$@\" >> \"$0.ran\"\n");
            SetupWorld.MakeExecutable(path);
            // Returns the log path rather than the program path; the log exists only after the
            // program has run.
            return path + ".ran";
        }

        [Fact]
        public void RedistributablesRunWithTheirArguments()
        {
            // The served redistributable is made executable so that the step can start it from the
            // source folder.
            var redist = Path.Combine(_world.Server.Folder, SetupWorld.Redistributable);
            SetupWorld.MakeExecutable(redist);

            Assert.True(Install(Step<InstallRedistributablesStep>()));
            // The step passed /quiet, and the script recorded it followed by a newline.
            Assert.Equal("/quiet\n", File.ReadAllText(redist + ".ran"));
            Assert.True(Step<InstallRedistributablesStep>().Uninstall());
        }

        [Fact]
        public void AVanishedRedistributableIsAnAntiVirusFailure()
        {
            // RedistInstaller finds the file missing and throws with AntiVirusFailure set, which
            // the step turns into the session's flag.
            File.Delete(Path.Combine(_world.Server.Folder, SetupWorld.Redistributable));

            Assert.False(Install(Step<InstallRedistributablesStep>()));
            Assert.True(_session.AntiVirusFailureDetected);
        }

        [Fact]
        public void TheLibraryServiceIsDefinedAndRemoved()
        {
            // Granting the service access to the download cache needs Windows ACLs, so Install
            // itself reports false under Mono; the service's definition is what it leaves.
            Install(Step<CreateLibraryServiceStep>());
            using (var key = OpenLocalMachine(ServicesKey + "OVRLibraryService"))
            {
                Assert.Equal(_session.GetSupportPath("oculus-librarian", "OVRLibraryService.exe"), key.GetValue("ImagePath"));
                // S-1-5-11 is the Authenticated Users SID; WindowsServiceSecurity writes each rule
                // ending in ";;;" plus the identity.
                Assert.Contains(";;;S-1-5-11)", (string)key.OpenSubKey("Security").GetValue("Security"));
            }

            Assert.True(Step<CreateLibraryServiceStep>().Uninstall());
            // Uninstall deletes the service's whole key tree, so opening the key now gives null.
            Assert.Null(OpenLocalMachine(ServicesKey + "OVRLibraryService"));
        }

        [Fact]
        public void TheInstallFolderGoesOnlyWhenNoCopyIsReplaced()
        {
            Assert.True(Install(Step<CreateOculusDirectoriesStep>()));
            Assert.True(Directory.Exists(Path.Combine(_world.InstallPath, "Support")));
            Assert.True(Directory.Exists(Path.Combine(_world.InstallPath, "Manifests")));

            // A repair session's uninstall keeps the install folder, while the install session's
            // uninstall below deletes it.
            Assert.True(Step<CreateOculusDirectoriesStep>(_world.Session(DawnController.Action.Repair)).Uninstall());
            Assert.True(Directory.Exists(_world.InstallPath));

            Assert.True(Step<CreateOculusDirectoriesStep>().Uninstall());
            Assert.False(Directory.Exists(_world.InstallPath));
        }

        [Fact]
        public void TheMachineVariableNamesTheInstallFolder()
        {
            Assert.True(Install(Step<SetEnvironmentVariablesStep>()));
            using (var key = OpenLocalMachine(EnvironmentKey))
            {
                Assert.Equal(_world.InstallPath, key.GetValue("OculusBase"));
            }

            // After uninstall the value is gone but the Environment key itself remains, so
            // GetValue can still be called on it.
            Assert.True(Step<SetEnvironmentVariablesStep>().Uninstall());
            using (var key = OpenLocalMachine(EnvironmentKey))
            {
                Assert.Null(key.GetValue("OculusBase"));
            }
        }

        [Fact]
        public void PackagesAreUnpackedWithTheirManifests()
        {
            var percents = new System.Collections.Generic.List<float>();
            // Records every percent the shared tracker reports while the step runs.
            _tracker.PercentComplete += (s, percent) => percents.Add(percent);

            Assert.True(Install(Step<InstallChunkedPackagesStep>()));
            foreach (var package in SetupWorld.Applications)
            {
                Assert.Equal(package, File.ReadAllText(_session.GetSupportPath(package, "payload.txt")));
                Assert.True(File.Exists(Path.Combine(_world.InstallPath, "Manifests", package + ".json")));
            }
            Assert.Equal(81f, percents.Last());
            // The oculus-drivers manifest carries version 1.2.3, the version
            // TheDriverInstallerGetsTheManifestVersion expects the driver installer to receive.
            Assert.Equal("1.2.3", Daybreak.Library.Models.ManifestUtil.Deserialise(null, Path.Combine(_world.InstallPath, "Manifests", "oculus-drivers.json")).Version);

            Assert.True(Step<InstallChunkedPackagesStep>().Uninstall());
            // Uninstall empties Support and Manifests but leaves both folders in place, since
            // listing them would otherwise throw.
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(_world.InstallPath, "Support")));
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(_world.InstallPath, "Manifests")));
        }

        [Fact]
        public void OnlyACriticalPackageThatFailsFailsTheStep()
        {
            // A corrupt first chunk of oculus-home leaves that package without its payload, yet
            // the step succeeds and other packages such as oculus-client still unpack.
            File.WriteAllText(Path.Combine(_world.Server.Folder, "oculus-home.0.zip"), "not a zip");
            Assert.True(Install(Step<InstallChunkedPackagesStep>()));
            Assert.False(File.Exists(_session.GetSupportPath("oculus-home", "payload.txt")));
            Assert.True(File.Exists(_session.GetSupportPath("oculus-client", "payload.txt")));

            // The same corruption in oculus-runtime fails the whole step, unlike oculus-home.
            File.WriteAllText(Path.Combine(_world.Server.Folder, "oculus-runtime.0.zip"), "not a zip");
            Assert.False(Install(Step<InstallChunkedPackagesStep>()));
        }

        [Fact]
        public void FirewallRulesLetTheServiceAndTheClientThrough()
        {
            Assert.True(Install(Step<InstallFirewallRulesStep>()));
            var rules = File.ReadAllText(_rulesFile);
            Assert.Contains("program=" + _session.GetSupportPath("oculus-librarian", "OVRLibraryService.exe"), rules);
            Assert.Contains("program=" + _session.GetSupportPath("oculus-client", "OculusClient.exe"), rules);

            Assert.True(Step<InstallFirewallRulesStep>().Uninstall());
            // Uninstall removes every rule the step added, leaving the file empty.
            Assert.Equal("", File.ReadAllText(_rulesFile));
        }

        [Fact]
        public void TheUninstallerIsCopiedAndRegistered()
        {
            // The install folder must exist before the step copies the setup program into it.
            Directory.CreateDirectory(_world.InstallPath);

            Assert.True(Install(Step<InstallUninstallerStep>()));
            var copy = Path.Combine(_world.InstallPath, "OculusSetup.exe");
            Assert.True(File.Exists(copy));
            using (var key = OpenLocalMachine(UninstallKey))
            {
                // The uninstall entry runs the copied setup with /uninstall or /repair, the
                // switches Flags reads.
                Assert.Equal(copy + " /uninstall", key.GetValue("UninstallString"));
                Assert.Equal(copy + " /repair", key.GetValue("ModifyPath"));
            }

            Assert.True(Step<InstallUninstallerStep>().Uninstall());
            Assert.Null(OpenLocalMachine(UninstallKey));
        }

        [Fact]
        public void ARuntimeOnlyRepairSkipsRedistributablesAndTheUninstaller()
        {
            // A repair limited to the runtime through /repairruntime.
            var repair = _world.Session(DawnController.Action.Repair, "/repair", "/repairruntime");

            // With nothing downloaded and no install folder, only a skip succeeds.
            Assert.True(Install(Step<InstallRedistributablesStep>(repair)));
            Assert.True(Install(Step<InstallUninstallerStep>(repair)));
            Assert.Null(OpenLocalMachine(UninstallKey));

            // An uninstaller registered by the install session must survive a runtime-only
            // repair's Uninstall, so the entry is still there.
            Directory.CreateDirectory(_world.InstallPath);
            Install(Step<InstallUninstallerStep>());
            Step<InstallUninstallerStep>(repair).Uninstall();
            using (var key = OpenLocalMachine(UninstallKey))
            {
                Assert.NotNull(key);
            }
        }

        [Fact]
        public void TheProductKeyMakesTheNextRunARepair()
        {
            Assert.True(Install(Step<CreateRegistryKeysStep>()));
            // The product key records gestalt 2, the value the served config gives.
            Assert.Equal(2, Daybreak.Core.Constants.InstalledGestalt);
            // A fresh session with no flags finds the install path through the keys just written.
            var nextRun = new DawnSession(Flags.Parse(new string[0]), DawnController.Action.Repair);
            Assert.Equal(_world.InstallPath, nextRun.InstallPath);

            Assert.True(Step<CreateRegistryKeysStep>().Uninstall());
            // Removing the keys makes InstalledGestalt null again.
            Assert.Null(Daybreak.Core.Constants.InstalledGestalt);
        }

        [Fact]
        public void TheDriverInstallerGetsTheManifestVersion()
        {
            // Packages are unpacked first so that the drivers manifest with version 1.2.3 exists.
            Assert.True(Install(Step<InstallChunkedPackagesStep>()));
            // Replaces the unpacked driver installer with a recording script.
            var ran = PlaceProgram("oculus-drivers", "oculus-driver.exe");

            Assert.True(Install(Step<InstallDriversStep>()));
            // The repair's uninstall runs no driver uninstall, so the log gets exactly two lines:
            // one from Install and one from the install session's Uninstall.
            Assert.True(Step<InstallDriversStep>(_world.Session(DawnController.Action.Repair)).Uninstall());
            Assert.True(Step<InstallDriversStep>().Uninstall());

            Assert.Equal(new[] { "--mode unattended --ODIVersion 1.2.3", "--mode unattended --installType uninstall" }, File.ReadAllLines(ran));
        }

        [Fact]
        public void TheRuntimeServiceIsDefinedAndRemoved()
        {
            // Starting and stopping a Windows service needs Windows, so both report false under
            // Mono; the service's definition and the display switch are what they leave.
            var ran = PlaceProgram("oculus-runtime", "DirectDisplayConfig.exe");

            Install(Step<InstallRuntimeStep>());
            using (var key = OpenLocalMachine(ServicesKey + "SELDEREXService"))
            {
                Assert.Equal(_session.GetSupportPath("oculus-runtime", "SELDEREXServiceLauncher.exe"), key.GetValue("ImagePath"));
            }

            Step<InstallRuntimeStep>().Uninstall();
            Assert.Null(OpenLocalMachine(ServicesKey + "SELDEREXService"));
            // Exactly one line, off: only Uninstall ran DirectDisplayConfig, because any run
            // during Install would have added a line.
            Assert.Equal("off\n", File.ReadAllText(ran));
        }

        [Fact]
        public void UninstallRemovesWhatTheInstallLeft()
        {
            SetupWorld.MakeExecutable(Path.Combine(_world.Server.Folder, SetupWorld.Redistributable));
            // Every step here must succeed. The library service step runs separately because its
            // Install reports false under Mono.
            foreach (var step in new SetupStep[]
            {
                Step<CreateOculusDirectoriesStep>(), Step<SetEnvironmentVariablesStep>(), Step<InstallChunkedPackagesStep>(),
                Step<InstallFirewallRulesStep>(), Step<InstallUninstallerStep>(), Step<CreateRegistryKeysStep>(),
            })
            {
                Assert.True(Install(step));
            }
            Install(Step<CreateLibraryServiceStep>());

            // A new uninstall session finds the install path through the product key written by
            // CreateRegistryKeysStep.
            var uninstall = new DawnSession(Flags.Parse(new[] { "/uninstall" }), DawnController.Action.Uninstall);
            Assert.Equal(_world.InstallPath, uninstall.InstallPath);
            // False under Mono: the runtime service cannot be stopped without Windows.
            Assert.False(InstallPhase.RunUninstall(uninstall, CancellationToken.None));

            // Each remaining check covers one step's leftovers: the folder, product key, uninstall
            // entry, library service, environment variable and firewall rules.
            Assert.False(Directory.Exists(_world.InstallPath));
            Assert.Null(Daybreak.Core.Constants.InstalledGestalt);
            Assert.Null(OpenLocalMachine(UninstallKey));
            Assert.Null(OpenLocalMachine(ServicesKey + "OVRLibraryService"));
            using (var key = OpenLocalMachine(EnvironmentKey))
            {
                Assert.Null(key.GetValue("OculusBase"));
            }
            Assert.Equal("", File.ReadAllText(_rulesFile));
        }
    }
}
