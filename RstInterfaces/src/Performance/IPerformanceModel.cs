/*
 * Contract for reading the LPM flag and setting it asynchronously, with the call returning
 * success.
 */
using System.Threading.Tasks;

namespace RstInterfaces.Performance
{
    public interface IPerformanceModel
    {
        bool IsLPMOn { get; }
        Task<bool> SetLPMStatus(bool status);
    }
}
