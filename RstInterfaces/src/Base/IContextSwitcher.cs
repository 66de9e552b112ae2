/*
 * A non-generic base for context switchers that can reset to a default context.
 */
namespace RstInterfaces.Base
{
    public interface IContextSwitcher
    {
        void SetDefaultContext();
    }
}
