/*
 * Empty IMainModel implementation with no state or behaviour.
 */
using RstInterfaces.Main;

namespace CyteVia.Main
{
    public class MainModel : IMainModel
    {
        public MainModel()
        {

        }
    }
}
