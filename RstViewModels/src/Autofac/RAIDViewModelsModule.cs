/*
 * Registers the RAID creation view models, keying each step as an IRAIDContext by its
 * RAIDContextEnum value so that a step is selected by its key.
 */
using Autofac;
using Autofac.Features.AttributeFilters;
using RstInterfaces.Base;
using RstInterfaces.RAID;
using RstViewModels.RAID;

namespace RstViewModels.Autofac
{
    public class RAIDViewModelsModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<RAIDViewModel>().AsImplementedInterfaces();

            // Only the type-selection step uses attribute filtering, so only its constructor's
            // KeyFilter attributes are honoured.
            builder.RegisterType<RAIDSelectTypeViewModel>().Keyed<IRAIDContext>(RAIDContextEnum.SelectType).WithAttributeFiltering();
            builder.RegisterType<RAIDConfigurationViewModel>().Keyed<IRAIDContext>(RAIDContextEnum.Configure);
            builder.RegisterType<RAIDConfirmationViewModel>().Keyed<IRAIDContext>(RAIDContextEnum.Confirmation);
        }
    }
}
