/*
 * Registers the About page view models with Autofac. The two content view models are keyed by
 * AboutContextEnum, so AboutViewModel's KeyFilter-marked factory parameters resolve to them.
 */
using Autofac;
using Autofac.Features.AttributeFilters;
using RstInterfaces.Base;
using RstViewModels.About;

namespace RstViewModels.Autofac
{
    public class AboutViewModelsModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // WithAttributeFiltering is what makes the KeyFilter attributes on AboutViewModel's
            // constructor take effect.
            builder.RegisterType<AboutViewModel>().AsImplementedInterfaces().WithAttributeFiltering();

            builder.RegisterType<AboutApplicationViewModel>().Keyed<IContext>(AboutContextEnum.About);
            builder.RegisterType<LicenceDetailsViewModel>().Keyed<IContext>(AboutContextEnum.Licence);
        }
    }
}
