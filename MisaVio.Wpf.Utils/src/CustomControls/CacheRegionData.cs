/*
 * Holds one region's brush, size, pixel width, label text, unit and module fraction; DisplayedSize
 * shows Size with at most one decimal, so 12.46 shows as 12.5.
 */
using Localization;
using System.Windows.Media;

namespace MisaVio.Wpf.Utils.CustomControls
{
    public class CacheRegionData
    {
        public Brush Color { get; set; }
        public double Size { get; set; }
        public string DisplayedSize => $"{Size:0.#}";
        public int BarWidth { get; set; }
        public string Description { get; set; }
        public string TooltipText { get; set; }
        public string Unit { get; set; }
        public double Percentage { get; set; }
    }
}
