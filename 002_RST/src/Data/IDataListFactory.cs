using RST.Types;
using RstHsaMwRpcClientInterface;
using System.Collections.Generic;

namespace RST.Data
{
    /// <summary>
    /// Builds a list of interface-typed objects from a data source, using a concrete type that has
    /// a parameterless constructor.
    /// </summary>
    public interface IDataListFactory<T>
    {
        List<Tifc> FetchObjectList<Tifc, Tclass>(IRstDataSource source) where Tclass : IRstDataType<T>, Tifc, new();
    }
}
