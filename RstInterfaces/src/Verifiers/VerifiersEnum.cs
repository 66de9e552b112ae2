/*
 * Lists the verifier kinds as integer values 0 to 25, followed by alternate names that resolve to
 * those same values, so any of several spellings identifies one verifier.
 */
namespace RstInterfaces.Verifiers
{
    public enum VerifiersEnum
    {
        /// <summary>
        /// Values from here through OptaneReEnable come from position, so inserting or reordering a
        /// member shifts every later value and leaves the trailing number comments wrong; for
        /// example, a new entry placed before OptaneReEnable would make it 24, clashing with
        /// OptaneAvailable.
        /// </summary>
        MarkAsSpare,            // 0
        MarkAsAvailable,        // 1
        VolumeName,             // 2
        ControllerFeature,      // 3
        DiskForRaid,            // 4
        ClearMetadata,          // 5
        DiskAddToArray,         // 6
        ArrayDiskExpansion,     // 7
        DiskCompatibilityWithDiskSet,   // 8
        ChangeRaidType,         // 9
        IncreaseVolumeSize,     // 10
        ModifyCacheMode,        // 11
        ArrayVolumeExpansion,   // 12
        RaidToArrayCompatibilityVerifier,   // 13
        RaidLevelMigration,     // 14
        RAIDCreation,           // 15
        RAIDDataModel,          // 16
        MarkVolumeAsNormal,     // 17
        DiskForVolumeRebuild,   // 18
        VolumeRebuild,          // 19
        MarkDiskAsNormal,       // 20
        VMDRemapping,           // 21
        VMDScheduled,           // 22
        OptaneReEnable,         // 23
        /// <summary>
        /// These two values are explicit, so they keep 24 and 25 whatever happens to the implicit
        /// members above.
        /// </summary>
        OptaneAvailable = 24,
        ChangeModeOnHybridDevice = 25,
        // Names that restate a verifier above; they take its value.
        RAIDVolumeName = VolumeName,
        /// <summary>
        /// Enum.Parse or TryParse on any of these names yields 2, but turning 2 back into text may
        /// give any one of the names sharing it, so callers should compare values rather than
        /// names.
        /// </summary>
        Volume_Name = VolumeName,
        Name = VolumeName,
        NotEmpty = VolumeName,
        ControllerFeatures = ControllerFeature,
        ControllerFeatureVerifier = ControllerFeature,
        ControllerFeaturesSupport = ControllerFeature,
        FEATURE_VERIFIER = ControllerFeature,
        PinningStatusVerifier = ControllerFeature,
        DiskForRAID = DiskForRaid,
        DiskForRaidVerifier = DiskForRaid,
        ClearMetadataVerifier = ClearMetadata,
        ClearDiskMetadata = ClearMetadata,
        DiskToArrayVerifier = DiskAddToArray,
        DiskAdditionToArray = DiskAddToArray,
        ArrayDiskExpansionVerifier = ArrayDiskExpansion,
        ArrayDisksExpansionVerifier = ArrayDiskExpansion,
        DiskCompatibilityWithDisksSet = DiskCompatibilityWithDiskSet,
        DiskCompatibilityWithDisksSetVerifier = DiskCompatibilityWithDiskSet,
        DiskCollectionVerifier = DiskCompatibilityWithDiskSet,
        DiskCompabilityWithRaidDisk = DiskCompatibilityWithDiskSet,
        QuickRaidTransformationPossibility = ChangeRaidType,
        ChangeRaidTypeVerifier = ChangeRaidType,
        ChangeRaidVerifier = ChangeRaidType,
        NormalVolumeExpansion = IncreaseVolumeSize,
        IncreaseVolumeSizeVerifier = IncreaseVolumeSize,
        ArrayVolumeExpansionVerifier = ArrayVolumeExpansion,
        RaidToArrayCompatibility = RaidToArrayCompatibilityVerifier,
        RaidToArray = RaidToArrayCompatibilityVerifier,
        RaidCapacityVerifier = RAIDCreation,
        MarkAsNormalVerifier = MarkVolumeAsNormal,
        Rebuilding_IfDiskIsCompatible = DiskForVolumeRebuild,
        RebuildVerifier = VolumeRebuild,
        VolumeRebuildVerifier = VolumeRebuild,
        SpareDiskReq = MarkAsSpare,
        SpareDiskVerifier = MarkAsSpare,
        AvailableDiskVerifier = MarkAsAvailable,
        VMDRemappingStatus = VMDRemapping,
        VMDRemapRequired = VMDRemapping,
        VMDScheduledOperation = VMDScheduled,
        VMDRemapScheduled = VMDScheduled,
        VMD_REMAP_SCHEDULED = VMDScheduled,
        /// <summary>
        /// A member appended after this one without an explicit value would take VMDScheduled plus
        /// one, which is 23, and collide with OptaneReEnable.
        /// </summary>
        ControllerCommandVerifier = VMDScheduled,
    }
}
