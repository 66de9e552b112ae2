/*
 * Maps each acceleration status to the page shown for it, as keyed IContext registrations built
 * from parameters supplied at resolve time. The main acceleration view model is registered first,
 * then each distinct status value gets exactly one factory, so any status the enum defines can be
 * resolved by key. The model and the switcher are not taken from the container: callers must pass
 * them as typed parameters, while the resource fetcher is resolved from the container.
 */
using Autofac;
using Autofac.Features.AttributeFilters;
using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.Optane.Models;
using RstInterfaces.Utils;
using RstViewModels.Optane;
using System;
using System.Linq;

namespace RstViewModels.Autofac
{
    /// <summary>
    /// Registers the acceleration page and its child pages, one per status: a disabled
    /// acceleration offers to enable it, an enabled one to disable it, every other status shows its
    /// progress.
    /// </summary>
    public class OptaneViewModelsModule : Module
    {
        /// <summary>
        /// Statuses that get the disable confirmation page.
        /// </summary>
        private static readonly OptaneStatusEnum[] _enabledStatuses =
            { OptaneStatusEnum.Enabled, OptaneStatusEnum.EnabledWithSmartEventOnFast, OptaneStatusEnum.EnabledWithSmartEventOnSlow };

        /// <summary>
        /// Progress pages for these statuses report progress; any other status that is neither
        /// disabled nor enabled still gets a progress page, just without progress reporting.
        /// </summary>
        private static readonly OptaneStatusEnum[] _progressStatuses =
        {
            OptaneStatusEnum.EnablingStarted, OptaneStatusEnum.EnablingProgress, OptaneStatusEnum.DisablingProgressStep1,
            OptaneStatusEnum.DisablingProgressStep2, OptaneStatusEnum.DisableFinalizingStep3, OptaneStatusEnum.Migrating,
            OptaneStatusEnum.AcceleratingEnabling, OptaneStatusEnum.AcceleratingOptimizing, OptaneStatusEnum.AcceleratingDisabling,
        };

        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<OptaneMainViewModel>().AsImplementedInterfaces().WithAttributeFiltering();

            // Distinct drops repeated enum values, so no key is registered twice.
            foreach (var status in Enum.GetValues(typeof(OptaneStatusEnum)).Cast<OptaneStatusEnum>().Distinct())
            {
                if (status == OptaneStatusEnum.Disabled)
                {
                    builder.Register((c, p) => new OptaneEnableViewModel(p.TypedAs<IOptaneModel>(), p.TypedAs<IContextSwitcher<OptaneStatusEnum, IOptaneModel>>()))
                        .Keyed<IContext>(status);
                }
                else if (_enabledStatuses.Contains(status))
                {
                    // The header and message go in as resource keys, along with the fetcher
                    // resolved from the container.
                    builder.Register((c, p) => new OptaneDisableConfirmationViewModel(p.TypedAs<IOptaneModel>(),
                            ResourceKeys.DISABLE_OPTANE_CONFIRMATION_HEADER, ResourceKeys.DISABLE_OPTANE_CONFIRMATION_MESSAGE,
                            c.Resolve<IResourceFetcher>(), p.TypedAs<IContextSwitcher<OptaneStatusEnum, IOptaneModel>>()))
                        .Keyed<IContext>(status);
                }
                else
                {
                    // Worked out once per status, outside the factory: Migrating gives true, while
                    // a status in neither list gives false.
                    var reportProgress = _progressStatuses.Contains(status);
                    builder.Register((c, p) => new OptaneProgressViewModel(p.TypedAs<IOptaneModel>(), ResourceKeys.OPTANE_STATUS, reportProgress,
                            c.Resolve<IResourceFetcher>()))
                        .Keyed<IContext>(status);
                }
            }
        }
    }
}
