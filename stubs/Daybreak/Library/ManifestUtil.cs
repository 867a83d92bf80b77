// Stand-in for the maker's shared library: reads a package manifest file.
using Newtonsoft.Json;
using System.IO;

namespace Daybreak.Library.Models
{
    public static class ManifestUtil
    {
        /// <summary>
        /// Reads the manifest JSON at path; settings may be null for the defaults.
        /// </summary>
        public static Manifest Deserialise(JsonSerializerSettings settings, string path)
        {
            return JsonConvert.DeserializeObject<Manifest>(File.ReadAllText(path), settings);
        }
    }
}
