namespace RstInterfaces.Main
{
    /// <summary>
    /// Model behind the main window.
    /// </summary>
    public interface IMainModel
    {
    }
}
