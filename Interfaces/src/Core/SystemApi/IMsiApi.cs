/*
 * Declares Windows Installer calls: the MsiPackage values found by upgrade code are the type
 * UninstallPackage takes, while installing takes a file path.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Interfaces.Core.SystemApi
{
    public interface IMsiApi
    {
        void SetLogPath(string logFilePath);
        Task<List<MsiPackage>> FindRelatedPackages(string upgradeCode);
        Task UninstallPackage(MsiPackage package);
        Task InstallPackage(string packagePath);
    }
}
