using Autofac.Features.AttributeFilters;
using RstInterfaces.ActivityManagement;
using RstInterfaces.Components;
using RstInterfaces.Verifiers;
using RstUtils.Verifiers;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CyteVia.ActivityManagement.Actions
{
    /// <summary>
    /// Action related to performing VMD revert remap
    /// </summary>
    public class VMDRevertRemapAllAction : BaseAction
    {
        /// <summary>
        /// Contains controller
        /// </summary>
        private readonly Func<IEnumerable<IControllerModel>> _controllersModelFunc;

        /// <summary>
        /// Contains third party controller
        /// </summary>
        private readonly Func<IEnumerable<IThirdPartyControllerModel>> _thirdPartyControllersModelFunc;

        /// <summary>
        /// Verifier for performed action
        /// </summary>
        private readonly IVerifier _vmdScheduledVerifier;

        /// <summary>
        /// Refresh action
        /// </summary>
        private readonly IRefreshAction _refreshDataAction;

        /// <summary>
        /// Constructor of the <see cref="VMDRevertRemapAllAction"/> class.
        /// </summary>
        /// <param name="invoker">Action invoker.</param>
        /// <param name="actionExpression">expression of performed action</param>
        /// <param name="controllersModelFunc">Get controller function.</param>
        /// <param name="thirdPartyControllersModelFunc">Get third party controller</param>
        /// <param name="refreshAction">The refresh action.</param>
        /// <param name="vmdScheduledVerifier">The verifier</param>
		public VMDRevertRemapAllAction(IActionInvoker invoker,
            Expression<Func<uint>> actionExpression,
            Func<IEnumerable<IControllerModel>> controllersModelFunc,
            Func<IEnumerable<IThirdPartyControllerModel>> thirdPartyControllersModelFunc,
            IRefreshAction refreshAction,
            [KeyFilter(VerifiersEnum.VMD_REMAP_SCHEDULED)] IVerifier vmdScheduledVerifier) : base(invoker, actionExpression)
        {
            // The controller functions are kept here but are not used by this class.
            _controllersModelFunc = controllersModelFunc;
            _thirdPartyControllersModelFunc = thirdPartyControllersModelFunc;
            _refreshDataAction = refreshAction;
            _vmdScheduledVerifier = vmdScheduledVerifier;
        }

        /// <summary>
        /// Handler core for performed action and result.
        /// </summary>
        /// <returns>correct result of performed action</returns>
        protected override async Task<bool> InvokeAsyncCore()
        {
            // The same VMD_REMAP_SCHEDULED verifier is used as in the remap action, with its
            // result inverted further down.
            var result = await base.InvokeAsyncCore();
            if (result)
            {
                // The refresh must complete first, or the verifier would still see the remap that
                // was scheduled before the revert.
                await _refreshDataAction.TryRefreshData();
                // The revert counts as successful only when no remap is scheduled any more, which
                // is why the verifier result is negated.
                return !_vmdScheduledVerifier.Validate();
            }

            return result;
        }
    }
}
