/*
 * A poller whose Start takes no argument; stopping and progress come from IPollingBase.
 */
namespace RstInterfaces.ActivityManagement
{
    public interface IPolling : IPollingBase
    {
        void Start();
    }
}
