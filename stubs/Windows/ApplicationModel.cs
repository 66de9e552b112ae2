// Stand-in for WinRT's Windows.Storage and Windows.ApplicationModel: the app's local folder and
// settings live on this machine, the package version is the program's assembly version.
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Windows.Storage
{
    public sealed class StorageFolder
    {
        internal StorageFolder(string path) { Path = path; }

        public string Path { get; }
    }

    /// <summary>Settings kept in settings.json of the local folder, saved on every change.</summary>
    public sealed class ApplicationDataContainer
    {
        internal ApplicationDataContainer(string file) { Values = new PropertySet(file); }

        public IDictionary<string, object> Values { get; }
    }

    public sealed class ApplicationData
    {
        private static ApplicationData _current;

        private ApplicationData()
        {
            var name = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Name;
            var path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), name);
            Directory.CreateDirectory(path);
            LocalFolder = new StorageFolder(path);
            LocalSettings = new ApplicationDataContainer(System.IO.Path.Combine(path, "settings.json"));
        }

        public static ApplicationData Current => _current ?? (_current = new ApplicationData());

        public StorageFolder LocalFolder { get; }

        public ApplicationDataContainer LocalSettings { get; }
    }

    internal sealed class PropertySet : IDictionary<string, object>
    {
        private readonly string _file;
        private readonly Dictionary<string, object> _values;

        public PropertySet(string file)
        {
            _file = file;
            // Values come back from the file as Json.NET types, so an int stored earlier reads
            // back as a long after a restart, unlike WinRT settings, which keep the stored type.
            _values = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) : new Dictionary<string, object>();
        }

        private void Save() => File.WriteAllText(_file, JsonConvert.SerializeObject(_values));

        /// <summary>
        /// Reading a key that is not stored throws KeyNotFoundException in this stub, unlike WinRT
        /// settings, which give null for it.
        /// </summary>
        public object this[string key] { get => _values[key]; set { _values[key] = value; Save(); } }
        public ICollection<string> Keys => _values.Keys;
        public ICollection<object> Values => _values.Values;
        public int Count => _values.Count;
        public bool IsReadOnly => false;
        public void Add(string key, object value) { _values.Add(key, value); Save(); }
        public void Add(KeyValuePair<string, object> item) => Add(item.Key, item.Value);
        public void Clear() { _values.Clear(); Save(); }
        public bool Contains(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)_values).Contains(item);
        public bool ContainsKey(string key) => _values.ContainsKey(key);
        public void CopyTo(KeyValuePair<string, object>[] array, int index) => ((ICollection<KeyValuePair<string, object>>)_values).CopyTo(array, index);
        public bool Remove(string key) { var removed = _values.Remove(key); Save(); return removed; }
        public bool Remove(KeyValuePair<string, object> item) => Remove(item.Key);
        public bool TryGetValue(string key, out object value) => _values.TryGetValue(key, out value);
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _values.GetEnumerator();
    }
}

namespace Windows.ApplicationModel
{
    public struct PackageVersion
    {
        public ushort Major;
        public ushort Minor;
        public ushort Build;
        public ushort Revision;
    }

    public sealed class PackageId
    {
        internal PackageId(Version version)
        {
            Version = new PackageVersion { Major = (ushort)version.Major, Minor = (ushort)version.Minor, Build = (ushort)Math.Max(0, version.Build), Revision = (ushort)Math.Max(0, version.Revision) };
        }

        public PackageVersion Version { get; }
    }

    public sealed class Package
    {
        /// <summary>
        /// Unlike WinRT, whose Package.Current throws in a process without package identity, this
        /// stub always answers with the entry assembly's version.
        /// </summary>
        private Package() { Id = new PackageId((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version); }

        public static Package Current { get; } = new Package();

        public PackageId Id { get; }
    }
}

namespace Windows.ApplicationModel.Activation
{
    public enum ActivationKind
    {
        Launch,
        Protocol,
        ToastNotification,
    }

    public enum ApplicationExecutionState
    {
        NotRunning,
        Running,
        Suspended,
        Terminated,
        ClosedByUser,
    }

    public interface IActivatedEventArgs
    {
        ActivationKind Kind { get; }
        ApplicationExecutionState PreviousExecutionState { get; }
    }

    public static class AppInstance
    {
        private sealed class LaunchArgs : IActivatedEventArgs
        {
            public ActivationKind Kind => ActivationKind.Launch;
            public ApplicationExecutionState PreviousExecutionState => ApplicationExecutionState.NotRunning;
        }

        /// <summary>A program started here is always a plain launch.</summary>
        public static IActivatedEventArgs GetActivatedEventArgs() => new LaunchArgs();
    }
}
