/*
 * Bindable note contract that exposes an unsigned priority and whether the note should be
 * displayed.
 */
using System.ComponentModel;
using RstInterfaces.Base;

namespace RstInterfaces.Informations
{
    public interface INoteViewModel : INotifyPropertyChanged, IContext
    {
        uint Priority { get; }

        bool ShouldBeDisplayed { get; }
    }
}
