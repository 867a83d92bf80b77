// Stand-in for the maker's shared library: downloads one setup file from the server, with
// progress, retries and statistics.
using Daybreak.Bootstrap;
using Daybreak.Core;
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Daybreak.Net
{
    public static class FileDownloader
    {
        private const int MaxTries = 3;
        private const int RetryDelayMilliseconds = 1000;
        private const int BufferSize = 81920;

        public class DownloadStats
        {
            public DateTime StartRequestTime { get; set; }
            public DateTime StartTransferTime { get; set; }
            public DateTime EndTime { get; set; }
            public long TotalBytesRead { get; set; }
            public long FileSize { get; set; }
            public int Tries { get; set; }
            public bool Success { get; set; }
        }

        public class FileDownloaderException : Exception
        {
            public FileDownloaderException(string message, Exception inner) : base(message, inner)
            {
            }
        }

        /// <summary>
        /// Downloads file into path, calling progress with each count of bytes read (and with the
        /// negative count of a failed try's bytes, which the next try reads again). Tries up to
        /// three times; reportStats gets the statistics once at the end. Throws
        /// FileDownloaderException when the last try fails, OperationCanceledException on cancel.
        /// </summary>
        public static async Task DownloadFile(Networker networker, ISetupFile file, string path, Action<long> progress, CancellationToken token, Action<DownloadStats> reportStats)
        {
            var stats = new DownloadStats { FileSize = file.FileSize, StartRequestTime = DateTime.Now };
            try
            {
                while (true)
                {
                    stats.Tries++;
                    long read = 0;
                    try
                    {
                        await Transfer(networker, file, path, bytes => { read += bytes; progress(bytes); }, token, stats).ConfigureAwait(false);
                        stats.Success = true;
                        return;
                    }
                    catch (Exception e) when (e is HttpRequestException || e is IOException || (e is OperationCanceledException && !token.IsCancellationRequested))
                    {
                        progress(-read);
                        if (stats.Tries == MaxTries)
                        {
                            throw new FileDownloaderException($"Could not download '{file.FileName}' in {MaxTries} tries.", e);
                        }
                        Lumberjack.Log(Lumberjack.Severity.Warning, $"Try {stats.Tries} to download '{file.FileName}' failed: {e.Message}");
                    }
                    await Task.Delay(RetryDelayMilliseconds, token).ConfigureAwait(false);
                }
            }
            finally
            {
                stats.EndTime = DateTime.Now;
                reportStats(stats);
            }
        }

        private static async Task Transfer(Networker networker, ISetupFile file, string path, Action<long> progress, CancellationToken token, DownloadStats stats)
        {
            using (var response = await networker.Client.GetAsync(file.FileName, HttpCompletionOption.ResponseHeadersRead, token).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                stats.StartTransferTime = DateTime.Now;
                using (var input = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                using (var output = new FileStream(path, FileMode.Create))
                {
                    var buffer = new byte[BufferSize];
                    int count;
                    while ((count = await input.ReadAsync(buffer, 0, buffer.Length, token).ConfigureAwait(false)) > 0)
                    {
                        token.ThrowIfCancellationRequested();
                        await output.WriteAsync(buffer, 0, count, token).ConfigureAwait(false);
                        stats.TotalBytesRead += count;
                        progress(count);
                    }
                }
            }
        }
    }
}
