namespace CyteVia.Settings
{
    using System.Threading.Tasks;
    
    /// <summary>
    /// Interface for the Rst mail service.
    /// </summary>
    public interface IRstMailServiceManager
    {
        /// <summary>
        /// Updates the ServicePath in the serviceConfig.json file, if it's not the same as the provided one.
        /// </summary>
        /// <param name="correctPath"> Path to ue in serviceConfig.json. </param>
        void UpdateServicePathIfNeeded(string correctPath);

        /// <summary>
        /// Runs an installutil commandlet to add the rst service to the system.
        /// </summary>
        /// <returns> True if everything went well, otherwise False</returns>
        Task<bool> InstallServiceAsync();

        /// <summary>
        /// Checks if the service is installed on the system.
        /// </summary>
        /// <returns> True if it is installed, otherwise False. </returns>
        bool CheckIsServiceInstalled();

        /// <summary>
        /// Sends a test mail.
        /// </summary>
        /// <returns> True if it is sent, otherwise false. </returns>
        Task<bool> SendTestMailAsync();

        /// <summary>
        /// Checks if the service is running on the system.
        /// </summary>
        /// <returns> True if running, else false. </returns>
        bool CheckIsServiceRunning();

        /// <summary>
        /// Restart a running service.
        /// </summary>
        /// <returns> True if service was restarted, false otherwise. </returns>
        Task<bool> RestartServiceAsync();

        /// <summary>
        /// Start an installed, but stopped service.
        /// </summary>
        /// <returns> True if service was started, false otherwise. </returns>
        Task<bool> StartServiceAsync();

        /// <summary>
        /// Stop a running service.
        /// </summary>
        /// <returns> True if service was stopped, false otherwise. </returns>
        Task<bool> StopServiceAsync();
    }
}
