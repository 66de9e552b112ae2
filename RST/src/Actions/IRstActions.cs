/*
 * Lists the storage actions a client can request, and tags each one with the token set that
 * ActionSignatureAttribute.CheckSignature matches against an '@'-separated call string. The first
 * token is the action name followed by a number, from 0 through 41 in declaration order. Each of
 * the other tokens joins a parameter name to a type spelling, in parameter order. Every action
 * returns a UInt32.
 */
using RST.Types;
using System;
using System.Collections.Generic;

namespace RST.Actions
{
    public interface IRstActions
    {
        /// <summary>
        /// A call string for this action must hold all three tokens. The numeric suffix turns the
        /// name token into EnableOptane0, so such a string never satisfies the parameterless
        /// EnableOptane1 entry, whose only token would otherwise be a subset of it.
        /// </summary>
        [ActionSignature("EnableOptane0", "slowDiskIdSystem.UInt32", "fastDiskIdSystem.UInt32")]
        uint EnableOptane(uint slowDiskId, uint fastDiskId);

        [ActionSignature("EnableOptane1")]
        UInt32 EnableOptane();

        [ActionSignature("DisableOptane2")]
        UInt32 DisableOptane();

        /// <summary>
        /// Sizes here are in bytes. The disk list is spelled listUInt32, and each enum parameter is
        /// spelled as enum plus the enum type name. Matching is ordinal and case-sensitive, so a
        /// caller must use these exact spellings.
        /// </summary>
        [ActionSignature("VolumeCreateFromDisks3",  "volumeNamestring", "volumeSizeBytesUInt64", "disksIdslistUInt32", "sourceDiskUInt32", "raidLevelenumRaidLevelEnum", "stripSizeenumStripSizeEnum")]
        UInt32 VolumeCreateFromDisks(String volumeName, UInt64 volumeSizeBytes, List<UInt32> disksIds, UInt32 sourceDisk, RaidLevelEnum raidLevel, StripSizeEnum stripSize);

        /// <summary>
        /// Takes an existing array Id in place of a disk list and a source disk; the remaining
        /// tokens follow the create-from-disks order.
        /// </summary>
        [ActionSignature("VolumeCreateFromArray4", "volumeNamestring", "volumeSizeBytesUInt64", "arrayIdSystem.UInt32", "raidLevelenumRaidLevelEnum", "stripSizeenumStripSizeEnum")]
        UInt32 VolumeCreateFromArray(String volumeName, UInt64 volumeSizeBytes, UInt32 arrayId, RaidLevelEnum raidLevel, StripSizeEnum stripSize);

        /// <summary>
        /// Adds a master disk between the source disk and the RAID level, plus a final sync
        /// setting, to the create-from-disks parameters.
        /// </summary>
        [ActionSignature("VolumeCreateIrrt5", "volumeNamestring", "volumeSizeBytesUInt64", "disksIdslistUInt32", "sourceDiskUInt32", "masterDiskUInt32", "raidLevelenumRaidLevelEnum", "stripSizeenumStripSizeEnum", "syncSettingenumIrrtSyncSettingEnum")]
        UInt32 VolumeCreateIrrt(String volumeName, UInt64 volumeSizeBytes, List<UInt32> disksIds, UInt32 sourceDisk, UInt32 masterDisk, RaidLevelEnum raidLevel, StripSizeEnum stripSize, IrrtSyncSettingEnum syncSetting);

        [ActionSignature("VolumeDelete6", "volumeIdSystem.UInt32")]
        UInt32 VolumeDelete(UInt32 volumeId);

        [ActionSignature("VolumeSetCachePolicy7", "volumeIdSystem.UInt32", "cachePolicyenumVolumeCachePolicyEnum")]
        UInt32 VolumeSetCachePolicy(UInt32 volumeId, VolumeCachePolicyEnum cachePolicy);

        [ActionSignature("VolumeInitialize8", "volumeIdSystem.UInt32")]
        UInt32 VolumeInitialize(UInt32 volumeId);

