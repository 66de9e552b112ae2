namespace Interfaces.Core
{
    /// <summary>
    /// Win32 result codes.
    /// </summary>
    public enum WindowsError
    {
        Success = 0
    }

    /// <summary>
    /// A directory created with restricted access.
    /// </summary>
    public interface ISecureDirectory
    {
        string Path { get; }
    }
}
