// Stand-in for the maker's shared library: the setup log, written to the file that the given
// factory opens, with an event for each message.
using System;
using System.IO;

namespace Daybreak.Core
{
    public static class Lumberjack
    {
        /// <summary>
        /// Debug lies below zero, so that listeners can keep only Info and above.
        /// </summary>
        public enum Severity
        {
            Debug = -1,
            Info = 0,
            Warning = 1,
            Error = 2,
        }

        public class WroteMessageEventArgs : EventArgs
        {
            public string Message { get; }
            public Severity Severity { get; }

            public WroteMessageEventArgs(string message, Severity severity)
            {
                Message = message;
                Severity = severity;
            }
        }

        public static event EventHandler<WroteMessageEventArgs> WroteMessage;

        private static readonly object Lock = new object();
        private static TextWriter _writer;

        public static void Initialise(Func<string, TextWriter> logFileFactory, string fileName, string version)
        {
            lock (Lock)
            {
                _writer = logFileFactory(fileName);
                _writer.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} ---- {fileName} version {version} ----");
                _writer.Flush();
            }
        }

        public static void Log(Severity severity, string message)
        {
            lock (Lock)
            {
                if (_writer != null)
                {
                    _writer.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{severity}] {message}");
                    _writer.Flush();
                }
            }
            WroteMessage?.Invoke(null, new WroteMessageEventArgs(message, severity));
        }
    }
}
