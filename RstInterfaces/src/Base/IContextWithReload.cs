/*
 * A context that can be reloaded on demand through Reload.
 */
namespace RstInterfaces.Base
{
    public interface IContextWithReload
    {
        void Reload();
    }
}
