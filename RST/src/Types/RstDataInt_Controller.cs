/*
 * Enumerations over UInt64 for PCIe link width, PCIe speed and phy protocol. Each keeps 0 for
 * Unknown and UInt64.MaxValue for UnsupportedValue, which carries a Localization attribute.
 */
using System;
using RstHsaMwRpcClientInterface;

namespace RST.Types
{
    public enum PcieBusWidthEnum : UInt64
    {
        Unknown = 0,
        Unsupported = 1,
        PCIE_X1 = 2,
        PCIE_X2 = 3,
        PCIE_X4 = 4,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue,
        /// <summary>
        /// These aliases share values with PCIE_X1 to PCIE_X4; for example, One_Lane equals 2.
        /// Enum.ToString may then return either name for such a value.
        /// </summary>
        One_Lane = PCIE_X1,
        Two_Lane = PCIE_X2,
        Four_Lane = PCIE_X4,
    };
    public enum PcieBusSpeedEnum : UInt64
    {
        Unknown = 0,
        Unsupported = 1,
        PCIE_Gen1 = 2,
        PCIE_Gen2 = 3,
        PCIE_Gen3 = 4,
        PCIE_Gen4 = 5,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue,
        PCIe_Bus_V1 = PCIE_Gen1,
        PCIe_Bus_V2 = PCIE_Gen2,
        PCIe_Bus_V3 = PCIE_Gen3,
        PCIe_Bus_V4 = PCIE_Gen4,
    };
    public enum PhyProtocolEnum : UInt64
    {
        Unknown = 0,
        SATA = 1,
        SMP = 2,
        STP = 3,
        SSP = 4,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue
    };

}
