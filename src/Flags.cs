using System;
using System.Reflection;

namespace Dawn
{
    /// <summary>
    /// The command line, in the switch form that the uninstall entry writes (/uninstall, /repair).
    /// </summary>
    public class Flags
    {
        public bool UninstallMode { get; private set; }
        public bool RepairMode { get; private set; }
        public bool RepairRuntimeOnly { get; private set; }
        public bool UnattendedMode { get; private set; }
        public bool DiagnosticMode { get; private set; }
        public bool BypassHotfixCheck { get; private set; }
        public string SourceFolder { get; private set; }
        public string DriveLetterOverride { get; private set; }

        /// <summary>
        /// Full path of the running exe, which the uninstaller step copies into the install folder.
        /// </summary>
        public string SetupPath { get; private set; }

        /// <summary>
        /// Returns null on an unknown switch, or on a switch that is missing its value.
        /// </summary>
        public static Flags Parse(string[] args)
        {
            var flags = new Flags { SetupPath = Assembly.GetExecutingAssembly().Location };
            for (var i = 0; i < args.Length; i++)
            {
                switch (args[i].ToLowerInvariant())
                {
                    case "/uninstall":
                        flags.UninstallMode = true;
                        break;
                    case "/repair":
                        flags.RepairMode = true;
                        break;
                    case "/repairruntime":
                        flags.RepairRuntimeOnly = true;
                        break;
                    case "/unattended":
                        flags.UnattendedMode = true;
                        break;
                    case "/diagnostic":
                        flags.DiagnosticMode = true;
                        break;
                    case "/bypasshotfixcheck":
                        flags.BypassHotfixCheck = true;
                        break;
                    case "/source":
                        if (++i == args.Length)
                        {
                            return null;
                        }
                        flags.SourceFolder = args[i];
                        break;
                    case "/drive":
                        // A drive letter, with or without the colon: D or D:
                        if (++i == args.Length || args[i].TrimEnd(':').Length != 1 || !char.IsLetter(args[i][0]))
                        {
                            return null;
                        }
                        flags.DriveLetterOverride = args[i].Substring(0, 1).ToUpperInvariant();
                        break;
                    default:
                        return null;
                }
            }
            return flags;
        }
    }
}
