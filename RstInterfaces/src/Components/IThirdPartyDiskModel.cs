using RstInterfaces.Base;

namespace RstInterfaces.Components
{
    /// <summary>
    /// A disk behind another vendor's controller; shown but not managed.
    /// </summary>
    public interface IThirdPartyDiskModel : IBaseDiskModel
    {
    }
}
