/*
 * Declares checks for legacy software and an Ngsa service, and an attempt to install that service.
 */
namespace RstInterfaces.Utils
{
    public interface ISoftwareLocator
    {
        bool DoesLegacySoftwareIsInstalled();
        bool DoesNgsaServiceExist();
        bool TryInstallNgsaService();
    }
}
