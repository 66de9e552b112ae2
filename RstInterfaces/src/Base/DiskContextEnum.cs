/*
 * Disk page contexts with values 0 to 3; the other members are aliases, for example
 * RestartRequired equals RestartAfterSafeDeviceRemoval, both 3.
 */
namespace RstInterfaces.Base
{
    public enum DiskContextEnum
    {
        MarkAsSpare,
        ClearMetadata,
        SafeDeviceRemoval = 2,
        RestartAfterSafeDeviceRemoval = 3,
        ClearMetadataContext = ClearMetadata,
        ClearMetadataDisk = ClearMetadata,
        MarkAsSpareContext = MarkAsSpare,
        RestartRequired = RestartAfterSafeDeviceRemoval,
    }
}
