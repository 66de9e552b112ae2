/*
 * A poller whose Start takes one argument of contravariant type T.
 */
namespace RstInterfaces.ActivityManagement
{
    public interface IPolling<in T> : IPollingBase
    {
        void Start(T t);
    }
}
