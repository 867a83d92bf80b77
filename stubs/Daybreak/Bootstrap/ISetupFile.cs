// Stand-in for the maker's shared library: a file that the setup config lists.
namespace Daybreak.Bootstrap
{
    public interface ISetupFile
    {
        string FileName { get; }
        long FileSize { get; }

        /// <summary>
        /// True when the file at path has this file's size and SHA-256.
        /// </summary>
        bool Validate(string path);
    }
}
