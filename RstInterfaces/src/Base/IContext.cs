/*
 * Exposes the name of a data template resource for a content object.
 */
namespace RstInterfaces.Base
{
    public interface IContext
    {
        string DataTemplateResourceName { get; }
    }
}
