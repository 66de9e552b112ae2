/*
 * Settings page view model that switches settings contexts with a settings model and holds the
 * selected content.
 */
using RstInterfaces.Base;

namespace RstInterfaces.Settings
{
    public interface ISettingsMainViewModel : IContextSwitcher<SettingsContextEnum, ISettingsModel>, IPageViewModel
    {
        IContext SelectedContent { get; set; }
    }
}
