/*
 * Forwards each storage action to the service through one generic Send. Each public method passes
 * its own name and arguments. Send finds the matching IRstActions method by name and argument
 * count, reads its ActionSignature attribute and joins the tokens with '@'. It then calls
 * InvokeAction on an action source fetched anew for each call. Any exception from that call is
 * wrapped in RstErrorException.
 */
using RST.Errors;
using RstHsaMwRpcClientInterface;
using RST.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace RST.Actions
{
    /// <summary>
    /// Sends each action to the service as its signature tokens joined with '@' and its arguments;
    /// the service's result is returned as it is (0 is success).
    /// </summary>
    public class RstActions : IRstActions
    {
        /// <summary>
        /// Kept as a factory, so Send asks for the current source on every action instead of
        /// holding one instance.
        /// </summary>
        private readonly Func<IRstActionSource> _source;

        public RstActions(Func<IRstActionSource> source)
        {
            _source = source;
        }

        /// <summary>
        /// The two EnableOptane overloads differ in argument count, which is what lets Send tell
        /// them apart.
        /// </summary>
        public uint EnableOptane(uint slowDiskId, uint fastDiskId) => Send(nameof(EnableOptane), slowDiskId, fastDiskId);
        public uint EnableOptane() => Send(nameof(EnableOptane));
        public uint DisableOptane() => Send(nameof(DisableOptane));
        /// <summary>
        /// disksIds travels as a single List element inside Send's object array, so it counts as
        /// one argument.
        /// </summary>
        public uint VolumeCreateFromDisks(String volumeName, UInt64 volumeSizeBytes, List<UInt32> disksIds, UInt32 sourceDisk, RaidLevelEnum raidLevel, StripSizeEnum stripSize) => Send(nameof(VolumeCreateFromDisks), volumeName, volumeSizeBytes, disksIds, sourceDisk, raidLevel, stripSize);
        public uint VolumeCreateFromArray(String volumeName, UInt64 volumeSizeBytes, UInt32 arrayId, RaidLevelEnum raidLevel, StripSizeEnum stripSize) => Send(nameof(VolumeCreateFromArray), volumeName, volumeSizeBytes, arrayId, raidLevel, stripSize);
        public uint VolumeCreateIrrt(String volumeName, UInt64 volumeSizeBytes, List<UInt32> disksIds, UInt32 sourceDisk, UInt32 masterDisk, RaidLevelEnum raidLevel, StripSizeEnum stripSize, IrrtSyncSettingEnum syncSetting) => Send(nameof(VolumeCreateIrrt), volumeName, volumeSizeBytes, disksIds, sourceDisk, masterDisk, raidLevel, stripSize, syncSetting);
        public uint VolumeDelete(UInt32 volumeId) => Send(nameof(VolumeDelete), volumeId);
        public uint VolumeSetCachePolicy(UInt32 volumeId, VolumeCachePolicyEnum cachePolicy) => Send(nameof(VolumeSetCachePolicy), volumeId, cachePolicy);
        public uint VolumeInitialize(UInt32 volumeId) => Send(nameof(VolumeInitialize), volumeId);
        public uint VolumeRename(UInt32 volumeId, String volumeNewName) => Send(nameof(VolumeRename), volumeId, volumeNewName);
        public uint SetLpmStatus(bool status) => Send(nameof(SetLpmStatus), status);
        public uint MarkAsSpare(UInt32 diskId) => Send(nameof(MarkAsSpare), diskId);
        public uint MarkAsAvailable(UInt32 diskId) => Send(nameof(MarkAsAvailable), diskId);
        public uint InitiateReboot() => Send(nameof(InitiateReboot));
        public uint VolumeVerify(UInt32 volumeId, bool repair) => Send(nameof(VolumeVerify), volumeId, repair);
        public uint ClearMetadata(UInt32 diskId) => Send(nameof(ClearMetadata), diskId);
        public uint VolumeExpand(UInt32 volumeId, UInt64 newSizeMB) => Send(nameof(VolumeExpand), volumeId, newSizeMB);
        public uint ArrayAddDisksToArray(UInt32 arrayId, List<UInt32> disksIds) => Send(nameof(ArrayAddDisksToArray), arrayId, disksIds);
        /// <summary>
        /// The arguments must follow the interface parameter order, because they are sent
        /// positionally alongside the signature.
        /// </summary>
        public uint VolumeRaidLevelModify(UInt32 volumeId, StripSizeEnum newStripSize, RaidLevelEnum newRaidLevel, UInt64 newSizeInBytes, List<UInt32> disksIds) => Send(nameof(VolumeRaidLevelModify), volumeId, newStripSize, newRaidLevel, newSizeInBytes, disksIds);
        public uint DiskSetCacheBufferFlushSetting(UInt32 physicalDriveId, bool bufferFlushingSetting) => Send(nameof(DiskSetCacheBufferFlushSetting), physicalDriveId, bufferFlushingSetting);
        public uint DiskSetWriteCachingPolicySetting(UInt32 physicalDriveId, bool writeCachingPolicySetting) => Send(nameof(DiskSetWriteCachingPolicySetting), physicalDriveId, writeCachingPolicySetting);
        public uint RebuildOnHotInsertSetState(UInt32 controllerId, bool enable) => Send(nameof(RebuildOnHotInsertSetState), controllerId, enable);
        public uint VolumeIrrtMountPartner(UInt32 volumeId) => Send(nameof(VolumeIrrtMountPartner), volumeId);
        public uint VolumeIrrtUnMountPartner(UInt32 volumeId) => Send(nameof(VolumeIrrtUnMountPartner), volumeId);
        public uint VolumeIrrtSwapDisks(UInt32 volumeId) => Send(nameof(VolumeIrrtSwapDisks), volumeId);
        public uint VolumeIrrtSetManualSync(UInt32 volumeId) => Send(nameof(VolumeIrrtSetManualSync), volumeId);
        public uint VolumeIrrtSetAutomaticSync(UInt32 volumeId) => Send(nameof(VolumeIrrtSetAutomaticSync), volumeId);
        public uint VolumeConvertIrrtToRaid1(UInt32 volumeId) => Send(nameof(VolumeConvertIrrtToRaid1), volumeId);
        public uint VolumeConvertRaid1ToIrrt(UInt32 volumeId, IrrtSyncSettingEnum syncSetting, UInt32 masterDiskId) => Send(nameof(VolumeConvertRaid1ToIrrt), volumeId, syncSetting, masterDiskId);
        public uint VolumeRebuild(UInt32 volumeId, UInt32 diskId) => Send(nameof(VolumeRebuild), volumeId, diskId);
        public uint VolumeMarkAsNormal(UInt32 volumeId) => Send(nameof(VolumeMarkAsNormal), volumeId);
        public uint VolumeCancelVerify(UInt32 volumeId) => Send(nameof(VolumeCancelVerify), volumeId);
        public uint VolumeIrrtSync(UInt32 volumeId) => Send(nameof(VolumeIrrtSync), volumeId);
        public uint VolumeSetCacheBufferFlushSetting(UInt32 VolumeId, Boolean bufferFlushSetting) => Send(nameof(VolumeSetCacheBufferFlushSetting), VolumeId, bufferFlushSetting);
        public uint DiskResetSmartEvent(UInt32 DiskId) => Send(nameof(DiskResetSmartEvent), DiskId);
        public uint DiskIntelHdSubClassCodeSwitch(UInt32 DiskId) => Send(nameof(DiskIntelHdSubClassCodeSwitch), DiskId);
        public uint EnableOptaneWithMode(UInt32 slowDiskId, UInt32 fastDiskId, NgsaFileCacheModeEnum ngsaFcMode) => Send(nameof(EnableOptaneWithMode), slowDiskId, fastDiskId, ngsaFcMode);
        public uint DiskMarkAsNormal(UInt32 DiskId) => Send(nameof(DiskMarkAsNormal), DiskId);
        public uint VmdRemapControllerAll() => Send(nameof(VmdRemapControllerAll));
        public uint VmdRemapControllerAllRevert() => Send(nameof(VmdRemapControllerAllRevert));
        public uint DisableOptaneWithForce() => Send(nameof(DisableOptaneWithForce));
        public uint ResetPersistentEvents(PersistentEventsEnum persistentEvent) => Send(nameof(ResetPersistentEvents), persistentEvent);

        /// <summary>
        /// With no arguments, params gives an empty array, which matches only parameterless
        /// interface methods.
        /// </summary>
        private uint Send(string name, params object[] args)
        {
            // Single throws when no interface method, or more than one, has this name and argument
            // count. Because this lookup runs before the try, such failures are not wrapped in
            // RstErrorException. For example, Send("EnableOptane", 1u, 2u) finds only the
            // two-parameter overload.
            MethodInfo method = typeof(IRstActions).GetMethods().Single(x => x.Name == name && x.GetParameters().Length == args.Length);
            // Tokens ["A", "B"] become "A@B"; a method without the attribute makes this line
            // throw.
            var signature = string.Join("@", method.GetCustomAttribute<ActionSignatureAttribute>().Signature);
            try
            {
                return _source().InvokeAction(signature, args);
            }
            catch (Exception e)
            {
                // The original exception is passed to RstErrorException rather than dropped.
                throw new RstErrorException(e);
            }
        }
    }
}
