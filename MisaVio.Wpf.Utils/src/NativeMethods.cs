/*
 * Declares the dwmapi.dll call and the enum values used to set a window's corner preference, with
 * each value matching its native constant.
 */
using System;
using System.Runtime.InteropServices;

namespace MisaVio.Wpf.Utils
{
    internal class NativeMethods
    {
        internal const string DWMAPI_FILENAME = "dwmapi.dll";

        internal enum DWM_WINDOW_CORNER_PREFERENCE
        {
            DWMWCP_DEFAULT = 0,
            DWMWCP_DONOTROUND = 1,
            DWMWCP_ROUND = 2,
            DWMWCP_ROUNDSMALL = 3
        }

        internal enum DWMWINDOWATTRIBUTE
        {
            DWMWA_WINDOW_CORNER_PREFERENCE = 33
        }

        /// <summary>
        /// PreserveSig = false makes a failing HRESULT throw an exception, so callers get no return
        /// code and must catch instead.
        /// </summary>
        [DllImport(DWMAPI_FILENAME, CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Unicode, ExactSpelling = false, SetLastError = true, PreserveSig = false)]
        internal static extern void DwmSetWindowAttribute(IntPtr hwnd, DWMWINDOWATTRIBUTE attribute, ref DWM_WINDOW_CORNER_PREFERENCE pvAttribute, uint cbAttribute);
    }
}
