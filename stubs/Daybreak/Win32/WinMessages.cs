// Stand-in for the maker's shared library, and for Windows's registered window messages: gives
// each name a stable number in the registered range; broadcasting only logs, as there are no
// windows here to receive it.
using Daybreak.Core;
using System.Text;

namespace Daybreak.Win32
{
    public static class WinMessages
    {
        /// <summary>
        /// A number from 0xC000 to 0xFFFF, the same for the same name in every process.
        /// </summary>
        public static int RegisterWindowMessage(string name)
        {
            var hash = 2166136261u;
            foreach (var b in Encoding.UTF8.GetBytes(name.ToUpperInvariant()))
            {
                hash = unchecked((hash ^ b) * 16777619u);
            }
            return 0xC000 + (int)(hash % 0x4000);
        }

        public static void BroadcastWindowMessage(int msg)
        {
            Lumberjack.Log(Lumberjack.Severity.Debug, $"Broadcast window message 0x{msg:x4}.");
        }
    }
}
