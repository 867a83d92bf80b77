/*
 * Runs the setup on a single-threaded apartment thread and returns ActualMain's exit code.
 */
using System;

namespace Dawn
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            return DawnController.ActualMain(args);
        }
    }
}
