// Stand-in for CIM/WMI (Microsoft.Management.Infrastructure): a local session answers the
// Win32_ComputerSystem, Win32_OperatingSystem, Win32_Processor and Win32_BIOS classes from this
// machine (/etc/os-release, /proc, /sys/class/dmi); other classes have no instances.
using Microsoft.Management.Infrastructure.Generic;
using Microsoft.Management.Infrastructure.Options;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Microsoft.Management.Infrastructure.Options
{
    /// <summary>
    /// CimSession answers each class from a dictionary of name/value pairs read on this machine,
    /// and property lookup by name gives the first match or null. A file that is missing or
    /// unreadable gives a null value instead of an error. Win32_Processor gives one instance per
    /// distinct model name.
    /// </summary>
    public class CimSessionOptions
    {
    }

    public class DComSessionOptions : CimSessionOptions
    {
        public TimeSpan Timeout { get; set; }
    }
}

namespace Microsoft.Management.Infrastructure.Generic
{
    public class CimKeyedCollection<T> : IEnumerable<T> where T : CimProperty
    {
        private readonly List<T> _items;

        internal CimKeyedCollection(IEnumerable<T> items) { _items = items.ToList(); }

        public T this[string name] => _items.FirstOrDefault(x => x.Name == name);

        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Microsoft.Management.Infrastructure
{
    public class CimException : Exception
    {
        public CimException(string message) : base(message) { }
    }

    public class CimProperty
    {
        internal CimProperty(string name, object value) { Name = name; Value = value; }

        public string Name { get; }
        public object Value { get; }
    }

    public class CimInstance
    {
        internal CimInstance(IDictionary<string, object> properties)
        {
            CimInstanceProperties = new CimKeyedCollection<CimProperty>(properties.Select(x => new CimProperty(x.Key, x.Value)));
        }

        public CimKeyedCollection<CimProperty> CimInstanceProperties { get; }
    }

    public class CimMethodParametersCollection
    {
    }

    public class CimMethodResult
    {
        internal CimMethodResult(object value) { ReturnValue = new CimProperty("ReturnValue", value); }

        public CimProperty ReturnValue { get; }
    }

    public class CimSession : IDisposable
    {
        /// <summary>
        /// The computer name and options are ignored, and the session is always local, whereas CIM
        /// connects to the named computer.
        /// </summary>
        public static CimSession Create(string computerName, CimSessionOptions options) => new CimSession();

        public IEnumerable<CimInstance> EnumerateInstances(string namespaceName, string className)
        {
            switch (className)
            {
                case "Win32_ComputerSystem":
                    return One(("Name", Environment.MachineName), ("Manufacturer", Dmi("sys_vendor")), ("Model", Dmi("product_name")));
                case "Win32_OperatingSystem":
                    return One(("Caption", OsRelease("PRETTY_NAME") ?? Environment.OSVersion.Platform.ToString()),
                        ("OSArchitecture", Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit"),
                        ("Version", Read("/proc/sys/kernel/osrelease") ?? Environment.OSVersion.Version.ToString()),
                        ("OSLanguage", (uint)CultureInfo.CurrentCulture.LCID));
                case "Win32_Processor":
                    var names = (File.Exists("/proc/cpuinfo") ? File.ReadAllLines("/proc/cpuinfo") : new string[0])
                        .Where(x => x.StartsWith("model name")).Select(x => x.Substring(x.IndexOf(':') + 1).Trim()).Distinct();
                    return names.Select(x => new CimInstance(new Dictionary<string, object> { ["Name"] = x })).ToList();
                case "Win32_BIOS":
                    return One(("Manufacturer", Dmi("bios_vendor")), ("SMBIOSBIOSVersion", Dmi("bios_version")));
                // The namespace is ignored, and an unknown class gives an empty list here, whereas
                // CIM throws CimException.
                default:
                    return new List<CimInstance>();
            }
        }

        /// <summary>
        /// Nothing runs, and the return value is always 0, whereas CIM calls the method on its
        /// provider.
        /// </summary>
        public CimMethodResult InvokeMethod(CimInstance instance, string methodName, CimMethodParametersCollection parameters) => new CimMethodResult(0u);

        /// <summary>
        /// Close and Dispose release nothing here.
        /// </summary>
        public void Close()
        {
        }

        public void Dispose()
        {
        }

        private static List<CimInstance> One(params (string Name, object Value)[] properties)
        {
            return new List<CimInstance> { new CimInstance(properties.ToDictionary(x => x.Name, x => x.Value)) };
        }

        private static string Dmi(string name) => Read("/sys/class/dmi/id/" + name);

        private static string OsRelease(string key)
        {
            var line = (File.Exists("/etc/os-release") ? File.ReadAllLines("/etc/os-release") : new string[0]).FirstOrDefault(x => x.StartsWith(key + "="));
            return line?.Substring(key.Length + 1).Trim('"');
        }

        private static string Read(string path)
        {
            try
            {
                return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }
    }
}
