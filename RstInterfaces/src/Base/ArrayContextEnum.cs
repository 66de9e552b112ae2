/*
 * Array page contexts; AddDisk and AddVolume alias the values of the longer names.
 */
namespace RstInterfaces.Base
{
    public enum ArrayContextEnum
    {
        AddDiskToArray,
        AddVolumeToArray,
        AddDisk = AddDiskToArray,
        AddVolume = AddVolumeToArray,
    }
}
