using Daybreak.Core;
using Microsoft.Win32;
using System.Threading;

namespace Dawn.Setup
{
    public class CreateRegistryKeysStep : SetupStep
    {
        public override int PercentOfTotalSetup { get { return 1; } }

        public CreateRegistryKeysStep(DawnSession session, CancellationToken token, InstallProgressTracker tracker) : base(session, token, tracker)
        { }

        /// <summary>
        /// The next run reads these back: the folder as the session's install path, the gestalt to
        /// choose between install, upgrade and repair.
        /// </summary>
        protected override bool InstallImpl()
        {
            Lumberjack.Log(Lumberjack.Severity.Debug, $"Writing product key: Base={_session.InstallPath}, Gestalt={Dawn.Constants.Gestalt}.");
            // The 64-bit view, where the checks read it even from a 32-bit process.
            using (var hk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (var key = hk.CreateSubKey(Daybreak.Core.Constants.ProductRegistryKey))
            {
                if (key == null)
                {
                    return false;
                }

                key.SetValue("Base", _session.InstallPath, RegistryValueKind.String);
                key.SetValue("Gestalt", Dawn.Constants.Gestalt, RegistryValueKind.DWord);
            }

            return true;
        }

        protected override bool UninstallImpl()
        {
            using (var hk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                hk.DeleteSubKeyTree(Daybreak.Core.Constants.ProductRegistryKey, throwOnMissingSubKey: false);
            }

            return true;
        }
    }
}
