/*
 * Base for Optane screens: keeps the model given at construction, read-only to subclasses, and
 * leaves each subclass to name its data template.
 */
namespace RstViewModels.Optane
{
    using NLog;
    using RstInterfaces.Base;
    using RstInterfaces.Components;
    using RstInterfaces.Optane.Models;
    using RstInterfaces.Utils;
    using RstUtils;

    public abstract class AbstractOptaneViewModel : NotifyPropertyChanged, IContext
    {
        protected AbstractOptaneViewModel(IOptaneModel model)
        {
            Model = model;
        }

        public abstract string DataTemplateResourceName { get; }

        protected IOptaneModel Model { get; }
    }
}
