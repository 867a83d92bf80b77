// Stand-in for the maker's shared library, and for the vendor's analytics service: appends each
// event as one JSON line to a file in the logs folder instead of sending it.
using Daybreak.Core;
using Daybreak.Net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Daybreak.Services.Metrics
{
    public static class MetricsClient
    {
        private static readonly object Lock = new object();
        private static Task _written = Task.CompletedTask;
        private static string _product;
        private static string _version;
        private static string _sessionId;

        private static string EventFilePath
        {
            get { return Path.Combine(Logging.LogsFolder, "metrics.jsonl"); }
        }

        /// <summary>
        /// Names the product, version and session that every later event carries.
        /// </summary>
        public static void Initialise(Networker networker, string product, string version, string sessionId)
        {
            _product = product;
            _version = version;
            _sessionId = sessionId;
        }

        /// <summary>
        /// Queues the event; it is written in order on a background task.
        /// </summary>
        public static void LogEvent(string eventName, IDictionary<string, object> fields)
        {
            var line = JsonConvert.SerializeObject(new { time = DateTime.UtcNow, product = _product, version = _version, session = _sessionId, @event = eventName, fields });
            lock (Lock)
            {
                _written = _written.ContinueWith(_ => Append(line), TaskScheduler.Default);
            }
        }

        /// <summary>
        /// Completes when every event queued so far is written.
        /// </summary>
        public static Task Completion()
        {
            lock (Lock)
            {
                return _written;
            }
        }

        private static void Append(string line)
        {
            try
            {
                Directory.CreateDirectory(Logging.LogsFolder);
                File.AppendAllText(EventFilePath, line + Environment.NewLine);
            }
            catch (Exception e)
            {
                // Debug only: the program forwards Info and above back into the metrics.
                Lumberjack.Log(Lumberjack.Severity.Debug, $"Could not write a metrics event: {e.Message}");
            }
        }
    }
}
