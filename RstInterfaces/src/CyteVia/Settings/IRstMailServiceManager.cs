/*
 * Declares a contract to install, query, start, stop and restart a mail service, update its path,
 * and send a test mail.
 */
using System.Threading.Tasks;

namespace CyteVia.Settings
{
    public interface IRstMailServiceManager
    {
        Task UpdateServicePathIfNeededAsync(string correctPath);

        Task<bool> InstallServiceAsync();

        bool CheckIsServiceInstalled();

        Task<bool> SendTestMailAsync();

        bool CheckIsServiceRunning();

        Task<bool> RestartServiceAsync();

        Task<bool> StartServiceAsync();

        Task<bool> StopServiceAsync();
    }
}
