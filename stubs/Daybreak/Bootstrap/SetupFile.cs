// Stand-in for the maker's shared library: a file entry of the setup config.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Daybreak.Bootstrap.Models
{
    public class SetupFile : ISetupFile
    {
        public string FileName { get; set; }

        public long FileSize { get; set; }

        /// <summary>
        /// SHA-256 of the file in hex, in either case.
        /// </summary>
        public string Sha256 { get; set; }

        public bool Validate(string path)
        {
            if (new FileInfo(path).Length != FileSize)
            {
                return false;
            }
            using (var stream = File.OpenRead(path))
            using (var sha256 = SHA256.Create())
            {
                var hex = string.Concat(sha256.ComputeHash(stream).Select(b => b.ToString("x2")));
                return string.Equals(hex, Sha256, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
