// Stand-in for the maker's shared library: on Windows it starts a program with the desktop
// user's rights instead of the setup's; here it just starts the program.
using Daybreak.Core;
using System;
using System.Diagnostics;

namespace Daybreak.Win32
{
    public static class Shlobj
    {
        public static void ShellExecuteDeprivileged(string file, string arguments, string directory, string verb)
        {
            try
            {
                Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, WorkingDirectory = directory });
            }
            catch (Exception e)
            {
                Lumberjack.Log(Lumberjack.Severity.Error, $"Could not start {file}: {e.Message}");
            }
        }
    }
}
