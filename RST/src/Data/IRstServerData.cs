/*
 * Exposes the server's features, its version, and a connection check that returns no value.
 */
using RST.Types;
using System;
using System.Collections.Generic;

namespace RST.Data
{
    public interface IRstServerData
    {
        IEnumerable<ServiceFeaturesEnum> GetServerFeatures();
        void ServerConnectionCheck();
        Version GetServerVersion();
    }
}