        [ActionSignature("VolumeRename9", "volumeIdSystem.UInt32", "volumeNewNamestring")]
        UInt32 VolumeRename(UInt32 volumeId, String volumeNewName);

        [ActionSignature("SetLpmStatus10", "statusSystem.Boolean")]
        UInt32 SetLpmStatus(bool status);

        [ActionSignature("MarkAsSpare11", "diskIdSystem.UInt32")]
        UInt32 MarkAsSpare(UInt32 diskId);

        [ActionSignature("MarkAsAvailable12", "diskIdSystem.UInt32")]
        UInt32 MarkAsAvailable(UInt32 diskId);

        [ActionSignature("InitiateReboot13")]
        UInt32 InitiateReboot();

        [ActionSignature("VolumeVerify14", "volumeIdSystem.UInt32", "repairSystem.Boolean")]
        UInt32 VolumeVerify(UInt32 volumeId, bool repair);

        [ActionSignature("ClearMetadata15", "diskIdSystem.UInt32")]
        UInt32 ClearMetadata(UInt32 diskId);

        /// <summary>
        /// The size is in megabytes, unlike the byte sizes of the create actions. The Id token is
        /// volumeIdUInt32, without the System. prefix that most entries use, and this holds through
        /// RebuildOnHotInsertSetState21. The two spellings do not match each other.
        /// </summary>
        [ActionSignature("VolumeExpand16", "volumeIdUInt32", "newSizeMBUInt64")]
        UInt32 VolumeExpand(UInt32 volumeId, UInt64 newSizeMB);

        [ActionSignature("ArrayAddDisksToArray17", "arrayIdUInt32", "disksIdslistUInt32")]
        UInt32 ArrayAddDisksToArray(UInt32 arrayId, List<UInt32> disksIds);

        /// <summary>
        /// Strip size comes before RAID level here, the reverse of the create actions; token order
        /// does not affect matching, but positional calls to the method do.
        /// </summary>
        [ActionSignature("VolumeRaidLevelModify18", "volumeIdUInt32", "newStripSizeenumStripSizeEnum", "newRaidLevelenumRaidLevelEnum", "newSizeInBytesUInt64", "disksIdslistUInt32")]
        UInt32 VolumeRaidLevelModify(UInt32 volumeId, StripSizeEnum newStripSize, RaidLevelEnum newRaidLevel, UInt64 newSizeInBytes, List<UInt32> disksIds);

        /// <summary>
        /// Boolean is spelled without the System. prefix here, while SetLpmStatus10 and
        /// VolumeVerify14 use System.Boolean.
        /// </summary>
        [ActionSignature("DiskSetCacheBufferFlushSetting19", "physicalDriveIdUInt32", "bufferFlushingSettingBoolean")]
        UInt32 DiskSetCacheBufferFlushSetting(UInt32 physicalDriveId, bool bufferFlushingSetting);

        [ActionSignature("DiskSetWriteCachingPolicySetting20", "physicalDriveIdUInt32", "writeCachingPolicySettingBoolean")]
        UInt32 DiskSetWriteCachingPolicySetting(UInt32 physicalDriveId, bool writeCachingPolicySetting);

        [ActionSignature("RebuildOnHotInsertSetState21", "controllerIdUInt32", "enableBoolean")]
        UInt32 RebuildOnHotInsertSetState(UInt32 controllerId, bool enable);

        [ActionSignature("VolumeIrrtMountPartner22", "volumeIdSystem.UInt32")]
        UInt32 VolumeIrrtMountPartner(UInt32 volumeId);

        [ActionSignature("VolumeIrrtUnMountPartner23", "volumeIdSystem.UInt32")]
        UInt32 VolumeIrrtUnMountPartner(UInt32 volumeId);

        [ActionSignature("VolumeIrrtSwapDisks24", "volumeIdSystem.UInt32")]
        UInt32 VolumeIrrtSwapDisks(UInt32 volumeId);

        [ActionSignature("VolumeIrrtSetManualSync25", "volumeIdSystem.UInt32")]
        UInt32 VolumeIrrtSetManualSync(UInt32 volumeId);

