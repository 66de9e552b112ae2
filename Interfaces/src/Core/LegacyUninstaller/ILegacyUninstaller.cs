/*
 * Declares how to detect an earlier installation and remove it in asynchronous steps: MSI
 * uninstalls, the ARP entry, the package cache and registry keys.
 */
using System.Threading.Tasks;
namespace Interfaces.Core.LegacyUninstaller
{ 
    public interface ILegacyUninstaller
    {
        string RstPackageCode { get; }
        string SoftwareRegistryKey { get; }
        string UpgradeCode { get; }
        bool IsInstalled { get; }
        Task CleanAll();
        Task RemoveArpEntry();
        Task RemovePackageCache();
        Task RemoveSoftwareRegistries();
        Task UninstallMainMsi();
        Task UninstallPinningMsi();
    }
}
