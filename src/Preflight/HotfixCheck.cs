/*
 * On Windows version 6.1, passes only when WMI's Win32_QuickFixEngineering lists both required
 * hotfix IDs. Every other version, and any session with the bypass flag, passes at once without
 * querying.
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
    private readonly DawnSession _session;

    public HotfixCheck(DawnSession session) { _session = session; }

    protected override bool RunCheckImpl()
    {
      if (_session.Flags.BypassHotfixCheck)
      {
        return true;
      }

      // Only Windows 7 needs hotfixes installed first.
      var version = Environment.OSVersion.Version;
      if (version.Major != 6 || version.Minor != 1)
      {
        return true;
      }

      using var search = new ManagementObjectSearcher(
        $"SELECT * FROM Win32_QuickFixEngineering WHERE HotFixID = \"{DirectXHotfixId}\" OR HotFixID = \"{Sha2HotfixId}\"");
      using var hotfixes = search.Get();
      // Both IDs must be found: a result holding just one of them counts 1 and fails.
      return hotfixes.Count == 2;
    }

    public override ErrorPanel ErrorPanel => new MissingHotfixesErrorContent().GetPanel();
  }
}