        [ActionSignature("VolumeIrrtSetAutomaticSync26", "volumeIdSystem.UInt32")]
        UInt32 VolumeIrrtSetAutomaticSync(UInt32 volumeId);

        [ActionSignature("VolumeConvertIrrtToRaid127", "volumeIdSystem.UInt32")]
        UInt32 VolumeConvertIrrtToRaid1(UInt32 volumeId);

        /// <summary>
        /// The sync setting comes before the master disk Id, the reverse of their order in
        /// VolumeCreateIrrt.
        /// </summary>
        [ActionSignature("VolumeConvertRaid1ToIrrt28", "volumeIdSystem.UInt32", "syncSettingenumIrrtSyncSettingEnum", "masterDiskIdSystem.UInt32")]
        UInt32 VolumeConvertRaid1ToIrrt(UInt32 volumeId, IrrtSyncSettingEnum syncSetting, UInt32 masterDiskId);

        [ActionSignature("VolumeRebuild29", "volumeIdSystem.UInt32", "diskIdSystem.UInt32")]
        UInt32 VolumeRebuild(UInt32 volumeId, UInt32 diskId);

        [ActionSignature("VolumeMarkAsNormal30", "volumeIdSystem.UInt32")]
        UInt32 VolumeMarkAsNormal(UInt32 volumeId);

        [ActionSignature("VolumeCancelVerify31", "volumeIdSystem.UInt32")]
        UInt32 VolumeCancelVerify(UInt32 volumeId);

        [ActionSignature("VolumeIrrtSync32", "volumeIdSystem.UInt32")]
        UInt32 VolumeIrrtSync(UInt32 volumeId);

        /// <summary>
        /// These tokens begin with a capital letter, from the parameter names VolumeId and DiskId,
        /// so volumeIdSystem.UInt32 would not match them.
        /// </summary>
        [ActionSignature("VolumeSetCacheBufferFlushSetting33", "VolumeIdSystem.UInt32", "bufferFlushSettingSystem.Boolean")]
        UInt32 VolumeSetCacheBufferFlushSetting(UInt32 VolumeId, Boolean bufferFlushSetting);

        [ActionSignature("DiskResetSmartEvent34", "DiskIdSystem.UInt32")]
        UInt32 DiskResetSmartEvent(UInt32 DiskId);

        [ActionSignature("DiskIntelHdSubClassCodeSwitch35", "DiskIdSystem.UInt32")]
        UInt32 DiskIntelHdSubClassCodeSwitch(UInt32 DiskId);

        /// <summary>
        /// Carries the same two disk tokens as EnableOptane0 plus a file cache mode; its own name
        /// token keeps the two entries apart.
        /// </summary>
        [ActionSignature("EnableOptaneWithMode36", "slowDiskIdSystem.UInt32", "fastDiskIdSystem.UInt32", "ngsaFcModeenumNgsaFileCacheModeEnum")]
        UInt32 EnableOptaneWithMode(UInt32 slowDiskId, UInt32 fastDiskId, NgsaFileCacheModeEnum ngsaFcMode);

        [ActionSignature("DiskMarkAsNormal37", "DiskIdSystem.UInt32")]
        UInt32 DiskMarkAsNormal(UInt32 DiskId);

        [ActionSignature("VmdRemapControllerAll38")]
        UInt32 VmdRemapControllerAll();

        /// <summary>
        /// VmdRemapControllerAll38 and this Revert39 entry take no parameters, so each matches on
        /// its name token alone.
        /// </summary>
        [ActionSignature("VmdRemapControllerAllRevert39")]
        UInt32 VmdRemapControllerAllRevert();

        [ActionSignature("DisableOptaneWithForce40")]
        UInt32 DisableOptaneWithForce();

        [ActionSignature("ResetPersistentEvents41", "persistentEventenumPersistentEventsEnum")]
        UInt32 ResetPersistentEvents(PersistentEventsEnum persistentEvent);
    }
}
