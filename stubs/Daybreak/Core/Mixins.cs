// Stand-in for the maker's shared library: small helpers for calls that may throw and for
// running programs.
using System;
using System.Diagnostics;

namespace Daybreak.Core
{
    public static class Mixins
    {
        /// <summary>
        /// Runs call; an exception is logged against className.methodName and counts as false.
        /// </summary>
        public static bool SafeCallMixin(Func<bool> call, string className, string methodName)
        {
            try
            {
                return call();
            }
            catch (Exception e)
            {
                Lumberjack.Log(Lumberjack.Severity.Error, $"{className}.{methodName}: {e}");
                return false;
            }
        }

        /// <summary>
        /// Runs the program at path and waits for it; true when it exits with code 0.
        /// </summary>
        public static bool ExecuteProcessBool(string path, string arguments)
        {
            try
            {
                using (var process = Process.Start(new ProcessStartInfo(path, arguments) { UseShellExecute = false }))
                {
                    process.WaitForExit();
                    return process.ExitCode == 0;
                }
            }
            catch (Exception e)
            {
                Lumberjack.Log(Lumberjack.Severity.Error, $"Could not run {path} {arguments}: {e.Message}");
                return false;
            }
        }
    }
}
