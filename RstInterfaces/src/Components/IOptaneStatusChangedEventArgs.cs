/*
 * Describes a transition from OldStatus to NewStatus, with a progress value and in-progress or
 * indeterminate flags.
 */
namespace RstInterfaces.Components
{
    public interface IOptaneStatusChangedEventArgs
    {
        bool IsProcessIndeterminate { get; }
        bool IsProcessInProgress { get; }
        OptaneStatusEnum NewStatus { get; }
        OptaneStatusEnum OldStatus { get; }
        uint Progress { get; }
    }
}
