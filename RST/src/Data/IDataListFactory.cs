/*
 * Reads TInterface lists from an IRstDataSource; TClass must implement IRstDataType<T> and
 * TInterface and have a parameterless constructor.
 */
using RST.Types;
using RstHsaMwRpcClientInterface;
using System.Collections.Generic;

namespace RST.Data
{
    public interface IDataListFactory<T>
    {
        List<TInterface> FetchObjectList<TInterface, TClass>(IRstDataSource source) where TClass : IRstDataType<T>, TInterface, new();
    }
}
