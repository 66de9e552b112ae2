/*
 * Switches the top-level context to a given MainContextEnum value.
 */
namespace RstInterfaces.Base
{
    public interface IMainContextSwitcher
    {
        void SwitchMainContext(MainContextEnum context);
    }
}
