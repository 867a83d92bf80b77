// Stand-in for the maker's shared library: the manifest.json that an installed package carries.
namespace Daybreak.Library.Models
{
    public class Manifest
    {
        public string Version { get; set; }
    }
}
