// Stand-in for the maker's shared library: an error of the IPC connection to the runtime service.
namespace Daybreak.IPC
{
    public class IpcError
    {
        public string Description { get; }
        public int ErrorCode { get; }

        internal IpcError(string description, int errorCode)
        {
            Description = description;
            ErrorCode = errorCode;
        }
    }
}
