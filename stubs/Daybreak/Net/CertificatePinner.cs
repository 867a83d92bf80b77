// Stand-in for the maker's shared library: on Windows it pins the TLS certificates of the
// vendor's servers; the stand-in servers here are plain HTTP, so it does nothing.
namespace Daybreak.Net
{
    public static class CertificatePinner
    {
        public static void Initialise()
        {
        }
    }
}
