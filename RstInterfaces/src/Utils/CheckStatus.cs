/*
 * Result of a check, which is passed, failed or unknown.
 */
namespace RstInterfaces.Utils
{
    public enum CheckStatus
    {
        /// <summary>
        /// Passed is the zero value, so a default CheckStatus reads as Passed rather than Unknown.
        /// </summary>
        Passed,
        Failed,
        Unknown,
    }
}
