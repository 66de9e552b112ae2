using System.Linq;

namespace RstUtils
{
    public static class OptaneModuleSizeMapping
    {
        private static readonly int[] _nominalSizes = { 16, 32, 64, 118, 128, 256, 512, 1024 };

        /// <summary>
        /// The nominal size in GB of a module whose usable capacity is the given number of bytes.
        /// </summary>
        public static int RoundSizeToExpectedSize(ulong bytes)
        {
            var gigaBytes = bytes / 1000000000.0;
            return _nominalSizes.Where(x => x >= gigaBytes).DefaultIfEmpty((int)System.Math.Round(gigaBytes)).First();
        }
    }
}
