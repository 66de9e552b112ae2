/*
 * Declares appearance helpers that round a WPF window's corners and detect light mode.
 */
using System.Windows;

namespace RstInterfaces.Utils
{
    public interface IApperanceManager
    {
        void RoundWindowCorner(Window window);
        bool IsLightModeActive();
    }
}
