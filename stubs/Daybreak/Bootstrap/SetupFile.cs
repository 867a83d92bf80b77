// Stand-in for the maker's shared library: a file entry of the setup config.
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Daybreak.Bootstrap.Models
{
    public class SetupFile : ISetupFile
    {
        private string _url;

        [JsonProperty]
        public string FileName { get; set; }

        [JsonProperty]
        public long FileSize { get; set; }

        /// <summary>
        /// SHA-256 of the file in hex, in either case.
        /// </summary>
        [JsonProperty]
        public string Sha256 { get; set; }

        /// <summary>
        /// The file's path on the server; the file name when the config gives none.
        /// </summary>
        [JsonProperty]
        public string Url
        {
            get { return _url ?? FileName; }
            set { _url = value; }
        }

        public bool Validate(string path)
        {
            if (!File.Exists(path) || new FileInfo(path).Length != FileSize)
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
