using RST.Types;
using System;

#pragma warning disable UnitTest_CheckTestMethods
namespace RstInterfaces.Settings
{
    /// <summary>
    /// Flags values combine bitwise; None means no severity is selected and filters everything out.
    /// </summary>
    [Flags]
    public enum SeverityEnum
    {
        None = 0,
        [Localization("INFORMATION")]
        Information = 1 << 0,
        [Localization("WARNING")]
        Warning = 1 << 1,
        [Localization("ERROR")]
        Error = 1 << 2,
        /// <summary>
        /// A bit that no setting checks, so an unknown event never passes the filter.
        /// </summary>
        Unknown = 1 << 3,
    }
}
