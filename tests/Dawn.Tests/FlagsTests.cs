/*
 * Checks Flags.Parse: switches are read regardless of case, /source and /drive take the next
 * argument, and a bad argument yields null instead of a Flags object.
 */
using Xunit;

namespace Dawn.Tests
{
    public class FlagsTests
    {
        [Fact]
        public void EverySwitchIsRead()
        {
            var flags = Flags.Parse(new[] { "/Uninstall", "/repair", "/repairruntime", "/unattended", "/diagnostic", "/bypasshotfixcheck", "/source", @"C:\Setup Files", "/drive", "d:" });

            Assert.True(flags.UninstallMode && flags.RepairMode && flags.RepairRuntimeOnly && flags.UnattendedMode && flags.DiagnosticMode && flags.BypassHotfixCheck);
            Assert.Equal(@"C:\Setup Files", flags.SourceFolder);
            // The drive argument "d:" becomes the single upper-case letter "D".
            Assert.Equal("D", flags.DriveLetterOverride);
            Assert.EndsWith("OculusSetup.exe", flags.SetupPath);
        }

        [Fact]
        public void ABadArgumentGivesNull()
        {
            // An unknown switch, a /source with no folder after it, and a two-letter /drive value
            // each give null.
            Assert.Null(Flags.Parse(new[] { "/reinstall" }));
            Assert.Null(Flags.Parse(new[] { "/unattended", "/source" }));
            Assert.Null(Flags.Parse(new[] { "/drive", "DE" }));
        }
    }
}
