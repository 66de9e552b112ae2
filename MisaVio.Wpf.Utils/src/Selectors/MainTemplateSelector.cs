/*
 * Chooses the page template for a main view model by the interface it implements; each template is
 * assigned in XAML through the properties below.
 */
using RstInterfaces.Manage;
using RstInterfaces.Optane;
using RstInterfaces.Performance;
using RstInterfaces.RAID;
using RstInterfaces.Settings;
using RstInterfaces.About;
using RstInterfaces.Pinning;
using System.Windows;
using System.Windows.Controls;

namespace MisaVio.Wpf.Utils.Selectors
{
    public class MainTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Checks run in this order and the first match wins, so a view model implementing
            // several of these interfaces gets the earliest one. Unmatched items fall to the base,
            // which returns null, and an unset template property also yields null.
            if (item is IManageViewModel)
                return ManageDataTemplate;
            else if (item is IRAIDViewModel)
                return RAIDDataTemplate;
            else if (item is ISettingsViewModel)
                return SettingsDataTemplate;
            else if (item is IPerformanceViewModel)
                return PerformanceDataTemplate;
            else if (item is IOptaneMainViewModel)
                return OptaneDataTemplate;
            else if (item is IAboutViewModel)
                return AboutDataTemplate;
            else if (item is IPinningViewModel)
                return PinningDataTemplate;
            else
                return base.SelectTemplate(item, container);
        }

        public DataTemplate ManageDataTemplate { get; set; }
        public DataTemplate RAIDDataTemplate { get; set; }
        public DataTemplate OptaneDataTemplate { get; set; }
        public DataTemplate SettingsDataTemplate { get; set; }
        public DataTemplate PerformanceDataTemplate { get; set; }
        public DataTemplate AboutDataTemplate { get; set; }
        public DataTemplate PinningDataTemplate { get; set; }
    }
}
