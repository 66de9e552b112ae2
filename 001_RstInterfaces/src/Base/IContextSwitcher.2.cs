namespace RstInterfaces.Base
{
    /// <summary>
    /// Switches to the view for the given action, passing the item it works on.
    /// </summary>
    public interface IContextSwitcher<in Taction, in Targs> : IContextSwitcher
    {
        void SwitchContext(Taction action, Targs args);
    }
}
