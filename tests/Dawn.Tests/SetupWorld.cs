/*
 * Builds a local setup server for tests. FileServer serves a temporary folder over HTTP on a
 * loopback port from a background thread and records each requested path. SetupWorld fills that
 * folder with one zip per application, a shell-script redistributable and a config.json that gives
 * each file's size and SHA-256 hash. It then points the global Settings.ServerAddress at the
 * server. The files must be written before Entry reads them back to measure and hash them, so
 * config.json is written last. Dispose closes the listener and deletes both the served folder and
 * the install folder.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;

// The tests share the emulated registry, the download cache and Settings.ServerAddress.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Dawn.Tests
{
    /// <summary>
    /// Serves a folder over HTTP on this machine, as the vendor's servers do, and records each
    /// requested path.
    /// </summary>
    public sealed class FileServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        public string Folder { get; } = TempFolder();
        public string Address { get; } = $"http://127.0.0.1:{FreePort()}/";
        /// <summary>
        /// The serving thread adds to this list under a lock on the list itself.
        /// </summary>
        public List<string> Requests { get; } = new List<string>();

        public FileServer()
        {
            _listener.Prefixes.Add(Address);
            _listener.Start();
            // A background thread does not keep the test process alive once the tests finish.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    // GetContext blocks until a request arrives and throws once Dispose closes the
                    // listener, which ends the loop.
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                // The URL path without its leading slash names a file relative to Folder, so
                // "/config.json" maps to "config.json".
                var name = context.Request.Url.AbsolutePath.TrimStart('/');
                lock (Requests)
                {
                    Requests.Add(name);
                }
                var path = Path.Combine(Folder, name);
                if (File.Exists(path))
                {
                    var bytes = File.ReadAllBytes(path);
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    // A missing file is still recorded in Requests before it is answered with 404.
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }

        public static int FreePort()
        {
            // Binding to port 0 lets the system choose an unused port, and the probe is stopped so
            // HttpListener can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public static string TempFolder()
        {
            var path = Path.Combine(Path.GetTempPath(), "dawn-test-" + Path.GetRandomFileName());
            Directory.CreateDirectory(path);
            return path;
        }

        public void Dispose()
        {
            _listener.Close();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// A served setup config: the five applications that ConfigGestaltCheck asks for, each one zip
    /// chunk holding its manifest and a payload, and one redistributable, a script that records
    /// its arguments beside itself. Sessions made here install into a temporary folder.
    /// </summary>
    public sealed class SetupWorld : IDisposable
    {
        public static readonly string[] Applications = { "oculus-librarian", "oculus-runtime", "oculus-drivers", "oculus-home", "oculus-client" };

        public const string Redistributable = "redist.sh";

        public FileServer Server { get; } = new FileServer();
        /// <summary>
        /// The trailing separator is part of the value handed to each session.
        /// </summary>
        public string InstallPath { get; } = FileServer.TempFolder() + Path.DirectorySeparatorChar;

        public SetupWorld()
        {
            // Each application gets one chunk, such as "oculus-home.0.zip", holding a manifest
            // with the same name and version and a payload.txt containing the name. Zip runs
            // before Entry, so the hash covers the finished archive.
            var applications = Applications.Select(name => new
            {
                canonicalName = name,
                version = "1.2.3",
                files = new[] { Entry(Zip(name + ".0.zip", new Dictionary<string, string>
                {
                    { "manifest.json", JsonConvert.SerializeObject(new { canonicalName = name, version = "1.2.3" }) },
                    { "payload.txt", name },
                })) },
            });
            // The script writes its arguments to a file named after itself plus ".ran", so a run
            // with "/quiet" leaves "/quiet" in redist.sh.ran.
            var redist = Entry(Write(Redistributable, "#!/bin/sh\necho \"$@\" > \"$0.ran\"\n"));
            var config = new
            {
                gestalt = 2,
                totalInstallSize = 1000,
                requiredDiskSpace = 2000,
                applications,
                redistributables = new[] { new { id = "redist", displayName = "Redistributable", fileName = redist.fileName, fileSize = redist.fileSize, sha256 = redist.sha256, arguments = "/quiet" } },
            };
            File.WriteAllText(Path.Combine(Server.Folder, "config.json"), JsonConvert.SerializeObject(config));
            // This global setting is one reason why test parallelization is disabled.
            Settings.ServerAddress = Server.Address;
        }

        /// <summary>
        /// A session whose config has arrived, installing into InstallPath.
        /// </summary>
        public DawnSession Session(DawnController.Action action, params string[] args)
        {
            var session = new DawnSession(Flags.Parse(args), action) { InstallPath = InstallPath };
            session.AwaitConfig();
            return session;
        }

        public string Write(string name, string content)
        {
            // An existing file of the same name is overwritten. The name is returned so the call
            // can nest inside Entry.
            File.WriteAllText(Path.Combine(Server.Folder, name), content);
            return name;
        }

        private string Zip(string name, Dictionary<string, string> entries)
        {
            using (var zip = ZipFile.Open(Path.Combine(Server.Folder, name), ZipArchiveMode.Create))
            {
                foreach (var entry in entries)
                {
                    // Disposing each writer flushes its text into the entry before the archive is
                    // closed.
                    using (var writer = new StreamWriter(zip.CreateEntry(entry.Key).Open()))
                    {
                        writer.Write(entry.Value);
                    }
                }
            }
            return name;
        }

        private FileEntry Entry(string name)
        {
            // Size and hash are taken from the bytes on disk, so they match exactly what the
            // server sends.
            var bytes = File.ReadAllBytes(Path.Combine(Server.Folder, name));
            using (var sha = SHA256.Create())
            {
                // Each byte becomes two lower-case hex digits, so the hash is 64 characters long.
                return new FileEntry { fileName = name, fileSize = bytes.Length, sha256 = string.Concat(sha.ComputeHash(bytes).Select(b => b.ToString("x2"))) };
            }
        }

        /// <summary>
        /// JsonConvert serializes these public fields under their own lower-case names, which
        /// become the fileName, fileSize and sha256 keys in the config.
        /// </summary>
        private class FileEntry
        {
            public string fileName;
            public long fileSize;
            public string sha256;
        }

        public static void MakeExecutable(string path)
        {
            // WaitForExit ensures the mode change is done before the caller runs the file.
            Process.Start("chmod", $"+x \"{path}\"").WaitForExit();
        }

        public void Dispose()
        {
            Server.Dispose();
            // A session may already have removed the install folder, so the delete runs only if
            // the folder still exists.
            if (Directory.Exists(InstallPath))
            {
                Directory.Delete(InstallPath, true);
            }
        }
    }
}
