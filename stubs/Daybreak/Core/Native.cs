// Stand-in for the maker's shared library: in place of its native CPU probe, reads the CPU
// flags that Linux lists, and assumes a capable CPU where there is no such list.
using System.IO;

namespace Daybreak.Core
{
    public static class Native
    {
        private const string CpuInfo = "/proc/cpuinfo";

        public static bool IsSSE42OrLater()
        {
            return !File.Exists(CpuInfo) || File.ReadAllText(CpuInfo).Contains("sse4_2");
        }
    }
}
