/*
 * Switches context by an action and an argument, both contravariant type parameters.
 */
namespace RstInterfaces.Base
{
    public interface IContextSwitcher<in TAction, in TArgs> : IContextSwitcher
    {
        void SwitchContext(TAction action, TArgs args);
    }
}
