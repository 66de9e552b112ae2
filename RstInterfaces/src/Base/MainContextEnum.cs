/*
 * Top-level contexts with values 0 to 5 and None set to 6; RAID aliases CreateVolume, whose value
 * is 2.
 */
namespace RstInterfaces.Base
{
    public enum MainContextEnum
    {
        Manage,
        Optane,
        CreateVolume,
        About,
        Performance,
        Settings,
        None = 6,
        RAID = CreateVolume,
    }
}
