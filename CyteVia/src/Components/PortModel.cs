/*
 * Models one port by copying an IPhysicalInterface's values onto this instance through
 * MapProperties, logging through the stored logger.
 */
namespace CyteVia.Components
{
    using NLog;
    using RST.Types;
    using RstInterfaces.Components.Port;
    using RstUtils;

    public class PortModel : BasePortModel
    {
        #region .ctor
        public PortModel(IPhysicalInterface phyInfo, ILogger logger)
        {
            // Set before Update, which passes _logger to the mapping.
            _logger = logger;
            this.Update(phyInfo);
        }

        #endregion

        #region Methods

        private void Update(IPhysicalInterface phyInfo)
        {
            phyInfo.MapProperties<IPhysicalInterface, IPortModel>(this, _logger);
        }
        #endregion
    }
}
