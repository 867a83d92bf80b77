/*
 * Records the install path as the machine-wide variable OculusBase by writing it straight into the
 * HKLM environment key in the 64-bit registry view, and deletes that value on uninstall; both
 * directions report failure only when the key cannot be created.
 */
using Daybreak.Core;
using Microsoft.Win32;
using System.Threading;

namespace Dawn.Setup
{
    public class SetEnvironmentVariablesStep : SetupStep
    {
        /// <summary>
        /// Where Windows keeps machine environment variables; written directly rather than through
        /// Environment.SetEnvironmentVariable, which does not support the machine target everywhere.
        /// </summary>
        private const string EnvironmentKey = "SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Environment";
        private const string VariableName = "OculusBase";

        public override int PercentOfTotalSetup { get { return 1; } }

        public SetEnvironmentVariablesStep(DawnSession session, CancellationToken token, InstallProgressTracker tracker) : base(session, token, tracker)
        { }

        protected override bool InstallImpl()
        {
            Lumberjack.Log(Lumberjack.Severity.Debug, $"Setting {VariableName}={_session.InstallPath}");
            using (var hk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (var key = hk.CreateSubKey(EnvironmentKey))
            {
                // A null key reports failure before anything is written.
                if (key == null)
                {
                    return false;
                }

                // String, not ExpandString, so the path is stored and read back literally. Writing
                // the key directly sends no settings-change broadcast, so programs that are
                // already running keep their old environment.
                key.SetValue(VariableName, _session.InstallPath, RegistryValueKind.String);
            }

            return true;
        }

        protected override bool UninstallImpl()
        {
            using (var hk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (var key = hk.OpenSubKey(EnvironmentKey, writable: true))
            {
                // A missing key or missing value is not an error, so uninstall succeeds even if
                // install never ran.
                key?.DeleteValue(VariableName, throwOnMissingValue: false);
            }

            return true;
        }
    }
}
