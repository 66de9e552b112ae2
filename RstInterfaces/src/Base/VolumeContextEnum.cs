/*
 * Volume action contexts with values 0 (Rename) to 8 (Rebuild); the last three members alias
 * earlier ones, for example WriteCache equals ChangeCacheMode, 5.
 */
namespace RstInterfaces.Base
{
    public enum VolumeContextEnum
    {
        Rename,
        Initialize,
        Verify,
        Delete,
        IncreaseVolumeSize,
        ChangeCacheMode,
        ChangeRaidType,
        MarkAsNormal,
        Rebuild,
        DeleteVolume = Delete,
        IncreaseSize = IncreaseVolumeSize,
        WriteCache = ChangeCacheMode,
    }
}
