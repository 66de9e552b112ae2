using Newtonsoft.Json.Linq;
using RST.Types;
using RstHsaMwRpcClientInterface;
using System.Collections.Generic;

namespace RST.Data
{
    /// <summary>
    /// Reads the list named after the interface without its leading 'I' ("Disk" for IDisk) and
    /// parses each record into a new TClass.
    /// </summary>
    public class DataListFactory : IDataListFactory<JObject>
    {
        public List<TInterface> FetchObjectList<TInterface, TClass>(IRstDataSource source) where TClass : IRstDataType<JObject>, TInterface, new()
        {
            var list = new List<TInterface>();
            foreach (var record in source.GetObjectList(typeof(TInterface).Name.Substring(1)))
            {
                var item = new TClass();
                item.Parse(record);
                list.Add(item);
            }
            return list;
        }
    }
}
