// Stand-in for the maker's shared library: opens a log file in the shared logs folder
// (%ProgramData%\Daybreak\Logs on Windows).
using System;
using System.IO;

namespace Daybreak.Core
{
    public static class Logging
    {
        /// <summary>
        /// The folder that holds the log files.
        /// </summary>
        internal static string LogsFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Daybreak", "Logs"); }
        }

        /// <summary>
        /// Creates the logs folder if needed and opens fileName in it for appending.
        /// </summary>
        public static TextWriter CreateLogFile(string fileName)
        {
            Directory.CreateDirectory(LogsFolder);
            return new StreamWriter(new FileStream(Path.Combine(LogsFolder, fileName), FileMode.Append, FileAccess.Write, FileShare.ReadWrite));
        }
    }
}
