using System.ServiceProcess;

namespace SyvaRex
{
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            // ServiceBase.Run blocks until the Service Control Manager stops every listed service.
            ServiceBase[] ServicesToRun = new ServiceBase[]
            {
                new MailService(),
            };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
