using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RST.Types;

namespace RST.Data
{
    /// <summary>
    /// Base of the element records: fills the record's properties from the service's JSON record,
    /// whose keys are the property names; enums are read by name or number.
    /// </summary>
    public abstract class JsonDataObject : IRstDataType<JObject>
    {
        private static readonly JsonSerializer _serializer = new JsonSerializer();

        public void Parse(JObject data)
        {
            using (var reader = data.CreateReader())
            {
                _serializer.Populate(reader, this);
            }
        }
    }
}
