/*
 * Licence acceptance query and setter, plus a query and two toggles for the info window.
 */
namespace RstInterfaces.Application
{
    public interface IApplicationSettings
    {
        bool CheckIsLicenseAccepted();
        void AcceptLicense();
        bool CheckIsInfoWindowEnabled();
        void EnableInfoWindow();
        void DisableInfoWindow();
    }
}
