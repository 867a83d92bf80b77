using System.Configuration;

namespace Dawn
{
    public static class Settings
    {
        /// <summary>
        /// The server that serves the setup config and its files: App.config's ServerAddress,
        /// else this machine.
        /// </summary>
        public static string ServerAddress = ConfigurationManager.AppSettings["ServerAddress"] ?? "http://127.0.0.1:8000/";
    }
}
