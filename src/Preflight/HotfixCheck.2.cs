/*
 * Requires the two hotfixes named by DirectXHotfixId and Sha2HotfixId, but only on OS version 6.1.
 * It queries WMI's Win32_QuickFixEngineering and passes when both are found. A session flag can
 * bypass the check.
 */
using System;
using System.Management;
using Dawn.Gooey;

namespace Dawn.Preflight
{
    public class HotfixCheck : PreflightCheck
    {
        private const string DirectXHotfixId = "KB2670838";
        private const string Sha2HotfixId = "KB3033929";

        public HotfixCheck(DawnSession session)
        {
            _session = session;
        }

        protected override bool RunCheckImpl()
        {
            // The bypass flag skips both the version test and the WMI query.
            if (_session.Flags.BypassHotfixCheck)
            {
                return true;
            }

            Version osVersion = Environment.OSVersion.Version;
            // Any major.minor other than 6.1 passes without querying; for example, 10.0 returns
            // true here.
            if (osVersion.Major != 6 || osVersion.Minor != 1)
            {
                return true;
            }

            using (var searcher = new ManagementObjectSearcher(new ObjectQuery(
                $"SELECT * FROM Win32_QuickFixEngineering WHERE HotFixID = \"{DirectXHotfixId}\" OR HotFixID = \"{Sha2HotfixId}\"")))
            {
                // The query matches either ID, so exactly two rows means both hotfixes were found;
                // zero or one row fails.
                return searcher.Get().Count == 2;
            }
        }

        public override ErrorPanel ErrorPanel =>
            (new MissingHotfixesErrorContent()).GetPanel();

        private readonly DawnSession _session;
    }
}
