// Stand-in for the maker's shared library, and for the runtime service's IPC protocol: one line
// of JSON per request over a named pipe, one line per reply. Where no service listens (as here),
// it just stays unconnected.
using Newtonsoft.Json;
using System;
using System.IO;
using System.IO.Pipes;

namespace Daybreak.IPC
{
    public class IpcConnection : IDisposable
    {
        private const int ConnectTimeoutMilliseconds = 100;

        private NamedPipeClientStream _pipe;
        private StreamReader _reader;
        private StreamWriter _writer;

        public event Action OnConnectionLost;

        public bool IsConnected
        {
            get { return _pipe != null && _pipe.IsConnected; }
        }

        /// <summary>
        /// Connects to the pipe on this machine; false when nobody listens or anything fails.
        /// </summary>
        public bool Connect(string pipeName)
        {
            Dispose();
            try
            {
                _pipe = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut);
                _pipe.Connect(ConnectTimeoutMilliseconds);
                _reader = new StreamReader(_pipe);
                _writer = new StreamWriter(_pipe) { AutoFlush = true };
                return true;
            }
            catch (Exception)
            {
                Dispose();
                return false;
            }
        }

        /// <summary>
        /// Sends a log request and waits for the reply line; reply gets (sent, received, error).
        /// A failure closes the connection and raises OnConnectionLost after the reply.
        /// </summary>
        public void SendLogRequest(int severity, string source, string message, bool flush, string extra, Action<bool, bool, IpcError> reply)
        {
            var sent = false;
            try
            {
                if (!IsConnected)
                {
                    throw new IOException("Not connected to the runtime service.");
                }
                _writer.WriteLine(JsonConvert.SerializeObject(new { request = "log", severity, source, message, flush, extra }));
                sent = true;
                if (_reader.ReadLine() == null)
                {
                    throw new IOException("The runtime service closed the connection.");
                }
            }
            catch (Exception e)
            {
                Dispose();
                reply(sent, false, new IpcError(e.Message, e.HResult));
                OnConnectionLost?.Invoke();
                return;
            }
            reply(true, true, null);
        }

        public void Dispose()
        {
            _pipe?.Dispose();
            _pipe = null;
            _reader = null;
            _writer = null;
        }
    }
}
