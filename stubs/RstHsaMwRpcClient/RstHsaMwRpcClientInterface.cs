// Stand-in for the driver middleware's RPC client interfaces (RstHsaMwRpcClientInterface); see README.
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace RstHsaMwRpcClientInterface
{
    /// <summary>Reads the element records of the storage system by list name ("Disk", "Volume", ...).</summary>
    public interface IRstDataSource
    {
        IList<JObject> GetObjectList(string listName);
        Version GetServerVersion();
        ulong GetServerFeatures();
        /// <summary>Throws an RpcException carrying the error code when the service cannot be reached.</summary>
        void ServerConnectionCheck();
    }

    /// <summary>Sends an action; the signature is the action's tokens joined with '@'. 0 is success.</summary>
    public interface IRstActionSource
    {
        uint InvokeAction(string signature, object[] args);
    }

    /// <summary>Waits for storage events; uint.MaxValue waits for ever.</summary>
    public interface IRstEventSource
    {
        RstEventResult[] WaitOnEventBuffered(uint timeoutMs, uint bufferMs);
    }

    /// <summary>One event: the event type sits in the top 16 bits of controllerScsiHost.</summary>
    public struct RstEventResult
    {
        public uint controllerScsiHost;
        public ulong eventVector;
    }

    public class RpcException : Exception
    {
        public RpcException(string message, int code) : base(message) { HResult = code; }
    }
}
