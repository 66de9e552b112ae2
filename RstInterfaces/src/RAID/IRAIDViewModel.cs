/*
 * RAID page view model that switches RAID contexts with a data model and holds the selected
 * content.
 */
using RstInterfaces.Base;

namespace RstInterfaces.RAID
{
    public interface IRAIDViewModel : IContextSwitcher<RAIDContextEnum, IRAIDDataModel>, IPageViewModel
    {
        IRAIDContext SelectedContent { get; set; }
    }
}
