using Microsoft.Win32;
using netDumbster.smtp;
using Newtonsoft.Json.Linq;
using RST.Actions;
using RstHsaMwRpcClient;
using RstMailServiceUtils;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xunit;

namespace RstTests
{
    public class MailServiceTests
    {
        /// <summary>
        /// MailAfterEvent overwrites this file under the machine-wide common data folder before
        /// each start of the service.
        /// </summary>
        private static readonly string ConfigPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Intel", "RST", "RstMailConfig.json");

        private static void Invoke(SyvaRex.MailService service, string method, params object[] args)
        {
            // OnStart and OnStop are non-public instance methods, so they are called by
            // reflection; an exception thrown inside them arrives wrapped in a
            // TargetInvocationException.
            typeof(SyvaRex.MailService).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, args);
        }

        /// <summary>Marks disk 3 as spare, or raises the given driver event, under a started service.</summary>
        private static string[] MailAfterEvent(string severities, int enabled = 1, string eventLine = null)
        {
            using (var smtp = SimpleSmtpServer.Start())
            using (var state = new StubState())
            using (var key = Registry.LocalMachine.CreateSubKey(RegistryWrapper.KeyPath))
            {
                // enabled is written to the switch under the machine key; 0 is the disabled case
                // that EventOfAnUncheckedSeverityBringsNoMail uses.
                key.SetValue(RegistryWrapper.ValueName, enabled);
                Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
                // The port is taken from the SMTP server just started, so all mail lands there;
                // severities is passed through as one comma-separated string.
                File.WriteAllText(ConfigPath, new JObject
                {
                    ["SenderAddress"] = "rst@localhost", ["Hostname"] = "localhost", ["PortNumber"] = smtp.Configuration.Port,
                    ["Recipients"] = new JArray("admin@localhost"), ["CheckedDeviceTypes"] = "System", ["CheckedSeverities"] = severities,
                }.ToString());
                var service = new SyvaRex.MailService();
                // OnStart takes the service's string[] arguments, and an empty array is passed.
                Invoke(service, "OnStart", new object[] { new string[0] });
                try
                {
                    if (eventLine == null)
                    {
                        Assert.Equal(0u, new RstActions(() => new RpcDataClient()).MarkAsSpare(3));
                    }
                    else
                    {
                        File.AppendAllText(state.Path + ".events", eventLine + "\n");
                    }
                    // Polls for up to 50 × 200 ms = 10 s and stops at the first mail, so later
                    // mails of the same run may be missed.
                    for (var wait = 0; wait < 50 && smtp.ReceivedEmailCount == 0; wait++)
                    {
                        Thread.Sleep(200);
                    }
                    return smtp.ReceivedEmail.Select(x => x.MessageParts[0].BodyData).ToArray();
                }
                finally
                {
                    // In finally, so the service stops even when the action's assert fails; the
                    // usings then dispose the key, the state and the SMTP server in that order.
                    Invoke(service, "OnStop");
                }
            }
        }

        [Fact]
        public void DiskEventMailsTheSystemReport()
        {
            var body = Assert.Single(MailAfterEvent("Information, Warning, Error"));

            Assert.Contains("Disk state change (Pass-through disk).", body);
            Assert.Contains("Simulated SSD 3", body);
            Assert.Contains("Disks supported: 8", body);
            Assert.Contains("Usage: Spare", body);
            // With only Information checked, the raw event line still brings exactly one mail.
            Assert.Contains("NGSA rebuild done", Assert.Single(MailAfterEvent("Information", eventLine: "0x10000 0x800000")));
        }

        [Fact]
        public void EventOfAnUncheckedSeverityBringsNoMail()
        {
            // With only Error checked, marking disk 3 as spare brings no mail within the 10 s
            // poll.
            Assert.Empty(MailAfterEvent("Error"));
            // Disabled in the registry, the service starts no worker and still stops.
            Assert.Empty(MailAfterEvent("Information, Warning, Error", 0));
        }
    }
}
