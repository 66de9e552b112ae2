/*
 * Contract for an awaitable delay that takes an int timeout.
 */
using System.Threading.Tasks;

namespace RstInterfaces.Utils
{
    public interface ITaskWrapper
    {
        Task Delay(int timeout);
    }
}
