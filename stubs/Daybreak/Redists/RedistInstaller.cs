// Stand-in for the maker's shared library: runs a redistributable's installer.
using Daybreak.Core;
using System;
using System.Diagnostics;
using System.IO;

namespace Daybreak.Redists
{
    public static class RedistInstaller
    {
        public class RedistInstallerException : Exception
        {
            /// <summary>
            /// True when the installer file vanished, as it does when antivirus removes it.
            /// </summary>
            public bool AntiVirusFailure { get; }

            public RedistInstallerException(string message, bool antiVirusFailure) : base(message)
            {
                AntiVirusFailure = antiVirusFailure;
            }
        }

        /// <summary>
        /// Runs the installer at path with arguments and waits; throws RedistInstallerException
        /// when the file is missing, cannot start, or exits with a code other than 0.
        /// </summary>
        public static void InstallRedist(string displayName, string path, string arguments, string id)
        {
            if (!File.Exists(path))
            {
                throw new RedistInstallerException($"The installer of {displayName} ({id}) is missing: {path}", antiVirusFailure: true);
            }

            int exitCode;
            try
            {
                using (var process = Process.Start(new ProcessStartInfo(path, arguments) { UseShellExecute = false }))
                {
                    process.WaitForExit();
                    exitCode = process.ExitCode;
                }
            }
            catch (Exception e)
            {
                throw new RedistInstallerException($"Could not start the installer of {displayName} ({id}): {e.Message}", antiVirusFailure: false);
            }

            Lumberjack.Log(Lumberjack.Severity.Debug, $"Installer of {displayName} ({id}) exited with code {exitCode}.");
            if (exitCode != 0)
            {
                throw new RedistInstallerException($"The installer of {displayName} ({id}) failed with exit code {exitCode}.", antiVirusFailure: false);
            }
        }
    }
}
