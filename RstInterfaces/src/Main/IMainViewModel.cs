/*
 * Root view model contract that holds the main model and one child view model per page (manage,
 * RAID, about, performance, settings and information). It also tracks whether the information view
 * is open, while context switching comes from IMainContextSwitcher.
 */
using RstInterfaces.About;
using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.Informations;
using RstInterfaces.Manage;
using RstInterfaces.Performance;
using RstInterfaces.RAID;
using RstInterfaces.Settings;

namespace RstInterfaces.Main
{
    public interface IMainViewModel : IMainContextSwitcher
    {
        IMainModel MainModel { get; }
        IManageViewModel ManageViewModel { get; }
        IRAIDViewModel RAIDViewModel { get; }
        IAboutViewModel AboutViewModel { get; }
        IPerformanceViewModel PerformanceViewModel { get; }
        ISettingsViewModel SettingsViewModel { get; }

        IInformationViewModel InformationViewModel { get; }

        bool IsInformationViewOpened { get; set; }
    }
}
