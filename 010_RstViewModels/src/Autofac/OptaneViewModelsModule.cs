using Autofac;
using Autofac.Features.AttributeFilters;
using RstInterfaces.Base;
using RstViewModels.About;

namespace RstViewModels.Autofac
{
    /// <summary>
    /// Registers nothing, since Load is not overridden, yet it is still added by the
    /// functionalities module.
    /// </summary>
    public class OptaneViewModelsModule : Module
    {
    }
}
