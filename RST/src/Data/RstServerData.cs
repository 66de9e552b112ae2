/*
 * Wraps a data source obtained anew from the delegate on every call, turning the service's raw
 * feature bitmask into enum values and rewrapping any connection-check failure as
 * RstErrorException. Nothing is cached between calls.
 */
using RST.Errors;
using RST.Types;
using RstHsaMwRpcClientInterface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RST.Data
{
    /// <summary>
    /// Server-level queries; a failed connection check throws RstErrorException with the
    /// service's code.
    /// </summary>
    public class RstServerData : IRstServerData
    {
        private readonly Func<IRstDataSource> _source;

        public RstServerData(Func<IRstDataSource> source)
        {
            _source = source;
        }

        public IEnumerable<ServiceFeaturesEnum> GetServerFeatures()
        {
            var features = _source().GetServerFeatures();
            // Keeps each defined value that shares at least one bit with the mask, always
            // excluding UnsupportedValue; a zero value never matches. For example, a mask of 5
            // keeps the defined values 1 and 4, and any other value sharing a bit with 5.
            return Enum.GetValues(typeof(ServiceFeaturesEnum)).Cast<ServiceFeaturesEnum>()
                .Where(x => x != ServiceFeaturesEnum.UnsupportedValue && (features & (ulong)x) != 0).ToList();
        }

        public void ServerConnectionCheck()
        {
            try
            {
                _source().ServerConnectionCheck();
            }
            catch (Exception e)
            {
                throw new RstErrorException(e);
            }
        }

        public Version GetServerVersion() => _source().GetServerVersion();
    }
}
