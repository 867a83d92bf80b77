/*
 * Fails when the 64-bit RunOnce registry key holds an OVRDisplayReboot value, with or without a
 * leading asterisk, which marks a pending restart. A missing key counts as no pending restart.
 */
using System.Management;
using Daybreak.Core;
using Dawn;
using Dawn.Gooey;
using Daybreak.Win32;
using Microsoft.Win32;

namespace Dawn.Preflight
{
  public class RebootScheduledCheck : PreflightCheck
  {
    protected override bool RunCheckImpl()
    {
      using (var localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
      {
        using (var runOnceKey =
          localMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\RunOnce"))
        {
          var present = false;
          if (runOnceKey != null)
          {
            present = runOnceKey.GetValue("*OVRDisplayReboot") != null ||
                      runOnceKey.GetValue("OVRDisplayReboot") != null;
          }

          // The result is inverted: finding either value fails the check.
          return !present;
        }
      }
    }

    public override ErrorPanel ErrorPanel => new RebootNeededErrorContent().GetPanel();
  }
}
