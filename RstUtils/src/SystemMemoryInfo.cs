/*
 * Reads total physical memory through the Windows GlobalMemoryStatusEx call and returns a tuple of
 * size, success flag and error code instead of throwing.
 */
using System;
using System.Runtime.InteropServices;

namespace RstUtils
{
    public static class SystemMemoryInfo
    {
        /// <summary>
        /// Sequential layout passes the fields in declared order, so their order and sizes must
        /// match the native structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct MemoryStatusEx
        {
            public uint Length;
            public uint MemoryLoad;
            public ulong TotalPhys;
            public ulong AvailPhys;
            public ulong TotalPageFile;
            public ulong AvailPageFile;
            public ulong TotalVirtual;
            public ulong AvailVirtual;
            public ulong AvailExtendedVirtual;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GlobalMemoryStatusEx(ref MemoryStatusEx buffer);

        /// <summary>
        /// Total physical memory from GlobalMemoryStatusEx; on failure success is false and error
        /// holds the reason.
        /// </summary>
        public static (ulong total, bool success, int error) GetTotalSize()
        {
            // The native call requires Length to hold the structure's size before the call, and
            // fails otherwise.
            var status = new MemoryStatusEx { Length = (uint)Marshal.SizeOf(typeof(MemoryStatusEx)) };
            try
            {
                return GlobalMemoryStatusEx(ref status) ? (status.TotalPhys, true, 0) : (0UL, false, Marshal.GetLastWin32Error());
            }
            catch (Exception e)
            {
                // An exception from loading or calling the function is reported through its
                // HResult in the error slot, with a total of zero.
                return (0UL, false, e.HResult);
            }
        }
    }
}
