/*
 * Extends a setup procedure with settable flags for whether HSA and pinning install.
 */
namespace Interfaces.SetupProcedures
{
    public interface IRaidSwitchSetupProcedure: ISetupProcedure
    {
        bool WillInstallHsa { get; set; }
        bool WillInstallPinning { get; set; }
    }
}
