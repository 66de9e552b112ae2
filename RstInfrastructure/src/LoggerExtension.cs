using NLog;

namespace RstInfrastructure
{
    public static class LoggerExtension
    {
        /// <summary>
        /// Points NLog's "LogPath" variable at the given storage folder, so file targets that use it
        /// write there. Call it before the first write.
        /// </summary>
        public static Logger ConfigPath(this Logger logger, string storagePath)
        {
            LogManager.Configuration.Variables["LogPath"] = storagePath;
            return logger;
        }
    }
}
