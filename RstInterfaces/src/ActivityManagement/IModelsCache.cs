using RstInterfaces.Base;

namespace RstInterfaces.ActivityManagement
{
    /// <summary>
    /// The current snapshot of storage models and their volatile data, refreshed on request and on
    /// storage events.
    /// </summary>
    public interface IModelsCache : IModelsSet, IVolatileModelsSet, IRefreshAction, IRstAnyEventHandler
    {
    }
}
