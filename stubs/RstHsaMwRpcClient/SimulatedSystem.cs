// Stand-in for the driver middleware behind the RPC client: a simulated storage system. Its state
// is the JSON file named by the environment variable RST_STUB_STATE (kept in memory when unset):
// {"serviceVersion", "serviceFeatures", "connectionError", "operationSeconds", "lists": {"Disk": [...], ...}}.
// Actions change the state, save it, then append their event to "<state>.events", which every
// RpcEventClient reads.
using Newtonsoft.Json.Linq;
using RstHsaMwRpcClientInterface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace RstHsaMwRpcClient
{
    /// <summary>
    /// Keeps one instance per RST_STUB_STATE value. Every public call locks it and reloads the JSON
    /// when the file's write time or length changed, so processes share one state. InvokeAction
    /// drops trailing digits and anything after '@' from the signature, and it turns enum arguments
    /// into their names. It returns Refused without saving when Apply gives null; otherwise it
    /// saves through a temporary file and raises any nonzero event. New volume space is FreeSize
    /// times data disks over members, so RAID5 on three disks with 300 free offers 200. Long
    /// operations advance progress in ten background steps and end Normal.
    /// </summary>
    internal sealed class SimulatedSystem
    {
        /// <summary>RstInterfaces.Exceptions.ErrorCode.InternalError: an unknown id or a refused action.</summary>
        internal const uint Refused = 7;
        private const uint ControllerEvent = 1 << 16;
        private const uint FullProgress = 4294960000;

        private static readonly Dictionary<string, SimulatedSystem> _systems = new Dictionary<string, SimulatedSystem>();
        private readonly string _path;
        private readonly List<RstEventResult> _memoryEvents = new List<RstEventResult>();
        private JObject _state;
        private (DateTime, long) _loaded;

        private SimulatedSystem(string path)
        {
            _path = path;
            _state = new JObject { ["serviceVersion"] = "19.5.0.0", ["lists"] = new JObject() };
        }

        public static SimulatedSystem Current
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("RST_STUB_STATE") ?? string.Empty;
                lock (_systems)
                {
                    if (!_systems.TryGetValue(path, out var system))
                    {
                        _systems[path] = system = new SimulatedSystem(path);
                    }
                    return system;
                }
            }
        }

        public JToken Read(string key)
        {
            lock (this)
            {
                Reload();
                var value = _state[key];
                return value == null || value.Type == JTokenType.Null ? null : value.DeepClone();
            }
        }

        public IList<JObject> GetObjectList(string listName)
        {
            lock (this)
            {
                Reload();
                var list = List(listName == "VolumeVolatile" ? "Volume" : listName).Select(x => (JObject)x.DeepClone()).ToList();
                if (listName == "OptaneInfo")
                {
                    // The middleware reports one acceleration record per controller: not supported where the state gives none.
                    list.AddRange(List("Controller").Where(c => !list.Any(x => (uint)x["ControllerID"] == (uint)c["Id"]))
                        .Select(c => new JObject { ["ControllerID"] = c["Id"] }));
                }
                return list;
            }
        }

        public List<RstEventResult> ReadEvents()
        {
            lock (this)
            {
                if (_path.Length == 0)
                {
                    return _memoryEvents.ToList();
                }
                var file = _path + ".events";
                if (!File.Exists(file))
                {
                    return new List<RstEventResult>();
                }
                return File.ReadAllLines(file).Where(x => x.Trim().Length > 0).Select(x => x.Split(' ')).Select(x => new RstEventResult
                {
                    controllerScsiHost = uint.Parse(x[0].Substring(2), NumberStyles.HexNumber),
                    eventVector = ulong.Parse(x[1].Substring(2), NumberStyles.HexNumber),
                }).ToList();
            }
        }

        public uint InvokeAction(string signature, object[] args)
        {
            lock (this)
            {
                Reload();
                var action = signature.Split('@')[0].TrimEnd("0123456789".ToCharArray());
                var events = Apply(action, args.Select(x => x is Enum ? x.ToString() : x).ToArray());
                if (events == null)
                {
                    return Refused;
                }
                Save();
                if (events != 0)
                {
                    Raise(events.Value);
                }
                return 0;
            }
        }

        /// <summary>Changes the state; returns the event vector to raise, or null when refused.</summary>
        private ulong? Apply(string action, object[] a)
        {
            switch (action)
            {
                case "VolumeCreateFromDisks":
                    {
                        var disks = ((IEnumerable<uint>)a[2]).Select(Disk).ToList();
                        if (disks.Count == 0 || disks.Any(x => x == null || Usage(x) != "PASSTHRU"))
                        {
                            return null;
                        }
                        var array = new JObject
                        {
                            ["Id"] = NextId("RaidArray"), ["Name"] = "Array_" + NextId("RaidArray"),
                            ["ControllerId"] = disks[0]["ControllerId"], ["State"] = "Normal",
                            ["TotalSize"] = 0UL, ["FreeSize"] = 0UL, ["MinDiskSize"] = disks.Min(x => (ulong)x["TotalSize"]),
                            ["NumberOfVolumes"] = 0,
                        };
                        List("RaidArray").Add(array);
                        Join(array, disks);
                        return CreateVolume(array, (string)a[0], (ulong)a[1], (string)a[4], (string)a[5]) ? 0x4 | 0x800 : (ulong?)null;
                    }
                case "VolumeCreateFromArray":
                    {
                        var array = Find("RaidArray", (uint)a[2]);
                        return array != null && CreateVolume(array, (string)a[0], (ulong)a[1], (string)a[3], (string)a[4]) ? 0x4 : (ulong?)null;
                    }
                case "VolumeDelete":
                    {
                        var volume = Find("Volume", (uint)a[0]);
                        if (volume == null)
                        {
                            return null;
                        }
                        var array = Find("RaidArray", (uint)volume["ArrayId"]);
                        volume.Remove();
                        if (array != null)
                        {
                            array["FreeSize"] = (ulong)array["FreeSize"] + RawSize(array, volume);
                            array["NumberOfVolumes"] = (int)array["NumberOfVolumes"] - 1;
                            if (!List("Volume").Any(x => (uint)x["ArrayId"] == (uint)array["Id"]))
                            {
                                foreach (var disk in Members(array))
                                {
                                    disk["Usage"] = "PassThru";
                                    disk["ArrayId"] = 0;
                                }
                                array.Remove();
                            }
                        }
                        return 0x8 | 0x800;
                    }
                case "VolumeRename": return SetVolume(a[0], "Name", a[1]);
                case "VolumeSetCachePolicy": return SetVolume(a[0], "CachePolicy", a[1]);
                // The setting turns buffer flushing off: the volume then reports flushing as disabled.
                case "VolumeSetCacheBufferFlushSetting": return SetVolume(a[0], "WindowsFlushingEnabled", !(bool)a[1]);
                case "VolumeMarkAsNormal":
                case "VolumeCancelVerify": return SetVolume(a[0], "State", "Normal");
                case "VolumeInitialize":
                    return Operation(a[0], "Initializing", 0, v => v["IsInitialized"] = true);
                case "VolumeVerify":
                    return Operation(a[0], (bool)a[1] ? "VerifyingAndFix" : "Verifying", 0, v => { v["VerifyErrors"] = 0; });
                case "VolumeRebuild":
                    {
                        var volume = Find("Volume", (uint)a[0]);
                        var disk = Disk((uint)a[1]);
                        if (volume == null || disk == null || (Usage(disk) != "PASSTHRU" && Usage(disk) != "SPARE"))
                        {
                            return null;
                        }
                        // The disk takes the place of a missing member: the array's sizes stay.
                        disk["Usage"] = "ArrayMember";
                        disk["ArrayId"] = volume["ArrayId"];
                        return Operation(a[0], "Rebuilding", 0x800, v => { });
                    }
                case "VolumeExpand":
                    {
                        // The volume takes its new size at once and migrates its data afterwards.
                        var volume = Find("Volume", (uint)a[0]);
                        var array = ArrayOf(a[0]);
                        if (array == null)
                        {
                            return null;
                        }
                        var growth = (ulong)a[1] == 0 ? (ulong)array["FreeSize"] * DataDisks(array, volume) / Count(array) : (ulong)a[1] * 1024 * 1024 - (ulong)volume["TotalSize"];
                        volume["TotalSize"] = (ulong)volume["TotalSize"] + growth;
                        array["FreeSize"] = (ulong)a[1] == 0 ? 0 : (ulong)array["FreeSize"] - growth * Count(array) / DataDisks(array, volume);
                        return Operation(a[0], "GeneralMigration", 0x80, v => { });
                    }
                case "VolumeRaidLevelModify":
                    {
                        // The volume takes its new level at once and migrates its data afterwards.
                        var volume = Find("Volume", (uint)a[0]);
                        var array = ArrayOf(a[0]);
                        var disks = ((IEnumerable<uint>)a[4] ?? new uint[0]).Select(Disk).ToList();
                        if (array == null || disks.Any(x => x == null || Usage(x) != "PASSTHRU"))
                        {
                            return null;
                        }
                        Join(array, disks);
                        volume["RaidLevel"] = JToken.FromObject(a[2]);
                        volume["StripSize"] = JToken.FromObject(a[1]);
                        if ((ulong)a[3] != 0)
                        {
                            volume["TotalSize"] = JToken.FromObject(a[3]);
                        }
                        return Operation(a[0], "GeneralMigration", 0x80, v => { });
                    }
                case "ArrayAddDisksToArray":
                    {
                        var array = Find("RaidArray", (uint)a[0]);
                        var disks = ((IEnumerable<uint>)a[1]).Select(Disk).ToList();
                        if (array == null || disks.Count == 0 || disks.Any(x => x == null || Usage(x) != "PASSTHRU"))
                        {
                            return null;
                        }
                        Join(array, disks);
                        return 0x800 | 0x80;
                    }
                case "MarkAsSpare": return SetDisk(a[0], "PASSTHRU", "Usage", "Spare");
                case "MarkAsAvailable": return SetDisk(a[0], "SPARE", "Usage", "PassThru");
                case "DiskMarkAsNormal": return SetDisk(a[0], null, "State", "Normal");
                case "DiskSetCacheBufferFlushSetting": return SetDisk(a[0], null, "WindowsFlushingEnabled", a[1]);
                case "DiskSetWriteCachingPolicySetting": return SetDisk(a[0], null, "WindowsWriteCachePolicySetting", a[1]);
                case "ClearMetadata":
                    {
                        var disk = Disk((uint)a[0]);
                        if (disk == null || Find("RaidArray", (uint?)disk["ArrayId"] ?? 0) != null)
                        {
                            return null;
                        }
                        disk["Usage"] = "PassThru";
                        disk["ArrayId"] = 0;
                        disk["State"] = "Normal";
                        return 0x800;
                    }
                case "DiskResetSmartEvent":
                    {
                        var disk = Disk((uint)a[0]);
                        if (disk == null)
                        {
                            return null;
                        }
                        disk["Smart"] = false;
                        if ((string)disk["State"] == "SmartEventTriggered")
                        {
                            disk["State"] = "Normal";
                        }
                        return 0x800 | 0x1000;
                    }
                case "DiskIntelHdSubClassCodeSwitch":
                    {
                        var disk = Disk((uint)a[0]);
                        if (disk == null)
                        {
                            return null;
                        }
                        disk["HDRaidSubClassCodeInRaid"] = !((bool?)disk["HDRaidSubClassCodeInRaid"] ?? false);
                        // The counter holds the switches left.
                        disk["HDRaidSubClassCodeSwitchCounter"] = Math.Max(0, ((int?)disk["HDRaidSubClassCodeSwitchCounter"] ?? 0) - 1);
                        // The switch takes effect at the next restart: no event until then.
                        return 0;
                    }
                case "SetLpmStatus":
                    foreach (var info in List("SystemInfo"))
                    {
                        info["LPMStatus"] = (bool)a[0];
                    }
                    return 0;
                case "RebuildOnHotInsertSetState":
                    {
                        var controller = Find("Controller", (uint)a[0]);
                        if (controller == null)
                        {
                            return null;
                        }
                        controller["RohiEnabled"] = (bool)a[1];
                        return 0;
                    }
                case "ResetPersistentEvents":
                    foreach (var events in List("SystemInfo").Select(x => x["PersistentEvents"]).OfType<JArray>())
                    {
                        events.Where(x => (string)x == (string)a[0]).ToList().ForEach(x => x.Remove());
                    }
                    return 0;
                case "VmdRemapControllerAll":
                case "VmdRemapControllerAllRevert":
                    foreach (var controller in List("Controller"))
                    {
                        controller["VmdRemapScheduled"] = action == "VmdRemapControllerAll";
                    }
                    return 0;
                case "EnableOptane":
                case "EnableOptaneWithMode":
                    {
                        // Accelerates the slow disk of a valid pair with the fast disk.
                        var info = List("OptaneInfo").FirstOrDefault();
                        var pair = List("OptaneDiskPair").FirstOrDefault(x => (string)x["OptaneDiskPairStatus"] == "Valid" &&
                            (a.Length == 0 || ((uint)x["SlowDiskHandle"] == (uint)a[0] && (uint)x["FastDiskHandle"] == (uint)a[1])));
                        if (info == null || pair == null || (string)info["InitialDataLocation"] != "NoOptane")
                        {
                            return null;
                        }
                        info["InitialDataLocation"] = "DataOnSlow";
                        info["FastDiskHandle"] = pair["FastDiskHandle"];
                        info["AcceleratedDiskHandle"] = pair["SlowDiskHandle"];
                        pair["OptaneDiskPairStatus"] = "Concatenated";
                        if (a.Length == 3)
                        {
                            pair["FileCacheModeCurrent"] = JToken.FromObject(a[2]);
                        }
                        return 0x100000;
                    }
                case "DisableOptane":
                case "DisableOptaneWithForce":
                    {
                        var info = List("OptaneInfo").FirstOrDefault();
                        if (info == null || (string)info["InitialDataLocation"] == "NoOptane")
                        {
                            return null;
                        }
                        info["InitialDataLocation"] = "NoOptane";
                        info["FastDiskHandle"] = null;
                        info["AcceleratedDiskHandle"] = null;
                        foreach (var pair in List("OptaneDiskPair").Where(x => (string)x["OptaneDiskPairStatus"] == "Concatenated"))
                        {
                            pair["OptaneDiskPairStatus"] = "Valid";
                        }
                        return 0x200000;
                    }
                case "InitiateReboot":
                    _state["rebootRequested"] = true;
                    return 0;
                default:
                    return null;
            }
        }

        private bool CreateVolume(JObject array, string name, ulong size, string raidLevel, string stripSize)
        {
            var volume = new JObject
            {
                ["Id"] = NextId("Volume"), ["ArrayId"] = array["Id"], ["ControllerId"] = array["ControllerId"], ["Name"] = name,
                ["State"] = "Normal", ["RaidLevel"] = raidLevel, ["StripSize"] = stripSize, ["CachePolicy"] = "Disabled",
                ["IsInitialized"] = false, ["IsRaidLevelSupported"] = true, ["IsAccelerated"] = false, ["NoOfDisks"] = Count(array), ["MigrationProgress"] = 0, ["WindowsFlushingEnabled"] = true,
            };
            var free = (ulong)array["FreeSize"] * DataDisks(array, volume) / Count(array);
            if (size > free || free == 0)
            {
                return false;
            }
            volume["TotalSize"] = size == 0 ? free : size;
            // The whole free space taken leaves none.
            array["FreeSize"] = (ulong)volume["TotalSize"] == free ? 0 : (ulong)array["FreeSize"] - RawSize(array, volume);
            array["NumberOfVolumes"] = ((int?)array["NumberOfVolumes"] ?? 0) + 1;
            List("Volume").Add(volume);
            return true;
        }

        /// <summary>Starts a long operation: the volume takes the state now and ends Normal after operationSeconds.</summary>
        private ulong? Operation(object volumeId, string state, ulong mask, Action<JObject> finish)
        {
            var volume = Find("Volume", (uint)volumeId);
            if (volume == null)
            {
                return null;
            }
            volume["State"] = state;
            volume["MigrationProgress"] = 0;
            var seconds = (double?)_state["operationSeconds"] ?? 10;
            Task.Run(async () =>
            {
                for (uint step = 1; step <= 10; step++)
                {
                    await Task.Delay(TimeSpan.FromSeconds(seconds / 10));
                    lock (this)
                    {
                        Reload();
                        var current = Find("Volume", (uint)volumeId);
                        if (current == null || (string)current["State"] != state)
                        {
                            return;
                        }
                        current["MigrationProgress"] = FullProgress / 10 * step;
                        if (step == 10)
                        {
                            finish(current);
                            current["State"] = "Normal";
                        }
                        Save();
                        if (step == 10)
                        {
                            Raise(0x20 | mask);
                        }
                    }
                }
            });
            return 0x20 | mask;
        }

        private ulong? SetVolume(object id, string key, object value)
        {
            var volume = Find("Volume", (uint)id);
            if (volume == null)
            {
                return null;
            }
            volume[key] = JToken.FromObject(value);
            return 0x20;
        }

        private ulong? SetDisk(object id, string usage, string key, object value)
        {
            var disk = Disk((uint)id);
            if (disk == null || (usage != null && Usage(disk) != usage))
            {
                return null;
            }
            disk[key] = JToken.FromObject(value);
            return 0x800;
        }

        private void Join(JObject array, IEnumerable<JObject> disks)
        {
            foreach (var disk in disks)
            {
                array["FreeSize"] = (ulong)array["FreeSize"] + (ulong)array["MinDiskSize"];
                disk["Usage"] = "ArrayMember";
                disk["ArrayId"] = array["Id"];
            }
            array["TotalSize"] = (ulong)array["MinDiskSize"] * Count(array);
            array["NumberOfDisks"] = Count(array);
        }

        private ulong RawSize(JObject array, JObject volume) => (ulong)volume["TotalSize"] * Count(array) / DataDisks(array, volume);

        private ulong DataDisks(JObject array, JObject volume)
        {
            var disks = Count(array);
            switch (((string)volume["RaidLevel"]).ToUpperInvariant().Replace("RST_", string.Empty))
            {
                case "RAID1": return 1;
                case "RAID10": return Math.Max(1, disks / 2);
                case "RAID5": return Math.Max(1, disks - 1);
                default: return disks;
            }
        }

        private ulong Count(JObject array) => (ulong)Math.Max(1, Members(array).Count());

        private IEnumerable<JObject> Members(JObject array) => List("Disk").Where(x => (uint?)x["ArrayId"] == (uint)array["Id"] && Usage(x) == "ARRAYMEMBER").ToList();

        private JObject ArrayOf(object volumeId)
        {
            var volume = Find("Volume", (uint)volumeId);
            return volume == null ? null : Find("RaidArray", (uint)volume["ArrayId"]);
        }

        private static string Usage(JObject disk) => ((string)disk["Usage"] ?? string.Empty).ToUpperInvariant();

        private JObject Disk(uint id) => Find("Disk", id);

        private JObject Find(string list, uint id) => List(list).FirstOrDefault(x => (uint?)x["Id"] == id);

        private uint NextId(string list) => List(list).Select(x => (uint)x["Id"]).DefaultIfEmpty(0u).Max() + 1;

        private ListView List(string name)
        {
            var lists = (JObject)(_state["lists"] ?? (_state["lists"] = new JObject()));
            if (!(lists[name] is JArray list))
            {
                lists[name] = list = new JArray();
            }
            return new ListView(list);
        }

        private void Raise(ulong vector)
        {
            var result = new RstEventResult { controllerScsiHost = ControllerEvent, eventVector = vector };
            if (_path.Length == 0)
            {
                _memoryEvents.Add(result);
                return;
            }
            File.AppendAllText(_path + ".events", $"0x{result.controllerScsiHost:X} 0x{result.eventVector:X}{Environment.NewLine}");
        }

        private void Reload()
        {
            if (_path.Length == 0 || !File.Exists(_path))
            {
                return;
            }
            // The length tells apart two writes within the file system's time resolution.
            var version = (File.GetLastWriteTimeUtc(_path), new FileInfo(_path).Length);
            if (version != _loaded)
            {
                _state = JObject.Parse(File.ReadAllText(_path));
                _loaded = version;
            }
        }

        private void Save()
        {
            if (_path.Length == 0)
            {
                return;
            }
            var temp = _path + ".tmp";
            File.WriteAllText(temp, _state.ToString());
            File.Replace(temp, _path, null);
            _loaded = (File.GetLastWriteTimeUtc(_path), new FileInfo(_path).Length);
        }

        /// <summary>The records of a list, which Add appends to.</summary>
        private sealed class ListView : IEnumerable<JObject>
        {
            private readonly JArray _array;

            public ListView(JArray array) { _array = array; }

            public void Add(JObject item) => _array.Add(item);

            public IEnumerator<JObject> GetEnumerator() => _array.OfType<JObject>().GetEnumerator();

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
