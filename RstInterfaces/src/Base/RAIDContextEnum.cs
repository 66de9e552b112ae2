/*
 * Three RAID flow steps with values 0 to 2; every other member aliases one of them, for example
 * ChooseVolumeProperties equals Configuration, 1.
 */
namespace RstInterfaces.Base
{
    public enum RAIDContextEnum
    {
        Selection,
        Configuration,
        Confirmation,
        SelectType = Selection,
        SelectRAIDType = Selection,
        Configure = Configuration,
        ManageAvailableDisks = Configuration,
        ChooseVolumeProperties = Configuration,
        Summary = Confirmation,
    }
}
