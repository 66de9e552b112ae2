/*
 * Pairs a RAID context value with the name of a data template resource.
 */
using RstInterfaces.Base;

namespace RstInterfaces.RAID
{
    public interface IRAIDContext
    {
        string DataTemplateResourceName { get; }
        RAIDContextEnum Context { get; }
    }
}
