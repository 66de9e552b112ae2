namespace Interfaces.Core
{
    /// <summary>
    /// Win32 result codes.
    /// </summary>
    public enum WindowsError
    {
        Success = 0
    }
}
