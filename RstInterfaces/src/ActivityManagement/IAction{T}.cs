/*
 * An asynchronous one-argument action; 'in T' makes it contravariant in the argument type.
 */
using System.Threading.Tasks;

namespace RstInterfaces.ActivityManagement
{
    public interface IAction<in T> : ISupportedAction
    {
        Task<bool> InvokeAsync(T args);
    }
}
