/*
 * Builds a port model by copying matching properties from third-party physical interface data; the
 * logger is assigned first so the mapping can report through it.
 */
using NLog;
using RstInterfaces.Components.Port;
using RstUtils;
using RST.Types;

namespace CyteVia.Components
{
    public class ThirdPartyPortModel : BasePortModel
    {
        public ThirdPartyPortModel(IThirdPartyPhysicalInterface phyInfo, ILogger logger)
        {
            _logger = logger;
            Update(phyInfo);
        }

        private void Update(IThirdPartyPhysicalInterface phyInfo)
        {
            AutoMap.MapProperties(phyInfo, this, _logger);
        }
    }
}
