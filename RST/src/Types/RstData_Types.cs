using System;
using RstHsaMwRpcClientInterface;

namespace RST.Types
{
    /// <summary>
    /// Contravariant in T, so a parser for a base data type can be used where one for a derived
    /// type is expected.
    /// </summary>
    public interface IRstDataType<in T>
    {
        void Parse(T data);
    }

    /// <summary>
    /// Bit 2 is skipped; RoleNone is a high bit rather than zero, so no role is still a set bit.
    /// </summary>
    public enum IrrtRoleEnum : UInt64
    {
        RightMaster = 1 << 0,
        SoftwareRecovery = 1 << 1,
        HardwareBackup = 1 << 3,
        /**
         * Out of association.
        */
        RoleNone = 1 << 14,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue
    };

    /// <summary>
    /// Invalid is a set bit, not zero, unlike most enums in this file.
    /// </summary>
    public enum IrrtStateEnum : UInt64
    {
        Invalid = 1 << 0,
        /**
         * Normal state in single operation.
         */
        Normal = 1 << 1,
        /**
         * Association operation.
         */
        Migrating = 1 << 2,
        /**
         * Rebuild has not been done yet.
         */
        Degraded = 1 << 3,
        SyncingAfterIn = 1 << 4,
        /**
         * Out of association and background sync operation.
        */
        SyncingAfterOut = 1 << 5,
        [Localization("UNSUPPORTED_VALUE")]
        UnsupportedValue = UInt64.MaxValue
    };

    /// <summary>
    /// ErrorCode is the value to act on; ErrorMessage is for display.
    /// </summary>
    public interface IRstDataError
    {
        /**
         * Error code indicating the failure reason.
        */
        UInt32 ErrorCode { get; }

        /**
         * Descriptive message of the error.
         */
        string ErrorMessage { get; }
    }
}
