namespace Interfaces.Core
{
    /// <summary>
    /// A directory created with restricted access.
    /// </summary>
    public interface ISecureDirectory
    {
        string Path { get; }
    }
}
