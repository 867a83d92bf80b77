/*
 * Owns one IpcConnection for its whole lifetime, always connected through the fixed pipe name
 * "OafIPC", and passes log requests over it. The owner disposes it, which disposes the connection.
 */
using Daybreak.Core;
using Daybreak.IPC;
using System;

namespace Dawn
{
    /// <summary>
    /// IPC client of the runtime service, used to learn when the service has finished starting.
    /// </summary>
    public class DawnOafConnector : IDisposable
    {
        private const string PipeName = "OafIPC";

        private readonly IpcConnection _connection = new IpcConnection();

        public bool Connect()
        {
            return _connection.Connect(PipeName);
        }

        public bool IsConnected()
        {
            return _connection.IsConnected;
        }

        /// <summary>
        /// Returns the same instance this object disposes, so callers must not use it after
        /// Dispose.
        /// </summary>
        public IpcConnection GetConnection()
        {
            return _connection;
        }

        public void RequestLogEvent(Lumberjack.Severity severity, string source, string message, bool flush, string extra, Action<bool, bool, IpcError> reply)
        {
            // The severity is sent as the enum's integer value; reply is passed straight to the
            // connection.
            _connection.SendLogRequest((int)severity, source, message, flush, extra, reply);
        }

        public void Dispose()
        {
            _connection.Dispose();
        }
    }
}
