// Stand-in for the maker's shared library, and for the Windows service control manager: keeps
// each service's definition in the registry key where Windows keeps it, and runs nothing.
using Daybreak.Core;
using Microsoft.Win32;

namespace Daybreak.Win32
{
    public static class ServiceControlManager
    {
        internal const string ServicesKey = @"SYSTEM\CurrentControlSet\Services\";

        private const int OwnProcess = 0x10;
        private const int InteractiveProcess = 0x100;
        private const int AutoStart = 2;
        private const int DemandStart = 3;
        private const int NormalErrorControl = 1;

        public static bool CreateService(string name, string path, bool autoStart, bool startImmediately, bool reinstallOnError, bool inDesktop, string displayName, string description)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(ServicesKey + name))
            {
                key.SetValue("ImagePath", path, RegistryValueKind.ExpandString);
                key.SetValue("DisplayName", displayName);
                key.SetValue("Description", description);
                key.SetValue("Start", autoStart ? AutoStart : DemandStart, RegistryValueKind.DWord);
                key.SetValue("Type", inDesktop ? OwnProcess | InteractiveProcess : OwnProcess, RegistryValueKind.DWord);
                key.SetValue("ErrorControl", NormalErrorControl, RegistryValueKind.DWord);
            }
            // Windows's service control manager would start the service and run its ImagePath
            // here; this stub has no manager, so startImmediately only logs and nothing runs.
            if (startImmediately)
            {
                Lumberjack.Log(Lumberjack.Severity.Debug, $"Service {name} created; there is no service manager here to start it.");
            }
            return true;
        }

        /// <summary>
        /// Removes the service's definition; false when there is none.
        /// </summary>
        public static bool DeleteService(string name)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(ServicesKey + name))
            {
                if (key == null)
                {
                    return false;
                }
            }
            Registry.LocalMachine.DeleteSubKeyTree(ServicesKey + name);
            return true;
        }
    }
}
