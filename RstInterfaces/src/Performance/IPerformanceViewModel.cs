/*
 * Performance page context that exposes settable LPM state, switch enablement and a
 * change-succeeded flag.
 */
using RstInterfaces.Base;

namespace RstInterfaces.Performance
{
    public interface IPerformanceViewModel : IContext
    {
        bool IsLPMStatusSuccessfullyChanged { get; set; }

        bool IsLPMSwitchEnabled { get; set; }

        bool IsLPMOn { get; set; }
    }
}
