/*
 * Combines switching between About contexts, keyed by AboutContextEnum, with a settable content
 * context.
 */
using RstInterfaces.Base;

namespace RstInterfaces.About
{
    public interface IAboutViewModel : IContextSwitcher<AboutContextEnum, ICopyrightNotice>, IContext
    {
        IContext SelectedContent { get; set; }
    }
}
