/*
 * Extends a setup procedure with a settable return code and temporary directory for the safe-mode
 * run.
 */
using Interfaces.Core;
using Interfaces.Core.SystemApi;

namespace Interfaces.SetupProcedures
{
    public interface IRaidSwitchFinalizeSetupProcedure: ISetupProcedure
    {
        WindowsError SafeModeReturnCode { get; set; }
        ISecureDirectory SafeModeTmpDirectory { get; set; }
    }
}
