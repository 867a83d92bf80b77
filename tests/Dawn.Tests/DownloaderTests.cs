/*
 * Runs the Downloader against a SetupWorld's server and inspects the download cache. It checks
 * four cases: every required file validates and progress reaches the total; a file that differs
 * from the config fails and is removed; valid cached files are reused without requests; a source
 * folder replaces the server. Each test gets its own world from the field initialiser, and Dispose
 * tears down the session before the world.
 */
using Dawn.Setup;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Dawn.Tests
{
    public class DownloaderTests : IDisposable
    {
        private readonly SetupWorld _world = new SetupWorld();
        private DawnSession _session;

        /// <summary>
        /// Builds an Install session with args and blocks on the async GetDownloader before running
        /// Download. _session is kept so that Dispose and the assertions can use the same session.
        /// </summary>
        private bool Download(params string[] args)
        {
            _session = _world.Session(DawnController.Action.Install, args);
            var downloader = Downloader.GetDownloader(_session, CancellationToken.None).Result;
            return downloader.Download(CancellationToken.None);
        }

        public void Dispose()
        {
            // _session is null when a test fails before making a session, hence the null check.
            _session?.Teardown(true);
            _world.Dispose();
        }

        [Fact]
        public void EveryRequiredFileLandsInTheCacheAndProgressReachesTheTotal()
        {
            _session = _world.Session(DawnController.Action.Install);
            var downloader = Downloader.GetDownloader(_session, CancellationToken.None).Result;
            long mostDownloaded = 0;
            // The lock guards mostDownloaded against handler calls from more than one thread.
            // Keeping the largest value seen makes the check independent of the order in which
            // events arrive.
            downloader.DownloadProgressChanged += (s, e) => { lock (this) { mostDownloaded = Math.Max(mostDownloaded, e.DownloadedBytes); } };

            Assert.True(downloader.Download(CancellationToken.None));

            Assert.Equal(6, _session.Config.RequiredFiles.Count);
            Assert.All(_session.Config.RequiredFiles, file => Assert.True(file.Validate(_session.GetDownloadCachePath(file.FileName))));
            // The largest reported count must equal exactly TotalDownloadSize, the sum of all six
            // required files' sizes.
            Assert.Equal(_session.Config.TotalDownloadSize, mostDownloaded);
        }

        [Fact]
        public void AFileThatDoesNotMatchTheConfigFailsTheDownloadAndIsNotKept()
        {
            // Overwriting the served redistributable gives it contents that differ from what the
            // config lists for it.
            _world.Write(SetupWorld.Redistributable, "#!/bin/sh\nexit 1  \n");

            Assert.False(Download());
            Assert.False(File.Exists(_session.GetDownloadCachePath(SetupWorld.Redistributable)));
        }

        [Fact]
        public void AValidCachedFileIsReusedWithoutARequest()
        {
            Assert.True(Download());
            // Clearing the request log after the first run leaves only the second run's requests.
            _world.Server.Requests.Clear();

            Assert.True(Download());
            // The config is fetched again, but no setup file is requested, because every cached
            // copy still validates.
            Assert.Equal(new[] { "config.json" }, _world.Server.Requests);
        }

        [Fact]
        public void WithASourceFolderNothingIsRequested()
        {
            // With /source naming the served folder, files are read from that folder. The server
            // sees only the config request, and no copy of the redistributable reaches the cache.
            Assert.True(Download("/source", _world.Server.Folder));
            Assert.Equal(new[] { "config.json" }, _world.Server.Requests);
            Assert.False(File.Exists(_session.GetDownloadCachePath(SetupWorld.Redistributable)));
        }
    }
}
