/*
 * Two byte-count limits: 2 GiB and 2 TiB.
 */
namespace RstUtils
{
    public static class Size
    {
        public const ulong ControllerTwoGigaBytes = 2UL * 1024 * 1024 * 1024;
        public const ulong ControllerTwoTeraBytes = 2UL * 1024 * 1024 * 1024 * 1024;
    }
}
