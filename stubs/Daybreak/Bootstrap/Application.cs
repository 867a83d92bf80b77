// Stand-in for the maker's shared library: an application (package) of the setup config, made
// of zip chunks.
using System.Collections.Generic;

namespace Daybreak.Bootstrap.Models
{
    public class Application
    {
        public string CanonicalName { get; set; }
        public string Version { get; set; }
        public List<SetupFile> Files { get; set; } = new List<SetupFile>();
    }
}
