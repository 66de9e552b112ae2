/*
 * Converts byte counts to display text and to gigabytes, using 1024 as the step between units.
 */
using RstUtils.Consts;
using System.Globalization;

namespace RstUtils
{
    /// <summary>
    /// Sizes for display, in binary units.
    /// </summary>
    public static class BytesFormatter
    {
        private static readonly string[] _units = { "B", "KB", "MB", "GB", "TB", "PB" };

        public static string Format(this ulong bytes)
        {
            double size = bytes;
            var unit = 0;
            // Divides until the size is below 1024 or the unit is PB: 1536 gives 1.5 KB. The text
            // shows at most two decimals in the current culture.
            while (size >= 1024 && unit < _units.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            return size.ToString("0.##", CultureInfo.CurrentCulture) + " " + _units[unit];
        }

        public static double ToGigaBytes(this ulong bytes) => bytes / 1073741824.0;

        public static double ToGigaBytesFrom(this ulong size, StorageConstants.MemoryUnit unit)
        {
            // Scales by 1024 to the power of the unit's number, then truncates to whole bytes
            // before the gigabyte conversion.
            return ((ulong)(size * System.Math.Pow(1024, (int)unit))).ToGigaBytes();
        }
    }
}
