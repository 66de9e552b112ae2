/*
 * A base controller model whose settable disk list holds third-party disk models.
 */
using System.Collections.Generic;
using RstInterfaces.Base;

namespace RstInterfaces.Components
{
    public interface IThirdPartyControllerModel : IBaseControllerModel
    {
        IEnumerable<IThirdPartyDiskModel> DiskList { get; set; }
    }
}
