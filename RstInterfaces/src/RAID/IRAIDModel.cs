/*
 * Contract that reports RAID support and supplies a RAID data model.
 */
using RST.Types;
using RstInterfaces.Components;

namespace RstInterfaces.RAID
{
    public interface IRAIDModel
    {
        IRAIDDataModel GetRAIDDataModel();
        bool IsRAIDSupported();
    }
}
