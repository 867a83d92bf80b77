/*
 * Checks the CPU through a native call. The static LoadedDll flag records whether the native
 * library failed to load, and ErrorPanel uses it to choose between a possible antivirus
 * interference panel and an unsupported-CPU panel.
 */
using System;
using Daybreak.Core;
using Dawn.Gooey;

namespace Dawn.Preflight
{
    internal class CpuArchitectureCheck : PreflightCheck
    {
        /// <summary>
        /// Static, so once it is set to false it stays false for every instance for the rest of the
        /// process.
        /// </summary>
        private static bool LoadedDll = true;

        protected override bool RunCheckImpl()
        {
            try
            {
                return Daybreak.Core.Native.IsSSE42OrLater();
            }
            catch (DllNotFoundException)
            {
                // Only DllNotFoundException is caught here; any other exception leaves
                // RunCheckImpl and reaches RunCheck's mixin.
                LoadedDll = false;
                return false;
            }
        }

        public override ErrorPanel ErrorPanel
        {
            get
            {
                if (!LoadedDll)
                {
                    return (new InstallFailedAVErrorContent()).GetPanel();
                }
                return (new UnsupportedCpuErrorContent()).GetPanel();
            }
        }
    }
}
