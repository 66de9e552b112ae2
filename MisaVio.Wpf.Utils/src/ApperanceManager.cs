/*
 * Asks the desktop window manager to round a WPF window's corners and reads whether the current
 * user has apps set to the light theme. RoundWindowCorner first checks the system directory for
 * dwmapi.dll, then calls into NativeMethods, and logs failures as warnings instead of throwing.
 * IsLightModeActive reads the registry anew on each call, so the logger is the only shared state.
 */
using Microsoft.Win32;
using NLog;
using RstInterfaces.Utils;
using System;
using System.IO;
using System.Windows;
using System.Windows.Interop;

namespace MisaVio.Wpf.Utils
{
    internal class ApperanceManager : IApperanceManager
    {
        private ILogger _logger;
        private readonly string SYS32_PATH = Environment.SystemDirectory;
        private readonly string REGEDIT_PERSONALIZE_PATH = @"Software\Microsoft\Windows\CurrentVersion\Themes\Personalize";

        public ApperanceManager(ILogger logger)
        {
            _logger = logger;
        }

        public void RoundWindowCorner(Window window)
        {
            try
            {
                if (!DllExists(SYS32_PATH, "dwmapi.dll"))
                {
                    _logger.Warn("Error occured while trying to locate library dwmapi.dll.");
                    return;
                }
                var windowInterop = new WindowInteropHelper(window);
                // EnsureHandle creates the native handle if none exists yet, so this works before
                // the window is shown.
                var hWnd = windowInterop.EnsureHandle();
                var attribute = NativeMethods.DWMWINDOWATTRIBUTE.DWMWA_WINDOW_CORNER_PREFERENCE;
                var preference = NativeMethods.DWM_WINDOW_CORNER_PREFERENCE.DWMWCP_ROUND;
                // The size 4 is the byte size of the int-backed enum passed by reference.
                NativeMethods.DwmSetWindowAttribute(hWnd, attribute, ref preference, 4);
            }
            catch (ArgumentException)
            {
                // Reached when the call returns E_INVALIDARG, which an older Windows build gives
                // for an attribute it does not know.
                _logger.Warn("dwmapi.dll found but it does not support rounded corners.");
            }
            catch (Exception ex)
            {
                _logger.Warn("Unexpected behavior occured while trying to round application corners. Exception: " + ex.Message);
            }
        }

        public bool IsLightModeActive() 
        {
            using (var key = Registry.CurrentUser.OpenSubKey(REGEDIT_PERSONALIZE_PATH))
            {
                object value = key?.GetValue("AppsUseLightTheme");

                // A missing key, a missing value or a non-int value all give false; 1 gives true
                // and 0 gives false.
                return value is int intValue && intValue > 0;
            }
        }

        private bool DllExists(string folderPath, string dllName) =>
            File.Exists(Path.Combine(folderPath ,dllName));
    }
}
