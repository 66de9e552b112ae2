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
    /// Action related to performing VMD remap
    /// </summary>
    public class VMDRemapAllAction : BaseAction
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
        /// Constructor of the <see cref="VMDRemapAllAction"/> class.
        /// </summary>
        /// <param name="invoker">Action invoker.</param>
        /// <param name="actionExpression">expression of performed action</param>
        /// <param name="controllersModelFunc">Get controller function.</param>
        /// <param name="thirdPartyControllersModelFunc">Get third party controller</param>
        /// <param name="refreshAction">The refresh action.</param>
        /// <param name="vmdScheduledVerifier">The verifier</param>
        public VMDRemapAllAction(IActionInvoker invoker,
            Expression<Func<uint>> actionExpression,
            Func<IEnumerable<IControllerModel>> controllersModelFunc,
            Func<IEnumerable<IThirdPartyControllerModel>> thirdPartyControllersModelFunc,
            IRefreshAction refreshAction,
            [KeyFilter(VerifiersEnum.VMD_REMAP_SCHEDULED)] IVerifier vmdScheduledVerifier) : base(invoker, actionExpression)
        {
            // The two controller functions are stored but never read in this class; the outcome is
            // judged only by the scheduled-remap verifier.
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
            // A driver call that fails is returned as is, so there is no refresh and no
            // verification after a failure.
            var result = await base.InvokeAsyncCore();
            if (result)
            {
                // The refresh has to finish before validation, because the verifier checks model
                // state and would otherwise see data from before the call.
                await _refreshDataAction.TryRefreshData();
                // Success here means the verifier reports a remap as scheduled after the refresh.
                return _vmdScheduledVerifier.Validate();
            }

            return result;
        }
    }
}
