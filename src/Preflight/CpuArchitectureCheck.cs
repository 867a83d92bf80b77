/*
 * Passes when the native helper reports SSE4.2 or later. When the native library can't be found,
 * the check fails and the error shown changes from the unsupported-CPU screen to
 * InstallFailedAVErrorContent.
 */
using System;
using Daybreak.Core;
using Dawn.Gooey;

namespace Dawn.Preflight
{
    internal class CpuArchitectureCheck : PreflightCheck
    {
        /// <summary>
        /// Static, so a load failure stays recorded for every later instance; ErrorPanel only
        /// reflects it when read after RunCheck.
        /// </summary>
        static bool LoadedDll = true;

        public override ErrorPanel ErrorPanel
        {
            get
            {
                if (!LoadedDll)
                {
                    return new InstallFailedAVErrorContent().GetPanel();
                }

                return new UnsupportedCpuErrorContent().GetPanel();
            }
        }

        protected override bool RunCheckImpl()
        {
            try
            {
                return Native.IsSSE42OrLater();
            }
            catch (DllNotFoundException)
            {
                LoadedDll = false;
                return false;
            }
        }
    }
}
