// Stand-in for the driver middleware's RPC client (RstHsaMwRpcClient): the clients talk to the
// simulated storage system of this process, whose state is the JSON file named by RST_STUB_STATE.
using Newtonsoft.Json.Linq;
using RstHsaMwRpcClientInterface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace RstHsaMwRpcClient
{
    /// <summary>
    /// Both clients pass their calls to the shared SimulatedSystem. The event client polls every 50
    /// ms and returns nothing on timeout, where uint.MaxValue never times out. Otherwise it waits
    /// bufferMs and returns every event past its cursor.
    /// </summary>
    public class RpcDataClient : IRstDataSource, IRstActionSource
    {
        private SimulatedSystem System => SimulatedSystem.Current;

        public IList<JObject> GetObjectList(string listName) => System.GetObjectList(listName);

        public Version GetServerVersion() => Version.Parse((string)System.Read("serviceVersion") ?? "0.0.0.0");

        public ulong GetServerFeatures() => (ulong?)System.Read("serviceFeatures") ?? 0;

        public void ServerConnectionCheck()
        {
            var error = (int?)System.Read("connectionError");
            if (error.HasValue)
            {
                throw new RpcException("The storage service is not available.", error.Value);
            }
        }

        public uint InvokeAction(string signature, object[] args) => System.InvokeAction(signature, args);
    }

    /// <summary>Receives the events raised after this client was created, by any process.</summary>
    public class RpcEventClient : IRstEventSource
    {
        private readonly SimulatedSystem _system = SimulatedSystem.Current;
        private int _cursor;

        public RpcEventClient()
        {
            _cursor = _system.ReadEvents().Count;
        }

        public RstEventResult[] WaitOnEventBuffered(uint timeoutMs, uint bufferMs)
        {
            var watch = Stopwatch.StartNew();
            while (_system.ReadEvents().Count <= _cursor)
            {
                if (timeoutMs != uint.MaxValue && watch.ElapsedMilliseconds >= timeoutMs)
                {
                    return new RstEventResult[0];
                }
                Thread.Sleep(50);
            }
            Thread.Sleep((int)Math.Min(bufferMs, int.MaxValue));
            var events = _system.ReadEvents();
            var result = events.GetRange(_cursor, events.Count - _cursor);
            _cursor = events.Count;
            return result.ToArray();
        }
    }
}
