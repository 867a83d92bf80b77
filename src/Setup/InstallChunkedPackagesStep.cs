/*
 * Installs each package in the config by extracting its zip chunk files into Support/<package>
 * under the install folder. It then copies the package's manifest to Manifests/<package>.json;
 * removal deletes both of these. The step is worth 81 percent of overall progress, and progress
 * moves forward once for each finished chunk, counted across all packages. A failure in a critical
 * package ends the install with false. Any other failure is logged and the loop moves on to the
 * next package, leaving behind whatever that package had already extracted.
 */
using Daybreak.Bootstrap.Models;
using Daybreak.Core;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;

namespace Dawn.Setup
{
    public class InstallChunkedPackagesStep : SetupStep
    {
        public override int PercentOfTotalSetup { get { return 81; } }

        private string ManifestsPath { get { return Path.Combine(_session.InstallPath, "Manifests"); } }

        public InstallChunkedPackagesStep(DawnSession session, CancellationToken token, InstallProgressTracker tracker) : base(session, token, tracker)
        { }

        protected override bool InstallImpl()
        {
            // The total covers the chunks of every package, so the fraction spans the whole step.
            // For packages with 3 and 1 files, total is 4, and after the second chunk the fraction
            // is 2/4.
            var total = _session.Config.Applications.Sum(a => a.Files.Count);
            var done = 0;

            foreach (var application in _session.Config.Applications)
            {
                Lumberjack.Log(Lumberjack.Severity.Debug, $"Installing package '{application.CanonicalName}' {application.Version}.");
                try
                {
                    // The callback captures done and increments it before reporting, so the first
                    // report is 1/total and the count carries on from one package to the next.
                    InstallPackage(application, () => _tracker.UpdateStepComplete((ulong)++done, (ulong)total));
                }
                catch (Exception e)
                {
                    // Only packages on the critical list stop the loop. Any exception,
                    // cancellation included, reaches this check.
                    if (Dawn.Constants.Librarian.CriticalPackages.Contains(application.CanonicalName))
                    {
                        Lumberjack.Log(Lumberjack.Severity.Error, $"Error installing critical package '{application.CanonicalName}': {e}");
                        return false;
                    }

                    Lumberjack.Log(Lumberjack.Severity.Warning, $"Skipping package '{application.CanonicalName}' after error: {e}");
                }
            }

            return true;
        }

        private void InstallPackage(Application application, Action chunkDone)
        {
            // An empty file name gives the package's own folder, Support/<package>.
            var supportPath = _session.GetSupportPath(application.CanonicalName, "");
            Directory.CreateDirectory(supportPath);

            foreach (var file in application.Files)
            {
                // Checked once before each chunk is opened, so a cancel takes effect between
                // chunks rather than partway through one.
                _token.ThrowIfCancellationRequested();

                // As for redistributables, a source folder replaces the download cache.
                var chunkPath = _session.Flags.SourceFolder != null
                    ? Path.Combine(_session.Flags.SourceFolder, file.FileName)
                    : _session.GetDownloadCachePath(file.FileName);

                using (var archive = ZipFile.OpenRead(chunkPath))
                {
                    foreach (var entry in archive.Entries)
                    {
                        // FullName keeps the entry's relative folders inside the package folder.
                        var destination = Path.Combine(supportPath, entry.FullName);

                        // Entries with an empty name are folders.
                        if (entry.Name.Length == 0)
                        {
                            Directory.CreateDirectory(destination);
                            continue;
                        }

                        // Creates the parent folder even when the archive has no folder entry for
                        // it, or lists that entry after the file.
                        Directory.CreateDirectory(Path.GetDirectoryName(destination));
                        // Overwriting lets a retry, or a later chunk, replace files already on
                        // disk.
                        entry.ExtractToFile(destination, overwrite: true);
                    }
                }

                // Reports progress only after every entry of the chunk has been written.
                chunkDone();
            }

            Directory.CreateDirectory(ManifestsPath);
            // The manifest must be among the extracted files. If it is missing, File.Copy throws
            // and the package is handled as a failed one.
            File.Copy(Path.Combine(supportPath, Dawn.Constants.Librarian.ManifestFilename),
                Path.Combine(ManifestsPath, application.CanonicalName + ".json"), overwrite: true);
        }

        /// <summary>
        /// Works from the installed manifests, since an uninstall may have no config. The config's
        /// packages, when there is one, are added so that a rollback also removes a package that
        /// failed before its manifest was written. Keeps going after a failure.
        /// </summary>
        protected override bool UninstallImpl()
        {
            // Each manifest's file name, without the extension, is the package name.
            var packages = Directory.Exists(ManifestsPath)
                ? Directory.GetFiles(ManifestsPath, "*.json").Select(Path.GetFileNameWithoutExtension)
                : Enumerable.Empty<string>();
            if (_session.Config != null)
            {
                // Union drops duplicates, so a package that appears in both lists is removed once.
                packages = packages.Union(_session.Config.Applications.Select(a => a.CanonicalName));
            }

            var result = true;
            // The list of names is fixed here, before any file is deleted.
            foreach (var package in packages.ToList())
            {
                Lumberjack.Log(Lumberjack.Severity.Debug, $"Removing package '{package}'.");
                try
                {
                    var supportPath = _session.GetSupportPath(package, "");
                    if (Directory.Exists(supportPath))
                    {
                        Directory.Delete(supportPath, recursive: true);
                    }
                    var manifest = Path.Combine(ManifestsPath, package + ".json");
                    if (File.Exists(manifest))
                    {
                        File.Delete(manifest);
                    }
                }
                catch (Exception e)
                {
                    Lumberjack.Log(Lumberjack.Severity.Error, $"Error removing package '{package}': {e}");
                    // Marks the step as failed but carries on with the remaining packages.
                    result = false;
                }
            }

            return result;
        }
    }
}
