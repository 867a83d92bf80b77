/*
 * Downloads every file the session config requires into the download cache, or extracts them from
 * the session's data cab in offline mode, and reports progress through three events. Download
 * keeps at most MaxConcurrentDownloads async download tasks in flight and reuses cached files that
 * still validate. It polls the running tasks once a second and stops at the first failed or
 * cancelled one. Byte counts from all tasks go into one shared total. A nested BandwidthMonitor,
 * guarded by a static lock, turns those byte deltas into a bytes-per-second figure over a sliding
 * five-second window. GetDownloader must be used to construct it, so that the session's download
 * cache is set up before Download asks for cache paths.
 */
using Daybreak.Bootstrap;
using Daybreak.Core;
using Daybreak.Net;
using Microsoft.Deployment.Compression;
using Microsoft.Deployment.Compression.Cab;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Dawn.Setup
{
    public class Downloader
    {
        /// <summary>
        /// Static, so one lock is shared by every instance. Progress callbacks arrive from several
        /// download tasks at once, and the bandwidth monitor they update has no locking of its own.
        /// </summary>
        private static readonly object BandwithLock = new object();
        /// <summary>
        /// Upper bound on download tasks running at the same time; Download only starts a new file
        /// when the running list is below this.
        /// </summary>
        private const int MaxConcurrentDownloads = Dawn.Constants.Network.MaxConcurrency;

        public event EventHandler<DownloaderProgressChangedEventArgs> DownloadProgressChanged;
        public event EventHandler<DownloaderFileCompletedEventArgs> DownloadFileCompleted;
        public event EventHandler<ArchiveProgressEventArgs> UncompressProgress;

        #region Private members

        private readonly DawnSession _session;
        /// <summary>
        /// Running byte total written with Interlocked from concurrent tasks. A reused cached file
        /// adds its whole FileSize in one step, while a fresh download adds the per-chunk deltas
        /// from its progress callback.
        /// </summary>
        private long _downloadedBytes;
        private long _totalBytes;

        /// <summary>
        /// Created only on the online path of Download. OnDownloadProgressChanged uses it without a
        /// null check, so progress events can only be raised after Download has set it; the offline
        /// path raises only file-completed events.
        /// </summary>
        private BandwidthMonitor _bandwidthMonitor;

        /// <summary>
        /// Builds the downloader, then runs the session's download cache initialisation on a
        /// thread-pool thread, passing the token along. The downloader is returned only after that
        /// work ends.
        /// </summary>
        public static async Task<Downloader> GetDownloader(DawnSession session, CancellationToken token)
        {
            var downloader = new Downloader(session);

            await Task.Run(() =>
            {
                session.InitialiseDownloadCache(token);
            });

            return downloader;
        }

        private Downloader(DawnSession session)
        {
            _session = session;
            _downloadedBytes = _totalBytes = 0L;
        }
        #endregion

        /// <summary>
        /// Returns true when every required file is in the cache and valid, or when no download is
        /// needed; returns false on the first failed, invalid or cancelled download. Cancellation
        /// seen before a file starts throws OperationCanceledException instead of returning.
        /// </summary>
        public bool Download(CancellationToken token)
        {
            _totalBytes = _session.Config.TotalDownloadSize;

            // A source folder means setup reads the files straight from that folder (the
            // redistributables step builds its paths from it), so nothing is fetched.
            if (_session.Flags.SourceFolder != null)
            {
                return true;
            }
            if (_session.OfflineMode)
            {
                return ExtractOfflineInstallData();
            }

            _bandwidthMonitor = new BandwidthMonitor();

            var requiredFiles = _session.Config.RequiredFiles.Count;
            var downloadedFiles = 0;
            var nextFileIndex = 0;

            var runningTasks = new List<Task<bool>>();

            // downloadedFiles counts both reused and freshly downloaded files. Failed tasks never
            // increment it, but they end the method through the false returns below.
            while (downloadedFiles < requiredFiles)
            {
                // Starts new files while any are left and a slot is free. For example, with 10
                // files and a limit of 4, files 0 to 3 start at once, and each later one starts
                // only after a finished task has been removed below.
                while (nextFileIndex < requiredFiles && runningTasks.Count < MaxConcurrentDownloads)
                {
                    token.ThrowIfCancellationRequested();

                    var setupFile = _session.Config.RequiredFiles.ElementAt(nextFileIndex++);
                    var fileDownloadPath = _session.GetDownloadCachePath(setupFile.FileName);

                    // A cached copy that validates counts as done at once and takes no slot. A
                    // copy that fails validation is deleted and downloaded again.
                    if (File.Exists(fileDownloadPath))
                    {
                        if (setupFile.Validate(fileDownloadPath))
                        {
                            Lumberjack.Log(Lumberjack.Severity.Debug, "Reusing previously-downloaded '" + setupFile.FileName + "'.");

                            Interlocked.Increment(ref downloadedFiles);
                            Interlocked.Add(ref _downloadedBytes, setupFile.FileSize);

                            OnDownloadFileCompleted(new DownloaderFileCompletedEventArgs(setupFile));
                            OnDownloadProgressChanged(new DownloaderProgressChangedEventArgs(_downloadedBytes, _totalBytes));
                            continue;
                        }

                        Lumberjack.Log(Lumberjack.Severity.Debug, "Not reusing previously downloaded '" + setupFile.FileName + "'.");
                        File.Delete(fileDownloadPath);
                    }

                    // The async lambda is invoked as soon as it is created, so the download starts
                    // here and the list holds its running task.
                    runningTasks.Add(new Func<Task<bool>>(async () =>
                    {
                        var progressCallback = new Action<long>((downloadedBytesDelta) =>
                        {
                            // The delta is added before the event is raised, so DownloadedBytes in
                            // the event already includes this chunk. The delta also feeds the
                            // bandwidth monitor.
                            Interlocked.Add(ref _downloadedBytes, downloadedBytesDelta);
                            OnDownloadProgressChanged(new DownloaderProgressChangedEventArgs(_downloadedBytes, _totalBytes, downloadedBytesDelta));
                        });
                        var reportStats = new Action<FileDownloader.DownloadStats>((stats) =>
                        {
                            DawnAnalytics.LogFileDownload(
                                setupFile,
                                stats.StartTransferTime,
                                stats.StartRequestTime,
                                stats.EndTime,
                                stats.TotalBytesRead,
                                stats.FileSize,
                                stats.Tries,
                                stats.Success
                                );
                        });

                        try
                        {
                            Lumberjack.Log(Lumberjack.Severity.Debug, "Downloading '" + setupFile.FileName + "'.");
                            // Only the two exception types caught below are turned into a false
                            // result. Any other exception faults the task and comes back out of
                            // task.Wait in the polling loop.
                            await FileDownloader.DownloadFile(_session.Networker, setupFile, fileDownloadPath, progressCallback, token, reportStats);
                        }
                        catch (AggregateException error)
                        {
                            Lumberjack.Log(Lumberjack.Severity.Error, $"Error downloading '{setupFile.FileName}'!\n{error}");
                            File.Delete(fileDownloadPath);
                            return false;
                        }
                        catch (FileDownloader.FileDownloaderException error)
                        {
                            Lumberjack.Log(Lumberjack.Severity.Error, $"Error downloading '{setupFile.FileName}'!\n{error}");
                            File.Delete(fileDownloadPath);
                            return false;
                        }

                        // The file is checked again after download. A file that fails the check is
                        // deleted so the next run does not find it in the cache and try to reuse
                        // it.
                        if (!setupFile.Validate(fileDownloadPath))
                        {
                            Lumberjack.Log(Lumberjack.Severity.Error, "Error validating '" + setupFile.FileName + "'!");
                            File.Delete(fileDownloadPath);
                            return false;
                        }

                        Interlocked.Increment(ref downloadedFiles);
                        OnDownloadFileCompleted(new DownloaderFileCompletedEventArgs(setupFile));
                        // Raised with a delta of zero, so this completion report does not add to
                        // the bandwidth figure.
                        OnDownloadProgressChanged(new DownloaderProgressChangedEventArgs(_downloadedBytes, _totalBytes));
                        return true;
                    })());
                }

                // No task is running only when every remaining file was reused in the inner loop,
                // so all files are done.
                if (runningTasks.Count == 0)
                {
                    Lumberjack.Log(Lumberjack.Severity.Debug, "No more active downloads.");
                    return true;
                }

                var taskArray = runningTasks.ToArray();

                // Waits up to one second. On a timeout it returns -1, nothing is removed, and the
                // outer loop waits again.
                var completedTaskIndex = Task.WaitAny(taskArray, 1000);
                if (completedTaskIndex >= 0)
                {
                    var task = runningTasks[completedTaskIndex];
                    // The index from WaitAny matches the list because taskArray was copied from
                    // runningTasks just before the wait.
                    runningTasks.RemoveAt(completedTaskIndex);
                    if (task.IsCanceled)
                    {
                        return false;
                    }

                    // Rethrows the task's exception if it faulted; otherwise task.Result holds the
                    // outcome of that file.
                    task.Wait();
                    if (!task.Result)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Offline path: extracts the session's data cab and checks that every required file name
        /// was reported as finished. For example, if a.dll and b.dll are required and only a.dll is
        /// reported, the method logs "b.dll " as missing and returns false.
        /// </summary>
        private bool ExtractOfflineInstallData()
        {
            var  requiredFileNames = new HashSet<string>();
            foreach(var setupFile in _session.Config.RequiredFiles)
            {
                requiredFileNames.Add(setupFile.FileName);
            }

            // The handler is attached to the public UncompressProgress event, and that whole
            // delegate, including any outside subscribers, is handed to the extraction call below.
            UncompressProgress += (object sender, ArchiveProgressEventArgs args) =>
            {
                if (args.ProgressType == ArchiveProgressType.FinishFile)
                {
                    foreach(var setupFile in _session.Config.RequiredFiles)
                    {
                        // The name comparison is exact and case-sensitive, so a cab entry that
                        // differs only in case is not counted.
                        if (setupFile.FileName == args.CurrentFileName)
                        {
                            Lumberjack.Log(Lumberjack.Severity.Debug, "Successfully extracted '" + setupFile.FileName + "'.");
                            OnDownloadFileCompleted(new DownloaderFileCompletedEventArgs(setupFile));
                            requiredFileNames.Remove(setupFile.FileName);
                            break;
                        }
                    }
                }
            };
            if (!_session.ExtractDataCab(UncompressProgress))
            {
                return false;
            }
            if (requiredFileNames.Count > 0)
            {
                string missingFileNames = requiredFileNames.Aggregate("", (current, fileName) => current + (fileName + " "));
                Lumberjack.Log(Lumberjack.Severity.Error, "Corrupt offline install bundle!  Missing files: " + missingFileNames);
                return false;
            }
            return true;
        }


        /// <summary>
        /// Computes the transfer rate under the shared lock, then raises the event outside the lock
        /// so subscribers cannot block other download tasks.
        /// </summary>
        protected virtual void OnDownloadProgressChanged(DownloaderProgressChangedEventArgs e)
        {
            lock (Downloader.BandwithLock)
            {
                // Only real chunk deltas feed the monitor. Reuse and completion reports use a
                // delta of zero and are skipped.
                if (e.BytesDelta > 0)
                {
                    _bandwidthMonitor.AddDatapoint(e.BytesDelta);
                }

                // BytesPerSecond stays null until the monitor has existed for longer than its
                // five-second window.
                if (_bandwidthMonitor.IsValid())
                {
                    e.BytesPerSecond = _bandwidthMonitor.GetBandwidth();
                }
            }

            DownloadProgressChanged?.Invoke(this, e);
        }

        protected virtual void OnDownloadFileCompleted(DownloaderFileCompletedEventArgs e)
        {
            DownloadFileCompleted?.Invoke(this, e);
        }

        private class BandwidthMonitor
        {
            private static int WindowSeconds = 5;
            /// <summary>
            /// The sliding window used both to drop old datapoints and to divide the byte sum in
            /// GetBandwidth.
            /// </summary>
            private static TimeSpan Window = new TimeSpan(0, 0, WindowSeconds);

            private class Datapoint
            {
                public Int64 Bytes;
                public DateTime Time;

                public Datapoint(Int64 bytes)
                {
                    Bytes = bytes;
                    Time = DateTime.Now;
                }
            }

            private DateTime initTime = DateTime.Now;
            private Queue<Datapoint> datapoints = new Queue<Datapoint>();
            private long bytesInWindow = 0;

            public void AddDatapoint(long bytes)
            {
                datapoints.Enqueue(new Datapoint(bytes));
                bytesInWindow += bytes;
            }

            private void Trim()
            {
                var now = DateTime.Now;
                while (datapoints.Count > 0)
                {
                    var datapoint = datapoints.Peek();
                    // The queue is in arrival order, so trimming stops at the first datapoint
                    // still inside the window.
                    if (now - datapoint.Time <= Window)
                    {
                        break;
                    }
                    datapoints.Dequeue();
                    bytesInWindow -= datapoint.Bytes;
                }
            }

            public long GetBandwidth()
            {
                Trim();
                // Divides by the full window, not by the time actually spanned. For example,
                // 10,000,000 bytes seen in the last five seconds gives 2,000,000 bytes per second.
                return bytesInWindow / WindowSeconds;
            }

            public bool IsValid()
            {
                // Before a full window has passed, the sum would be divided by five seconds it did
                // not cover, so callers skip the figure until then.
                return DateTime.Now - initTime > Window;
            }
        }

        public class DownloaderProgressChangedEventArgs : EventArgs
        {
            public long DownloadedBytes { get; }
            public long TotalBytes { get; }
            /// <summary>
            /// Set after construction by OnDownloadProgressChanged; null while the bandwidth
            /// monitor is not yet valid.
            /// </summary>
            public long? BytesPerSecond { get; set; }
            /// <summary>
            /// Zero by default. Only the per-chunk progress callback passes a non-zero value.
            /// </summary>
            public long BytesDelta { get; }

            public DownloaderProgressChangedEventArgs(long downloadedBytes, long totalBytes, long bytesDelta = 0)
            {
                DownloadedBytes = downloadedBytes;
                TotalBytes = totalBytes;
                BytesDelta = bytesDelta;
            }
        }

        public class DownloaderFileCompletedEventArgs : EventArgs
        {
            public ISetupFile File { get; set; }

            public DownloaderFileCompletedEventArgs(ISetupFile file)
            {
                File = file;
            }
        }
    }
}
