// Stand-in for the maker's shared library: logs exceptions that nothing else caught.
using System;
using System.Threading.Tasks;

namespace Daybreak.Core
{
    public static class ExceptionHandler
    {
        public static void Initialise()
        {
            AppDomain.CurrentDomain.UnhandledException += (sender, args) =>
                Lumberjack.Log(Lumberjack.Severity.Error, $"Unhandled exception:{Environment.NewLine}{args.ExceptionObject}");
            TaskScheduler.UnobservedTaskException += (sender, args) =>
                Lumberjack.Log(Lumberjack.Severity.Error, $"Unobserved task exception:{Environment.NewLine}{args.Exception}");
        }
    }
}
