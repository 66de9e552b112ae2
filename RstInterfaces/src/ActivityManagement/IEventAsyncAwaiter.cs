/*
 * Asynchronously awaits an expected RstEvents value; launchToast defaults to true and waitingTime
 * to 5.
 */
using RST.Event;
using System.Threading.Tasks;

namespace RstInterfaces.ActivityManagement
{
    public interface IEventAsyncAwaiter
    {
        Task<bool> WaitOnEvent(RstEvents expectedEvent, bool launchToast = true, uint waitingTime = 5);
    }
}
