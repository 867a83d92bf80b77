// Stand-in for the maker's shared library, and for MoveFileEx(MOVEFILE_DELAY_UNTIL_REBOOT):
// records the deletion in the registry value where Windows keeps pending renames; nothing here
// acts on it at a reboot.
using Microsoft.Win32;
using System.Linq;

namespace Daybreak.Win32
{
    public static class Kernel
    {
        private const string SessionManagerKey = @"SYSTEM\CurrentControlSet\Control\Session Manager";
        private const string PendingValue = "PendingFileRenameOperations";

        /// <summary>
        /// Marks path for deletion at the next reboot: a rename of "\??\path" to nothing.
        /// </summary>
        public static void DeleteOnReboot(string path)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(SessionManagerKey))
            {
                var pending = key.GetValue(PendingValue) as string[] ?? new string[0];
                key.SetValue(PendingValue, pending.Concat(new[] { @"\??\" + path, "" }).ToArray(), RegistryValueKind.MultiString);
            }
        }
    }
}
