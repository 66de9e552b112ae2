/*
 * Gives each test its own copy of the sample state under a unique temp name, optionally edited,
 * and points RST_STUB_STATE at it. Dispose clears the variable and deletes the file and its
 * ".events" companion. Tests run one at a time because the variable and the UI culture are
 * process-wide.
 */
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RstTests
{
    /// <summary>
    /// A state file for the middleware stand-in, copied from its sample and named by RST_STUB_STATE.
    /// </summary>
    public sealed class StubState : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format is 32 hex digits with no dashes, so each instance gets its own
        /// file.
        /// </summary>
        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "rst-" + Guid.NewGuid().ToString("N") + ".json");

        public StubState(Action<JObject> edit = null)
        {
            var state = JObject.Parse(File.ReadAllText(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-state.json")));
            // This is set before the edit callback runs, so a callback can still override it.
            state["operationSeconds"] = 1;
            edit?.Invoke(state);
            File.WriteAllText(Path, state.ToString());
            Environment.SetEnvironmentVariable("RST_STUB_STATE", Path);
        }

        /// <summary>
        /// Parses the file again on every call, so it picks up changes written since construction.
        /// </summary>
        public JObject Read() => JObject.Parse(File.ReadAllText(Path));

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("RST_STUB_STATE", null);
            // File.Delete does not throw when a file is missing, so no ".events" file is needed.
            foreach (var file in new[] { Path, Path + ".events" })
            {
                File.Delete(file);
            }
        }
    }
}
