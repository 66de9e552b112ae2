/*
 * Declares UInt64-backed enums for link speed and device type on a physical port, and both set
 * UnsupportedValue to UInt64.MaxValue.
 */
using System;
using RstHsaMwRpcClientInterface;

namespace RST.Types
{
    /// <summary>
    /// Speeds double per generation: 1.5, 3 and 6 Gb/s.
    /// </summary>
    public enum PhySpeedEnum : UInt64
    {
        [Localization("UNKNOWN")]
        Unknown = 0,
        [Localization("SPEED_1_5GB")]
        Gen1_1_5 = 1,
        [Localization("SPEED_3GB")]
        Gen2_3_0 = 2,
        [Localization("SPEED_6GB")]
        Gen3_6_0 = 3,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue,
        /// <summary>
        /// Not connected is 0x100, away from the speed codes 1 to 3; the aliases below keep the
        /// keys of the codes they name.
        /// </summary>
        [Localization("PHY_SPEED_NOT_CONNECTED")] PhySpeedNotConnected = 0x100,
        [Localization("SPEED_1_5GB")] GenerationI = Gen1_1_5,
        [Localization("SPEED_3GB")] GenerationII = Gen2_3_0,
        [Localization("SPEED_6GB")] GenerationIII = Gen3_6_0,
        [Localization("SPEED_1_5GB")] PhySpeedOneAndAHalfGbs = Gen1_1_5,
        [Localization("SPEED_3GB")] PhySpeedThreeGbs = Gen2_3_0,
        [Localization("SPEED_6GB")] PhySpeedSixGbs = Gen3_6_0,
    };

    public enum PhyDeviceTypeEnum : UInt64
    {
        Unknown = 0,
        Controller = 1,
        EndDevice = 2,
        RoutingDevice = 3,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue,
        /// <summary>
        /// POT takes bit 0x100, above the device type codes 0 to 3.
        /// </summary>
        POT = 0x100,
    };

}
