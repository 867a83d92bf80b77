// Stand-in for the maker's shared library: a redistributable installer of the setup config.
namespace Daybreak.Bootstrap.Models
{
    public class Redistributable : SetupFile
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }

        /// <summary>
        /// Command-line arguments for the installer.
        /// </summary>
        public string Arguments { get; set; }
    }
}
