/*
 * Converts objects to JSON strings and turns JSON strings back into a given type.
 */
namespace RstInterfaces.Utils
{
    public interface IJsonConverterWrapper
    {
        T Deserialize<T>(string jon);

        string Serialize(object obj);
    }
}
