/*
 * Turns setup activity into named metrics events and sends them through MetricsClient: "setup_log"
 * for log lines, "setup_waterfall" for screens passed, and "setup_file_download" for file
 * transfers. Each event's fields are built as a string-keyed dictionary. Initialise must run
 * first, because it sets up the client and stores the flags that waterfall events read. Completion
 * hands back MetricsClient's completion task unchanged.
 */
using Dawn.Gooey;
using Daybreak.Bootstrap;
using Daybreak.Core;
using Daybreak.Net;
using Daybreak.Services.Metrics;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dawn
{
    /// <summary>
    /// Builds the setup's analytics events (log lines, screens passed, file downloads) and hands
    /// them to the metrics sink.
    /// </summary>
    public static class DawnAnalytics
    {
        /// <summary>
        /// Set only by Initialise. LogWaterfallStep reads UnattendedMode from it, so logging a step
        /// before Initialise dereferences null.
        /// </summary>
        private static Flags _flags;

        public static void Initialise(Flags flags, Networker networker)
        {
            _flags = flags;
            // The last argument is a new GUID on every call, so each Initialise gives the client a
            // different identifier.
            MetricsClient.Initialise(networker, "dawn", Constants.Version.DawnDetailedVersionString, Guid.NewGuid().ToString());
        }

        public static void LogMessage(string message, Lumberjack.Severity severity)
        {
            MetricsClient.LogEvent("setup_log", new Dictionary<string, object> { { "message", message }, { "severity", severity.ToString() } });
        }

        public static void LogWaterfallStep(ContentPanel panel)
        {
            // Reads the step name and progression type from the panel, then uses the string
            // overload.
            LogWaterfallStep(panel.AnalyticsWaterfallStep, panel.AnalyticsProgressionType);
        }

        public static void LogWaterfallStep(string step, string progressionType)
        {
            MetricsClient.LogEvent("setup_waterfall", new Dictionary<string, object>
            {
                { "step", step },
                { "progression_type", progressionType },
                { "unattended", _flags.UnattendedMode },
            });
        }

        public static void LogFileDownload(ISetupFile file, DateTime startTransferTime, DateTime startRequestTime, DateTime endTime, long bytesRead, long fileSize, int tries, bool success)
        {
            // Splits the time into two parts. If the request is sent at 0 ms, bytes start at 120
            // ms and the transfer ends at 920 ms, request_ms is 120 and transfer_ms is 800.
            MetricsClient.LogEvent("setup_file_download", new Dictionary<string, object>
            {
                { "file", file.FileName },
                { "request_ms", (startTransferTime - startRequestTime).TotalMilliseconds },
                { "transfer_ms", (endTime - startTransferTime).TotalMilliseconds },
                { "bytes_read", bytesRead },
                { "file_size", fileSize },
                { "tries", tries },
                { "success", success },
            });
        }

        public static Task Completion()
        {
            return MetricsClient.Completion();
        }
    }
}
