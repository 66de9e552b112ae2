using Newtonsoft.Json.Linq;
using RST.Types;
using RstHsaMwRpcClientInterface;
using System.Collections.Generic;

namespace RST.Data
{
    /// <summary>
    /// Reads the list named after the interface without its leading 'I' ("Disk" for IDisk) and
    /// parses each record into a new Tclass.
    /// </summary>
    public class DataListFactory : IDataListFactory<JObject>
    {
        public List<Tifc> FetchObjectList<Tifc, Tclass>(IRstDataSource source) where Tclass : IRstDataType<JObject>, Tifc, new()
        {
            var list = new List<Tifc>();
            foreach (var record in source.GetObjectList(typeof(Tifc).Name.Substring(1)))
            {
                var item = new Tclass();
                item.Parse(record);
                list.Add(item);
            }
            return list;
        }
    }
}
