namespace RstUtils.Consts
{
    public static class StorageConstants
    {
        /// <summary>A unit's value is its power of 1024 in bytes.</summary>
        public enum MemoryUnit
        {
            ByteMemoryUnit = 0,
            KbMemoryUnit = 1,
            MbMemoryUnit = 2,
            GbMemoryUnit = 3,
        }
    }
}
