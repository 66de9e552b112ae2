using System.Threading.Tasks;

namespace RstInterfaces.ActivityManagement
{
    /// <summary>
    /// Interface representing a simple action, with no argument and return value
    /// </summary>
    public interface IAction : ISupportedAction
    {
        /// <summary>
        /// Completes with true on success and false on failure.
        /// </summary>
        Task<bool> InvokeAsync();
    }
}
