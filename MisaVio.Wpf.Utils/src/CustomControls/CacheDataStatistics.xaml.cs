/*
 * Splits an Optane module's capacity into auto-managed, user-managed and unallocated regions for a
 * bar and its legend. Changes to StatisticsModel or OptaneModuleSize both run
 * CalculateRegionsWidth. It converts the model's megabyte counts, builds three CacheRegionData
 * entries and gives the same list to both ItemsControls, so bar segments and legend rows match one
 * to one. BarWidth has no change callback and is read only during that recompute, so it should be
 * set first; changing it later leaves the segments as they were.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Localization.Languages;
using RstInterfaces.Components;
using RstUtils;

namespace MisaVio.Wpf.Utils.CustomControls
{
    public partial class CacheDataStatistics : UserControl
    {
        public static readonly DependencyProperty BarWidthProperty = DependencyProperty.Register(
            nameof(BarWidth), typeof(int), typeof(CacheDataStatistics), new PropertyMetadata(0));

        public static readonly DependencyProperty StatisticsModelProperty = DependencyProperty.Register(
            nameof(StatisticsModel), typeof(ICacheDataStatisticsModel), typeof(CacheDataStatistics),
            new PropertyMetadata(null, CalculateRegionsWidth));

        public static readonly DependencyProperty OptaneModuleSizeProperty = DependencyProperty.Register(
            nameof(OptaneModuleSize), typeof(double), typeof(CacheDataStatistics),
            new PropertyMetadata(0d, CalculateRegionsWidth));

        public CacheDataStatistics()
        {
            InitializeComponent();
        }

        public int BarWidth
        {
            get => (int)GetValue(BarWidthProperty);
            set => SetValue(BarWidthProperty, value);
        }

        public ICacheDataStatisticsModel StatisticsModel
        {
            get => (ICacheDataStatisticsModel)GetValue(StatisticsModelProperty);
            set => SetValue(StatisticsModelProperty, value);
        }

        public double OptaneModuleSize
        {
            get => (double)GetValue(OptaneModuleSizeProperty);
            set => SetValue(OptaneModuleSizeProperty, value);
        }

        /// <summary>
        /// Any exception in the body, such as one from a null StatisticsModel, is discarded. That
        /// case and hidden statistics both leave the previous item sources bound.
        /// </summary>
        private static void CalculateRegionsWidth(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = d as CacheDataStatistics;
            if (instance == null)
            {
                return;
            }

            try
            {
                ICacheDataStatisticsModel statistics = instance.StatisticsModel;
                if (!statistics.IsStatisticsVisible)
                {
                    return;
                }
                // Megabyte counts are multiplied by 1048576 (2^20) to give bytes for ToGigaBytes;
                // the ulong literal keeps the product 64-bit.
                double userDefinedSize =
                    BytesFormatter.ToGigaBytes(statistics.FileCacheSize * 1048576ul);
                // The part of the module not taken by the user-defined file cache counts as
                // auto-pinned, so OptaneModuleSize must be in the unit ToGigaBytes returns.
                double autoPinnedSize = instance.OptaneModuleSize - userDefinedSize;
                double systemPinnedSize =
                    BytesFormatter.ToGigaBytes(statistics.SystemFileMB * 1048576ul);
                double autoNgsaSize = BytesFormatter.ToGigaBytes(statistics.AutoNgsaMB * 1048576ul);
                double unallocatedSize =
                    BytesFormatter.ToGigaBytes(statistics.UnallocatedMB * 1048576ul);
                double hardPinned = BytesFormatter.ToGigaBytes(statistics.HardPinnedMB * 1048576ul);
                double userManaged =
                    BytesFormatter.ToGigaBytes(statistics.UserPinnedAppsAndSdkMB * 1048576ul);
                // Six sizes fold into three regions: auto-pinned plus system files, hard-pinned
                // plus user-pinned apps, and unallocated plus AutoNgsaMB.
                double autoManagedSize = autoPinnedSize + systemPinnedSize;
                double userManagedSize = hardPinned + userManaged;
                double unallocatedValue = unallocatedSize + autoNgsaSize;

                var datasources = new List<CacheRegionData>
                {
                    new CacheRegionData
                    {
                        Color = new SolidColorBrush(Color.FromArgb(255, 0, 174, 239)),
                        Description = global::Localization.Languages.Resources.PINNING_STATS_AUTO_MANAGED,
                        Size = autoManagedSize,
                        Unit = "GB",
                        Percentage = autoManagedSize / instance.OptaneModuleSize
                    },
                    new CacheRegionData
                    {
                        Color = new SolidColorBrush(Color.FromArgb(255, 0, 113, 197)),
                        Description = global::Localization.Languages.Resources.PINNING_STATS_USER_MANAGED,
                        Size = userManagedSize,
                        Unit = "GB",
                        Percentage = userManagedSize / instance.OptaneModuleSize
                    },
                    new CacheRegionData
                    {
                        Color = new SolidColorBrush(Color.FromArgb(255, 177, 186, 191)),
                        Description = global::Localization.Languages.Resources.PINNING_STATS_UNALLOCATED,
                        Size = unallocatedValue,
                        Unit = "GB",
                        Percentage = (unallocatedValue) / instance.OptaneModuleSize
                    }
                };
                // Widths follow each region's share of the summed sizes, not Percentage. BarWidth
                // 300 with sizes 10, 5 and 15 gives 100, 50 and 150. The int cast truncates, so
                // three equal sizes on a width of 100 give 33 each, 99 in all.
                double sum = datasources.Sum(x => x.Size);

                foreach (var datasource in datasources)
                {
                    datasource.BarWidth = (int)(instance.BarWidth * datasource.Size / sum);
                }

                instance.CacheItemsControl.ItemsSource = datasources;
                instance.CacheItemsControlLegend.ItemsSource = datasources;
            }
            catch
            {
            }
        }
    }
}
