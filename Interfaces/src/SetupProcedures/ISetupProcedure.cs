namespace Interfaces.SetupProcedures
{
    /// <summary>
    /// Common base of the installer's setup steps.
    /// </summary>
    public interface ISetupProcedure
    {
    }
}
