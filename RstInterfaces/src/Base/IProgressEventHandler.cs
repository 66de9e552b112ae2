/*
 * Its signature matches EventHandler<uint>, so it can subscribe to ProgressEvent directly.
 */
namespace RstInterfaces.Base
{
    public interface IProgressEventHandler
    {
        void ProgressEventHandler(object sender, uint events);
    }
}
